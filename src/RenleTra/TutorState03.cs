/*
 * Tutorial step for the mini-boss fight. On entry it waits for the game manager, finds the
 * mini-boss and the two exits, and turns the exits' triggers off so they block. It then subscribes
 * to the mini-boss death event and shows an arrow toward the boss. On that event it freezes the
 * hero, counts a finished bank, sets the current stage, may autosave, hides the arrow and
 * finishes. Awake stores the mini-boss spawner's position as the unique drop position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenleTra;


namespace RenleTra {
	public class TutorState03 : GameState {

		public GameObject arrow;
		public float arrowToKassaDistance = 1;
		public Sprite bankomatRuines;
		public int destroyedSoundID = -1;
		public Vector3 uniquieDropPos;

		private HeroController hero;
		private Vector3 arrowPos;
		private bool canUpdate;
		
		/// <summary>
		/// Static; TutorState03a reads these to turn the exits back into triggers.
		/// </summary>
		public static GameObject exit1;
		public static GameObject exit2;

		private BankMiniBoss miniBoss;

		private bool _dead = false;
		/// <summary>
		/// Guards the subscription so the handler is added once and removed once; removal runs on
		/// state exit, disable and destroy.
		/// </summary>
		private bool _settedEvent = false;

		void SetMiniBossEvent() {
			if (!_settedEvent) {
				Debug.Log ("SetMiniBossEvent");
				GameEvents.onMiniBossDeaded += OnMiniBossDead;
				_settedEvent = true;
			}
		}

		void RemoveMinibossEvent () {
			if (_settedEvent) {
				Debug.Log ("RemoveMinibossEvent");
				GameEvents.onMiniBossDeaded -= OnMiniBossDead;
				_settedEvent = false;
			}
		}
		void Awake() {
			Debug.Log("TutorState03 Awake");
			_settedEvent = false;
			arrow.SetActive(false);
			MiniBossSpawner mbs = FindObjectOfType<MiniBossSpawner>();
			if (mbs == null) {
				Debug.LogError("MiniBossSpawner cant find");
			}
			
			Debug.Log("uniqueDropPosition "+mbs.transform.position);
			GameSettings.Instance.uniqueDropPosition = mbs.transform.position;
			// A zero position is replaced by a small y offset, so the stored drop position is
			// never exactly zero.
			if (GameSettings.Instance.uniqueDropPosition == Vector3.zero) {
				GameSettings.Instance.uniqueDropPosition = new Vector3 (0, 0.1f, 0);
			}
		}
		
		IEnumerator WaitGameManager() {
			while (!GameManager.instance.Inited) {
				yield return new WaitForSeconds (0.05f);
			}
		}
		
		IEnumerator DoStart() {
			yield return StartCoroutine (WaitGameManager());
			yield return new WaitForSeconds (0.5f);
			
			miniBoss = FindObjectOfType<BankMiniBoss>();
			if (miniBoss == null) {
				Debug.LogWarning("miniBoss is not founded");
			}
			
			exit1 = GameObject.Find("Exit1");
			if (exit1 == null) {
				Debug.LogWarning("Exit is not founded");
			}
			
			exit2 = GameObject.Find("Exit2");
			if (exit2 == null) {
				Debug.LogWarning("Exit2 is not founded");
			}
			
			exit1.collider2D.isTrigger = false;
			exit2.collider2D.isTrigger = false;
			
			hero = GameManager.instance.GetHeroController ();

			SetMiniBossEvent ();

			arrow.SetActive(true)	;
			
			canUpdate = true;
		}

		public override void  StateEnter () {
			base.StateEnter ();
			StartCoroutine(DoStart());
		}
		
		public override void StateExit() {
			base.StateExit ();
			RemoveMinibossEvent ();
		}
		void OnDisable () {
			Debug.Log("TutorState03 was disable");
			RemoveMinibossEvent ();
		}
		protected void HideBullets()
		{
			var bullets = FindObjectsOfType<Bullet>();
			int i = 0;
			foreach(Bullet bullet in bullets) {
				if (bullet.gameObject.activeSelf && (bullet.IsEnemyBullet)) {
					TrashMan.despawn(bullet.gameObject);
					i++;
				}
			}
			Debug.Log ("hide " + i + " bullets");
		}

		void HeroGodMode() {
			// Time is zeroed while enemy bullets are despawned and the hero's control, health and
			// colliders are disabled, then set back to 1.
			Time.timeScale = 0;
			HideBullets();
			HeroController hc = GameManager.instance.GetHeroController();
			HeroHealth hh = hc.GetComponent<HeroHealth>();
			hc.SetAnimatorSpeed(0);
			
			hh.damageImage.gameObject.SetActive(false);
			hh.StopBlinks();
			hc.enabled = false;
			hh.enabled = false;
			Collider2D[] cols = hc.transform.GetComponentsInChildren<Collider2D>();
			foreach (Collider2D col in cols) {
				col.enabled = false;
			}
			Time.timeScale = 1f;
		}
		
		IEnumerator MiniBossDead() {
			HeroHealth hh = GameManager.instance.GetHeroHealth();
			if (hh.IsDead) {
				yield break; // hero dead, play no cutscene
			}
			
			// _dead lets the rest run at most once per instance, even if the event fires again.
			if (_dead) {
				yield break; // already dead player
			}
			else {
				_dead = true;
			}

			canUpdate = false;

			HeroGodMode();
			yield return 0; // pause
			
			GameSettings.Instance.levelEndPressContinue = false;

			// The current stage follows the new bank count; for example, a count of 0 becomes 1
			// and stage 1 is set.
			GameSettings.Instance.finishedBankCount+= 1;
			GameSettings.Instance.SetCurrentStageId(GameSettings.Instance.finishedBankCount);
			
			yield return 0;

			if (GamerController.Session.GetDifficultyOptions().autoSaveOnMidbosDead) {
				SavesManager.Save(GamerController.Session);
			}

			arrow.SetActive(false);

			yield return 0;

			StateFinish(0, string.Empty);
		}

		void OnMiniBossDead() {
			StartCoroutine (MiniBossDead ());
		}

		void OnChangeCurrency() {
		}
		
		void MiniBossUpdate() {
			float length = arrowToKassaDistance;
			if (arrow != null && hero != null && miniBoss != null) {
				Bounds screen = Camera.main.OrthographicBounds();
				screen.center = new Vector3(screen.center.x, screen.center.y, 0); 
				// Bounds.SqrDistance is zero when the boss is inside the camera's view rectangle.
				// The arrow length is the base distance plus the boss's distance outside the view
				// plus 1.44, so the arrow sits farther out as the boss moves off screen.
				float camera_offset = Mathf.Sqrt(screen.SqrDistance( miniBoss.transform.position));
				
				length = arrowToKassaDistance + camera_offset + 1.44f;

				CommonFuncs.DrawArrow(arrow.transform, hero.transform, miniBoss.transform, length);
			}
		}

		void Update() 
		{
			if (!canUpdate) {
				return;
			}

			MiniBossUpdate ();
		}

		void OnDestroy() {
			RemoveMinibossEvent ();
			Debug.Log("TutorState03 was destroyed");
		}
	}
}
