/*
 * Level-end game state. On entry it freezes the hero and camera, stops the life timer and the
 * enemy generator, and sets off a series of random explosions around its own position. It then
 * turns the object named Bankomat into ruins and shows a stats popup whose kill and money counters
 * count up from zero. Time is paused once the close button appears. Pressing it restores time and
 * fades the popup out; after the fade it restarts the camera, sets the level-end continue flag and
 * finishes the state. StateEnter starts DoStart, which waits for VictoryCutScene to end before it
 * sets canUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra {
	public class TutorLevelEnd : GameState {
		public float popupDelay = 1;
		public Canvas popupCanvas;
		public Image popupImage;
		
		public float fadeInTime = 0.5f;
		public float fadeOutTime = 0.5f;

		public Text headerText;
		public Text text02;
		public Text text03;
		public int statsSound = 0;
		public float delayBetweenStat = 0.5f;
		public Button closeButton;

		[Header("Ruines")]
		public float ruinesDelay = 1;
		public int destroyedSoundID = -1;
		public Sprite bankomatRuines;

		[Header("Boom")]
		public GameObject boomPrefab;
		public int boomSound_id = -1;
		/// <summary>
		/// Colliders whose tag is in this list are skipped by the splash impulse in Detonate.
		/// </summary>
		public List<string> splashIgnoreTags = new List<string>{"Wall", "Bullet", "Player"};
		public int boomCount = 10;
		public float boomIntervalMin = 0.5f;
		public float boomIntervalMax = 1;

		private bool canUpdate = false;
		
		private HeroController hc;
		private HeroHealth hh;
		
		private APCamera apcamera;

		void HintPopup() {
			// At Butch's pos.
			HeroPopup hp = hc.GetComponent<HeroPopup>();
			if (hp != null) {
				hp.PopupMsg(GameSettings.Instance.local.hintVictoryCray, GameSettings.Instance.GlobalParams.heroPopupTime);
			}
			SoundManager.instance.PlaySelfSound(GameSettings.Instance.local.soundVictoryCray_id);
		}

		IEnumerator VictoryCutScene() {
			closeButton.gameObject.SetActive (false);

			apcamera.CameraStop ();

			hc.SetAnimatorSpeed(0);

			hh.damageImage.gameObject.SetActive(false);
			hh.StopBlinks();
			hc.enabled = false;
			hh.enabled = false;
			
			yield return new WaitForSeconds (0);
			GamerController.Session.LifeLevels.StopTimer ();
			yield return new WaitForSeconds (0);

			GameManager.instance.enemyGenerator.LevelEnd ();

			yield return new WaitForSeconds (0.1f);
			HintPopup();

			for (var i = 0; i < boomCount; i++) {
				// Each boom is placed 1 to 2 units from this object at a random angle; impulse is
				// off, so only the prefab and the sound are produced.
				var boomPos = CalcBoomPos (transform.position, 1, 2, 1);
				Detonate(boomPos, 4, 10, false);
				yield return new WaitForSeconds (UnityEngine.Random.Range(boomIntervalMin, boomIntervalMax));
			}

			yield return new WaitForSeconds (ruinesDelay);
			DeadBankomat ();
			yield return new WaitForSeconds (popupDelay);

			popupCanvas.gameObject.SetActive(true);
			popupImage.gameObject.SetActive(true);

			headerText.text = string.Format(GameSettings.Instance.local.le_headerTxt, GameSettings.Instance.finishedBankCount);
			text02.text = string.Format(GameSettings.Instance.local.le_txt02, 0);
			text03.text = string.Format(GameSettings.Instance.local.le_txt03, 0);

			CommonFuncs.CrossFadeAlphaImages (popupImage, 0, 1, fadeInTime);

			int kills = GamerController.Statistics.GetTotalKills();
			// The yield step is kills / 15, at least 1. For 45 kills the step is 3, so the loop
			// yields at i = 0, 3, 6 … 45, which is 16 frames. With fewer than 15 kills the step is
			// 1 and it yields on every value.
			int countAnimation = kills / 15;
			if(countAnimation == 0){countAnimation = 1;}
			for (int i = 0; i <= kills; i++) {
				text02.text = string.Format(GameSettings.Instance.local.le_txt02, i);
				if(i % countAnimation == 0){
					yield return null;
				}
			}
			SoundManager.instance.PlaySelfSound(statsSound,0,0,null);
			yield return new WaitForSeconds (delayBetweenStat);

			// Money is rounded to a whole number before it counts up in the same way.
			int money = Mathf.RoundToInt(GameSettings.Instance.heroDollars);
			countAnimation = money / 15;
			if(countAnimation == 0){countAnimation = 1;}
			for (int i = 0; i <= money; i++) 
			{
				text03.text = string.Format(GameSettings.Instance.local.le_txt03, i);
				if(i % countAnimation == 0){
					yield return null;
				}
			}
			SoundManager.instance.PlaySelfSound(statsSound,0,0,null);
			yield return new WaitForSeconds (0.1f);
			
			// Time stays at zero until PressContinueButton sets it back to 1.
			Time.timeScale = 0f;
			closeButton.gameObject.SetActive (true);
		}
		
		#region button handlers

		public void PressContinueButton() {
			Time.timeScale = 1; 
			CommonFuncs.CrossFadeAlphaImages (popupImage, 1, 0, fadeOutTime);
			// Invoke uses scaled time, which the line above has restored to 1, so PopupOff runs
			// after the fade-out time.
			Invoke ("PopupOff", fadeOutTime);
		}

		#endregion


		void PopupOff() {
			popupImage.gameObject.SetActive(false); 
			popupCanvas.gameObject.SetActive(false);
			apcamera.CameraStart ();

			GameSettings.Instance.levelEndPressContinue = true;
			Finish ();
		}
		
		void Awake() {
			popupCanvas.gameObject.SetActive(false);
            popupImage.gameObject.SetActive(false);
			
			apcamera = Camera.main.GetComponent<APCamera>();
		}
		
		IEnumerator DoStart() {
			hc = GameManager.instance.GetHeroController();
			hh = hc.GetComponent<HeroHealth>();
			canUpdate = false;
			
			Debug.Log ("TutorLevelEnd");
			yield return new WaitForSeconds(0);

			yield return StartCoroutine(VictoryCutScene());
			canUpdate = true;

		}

		public override void  StateEnter () {
			base.StateEnter ();
			
			StartCoroutine(DoStart());
		}
		
		void Finish() {
			StateFinish (0, String.Empty);
		}
		
		// Долбаный взрыв
		private Vector2 CalcBoomPos (Vector3 targetPosition, float hMin, float hMax, float displaySizeCoef = 1)
		{
			float siz2Min = hMin * displaySizeCoef;;
			float siz2Max = hMax * displaySizeCoef;;
			
			// The angle is a random whole number of degrees from 0 to 359. The x offset is cat1
			// times its sine and the y offset is height2, drawn from the range scaled by
			// displaySizeCoef, times its cosine. For example, an angle of 90 gives an x offset of
			// cat1 and a y offset of 0. The point is then passed through Pathfinder2D's
			// NormalizeXY.
			float basa = UnityEngine.Random.Range (0, 360);
			float cat1 = UnityEngine.Random.Range (hMin, hMax);
			float height2 = UnityEngine.Random.Range(siz2Min, siz2Max);
			
			float cat2 = height2 * Mathf.Cos (basa * Mathf.Deg2Rad);
			float cat3 = cat1 * Mathf.Sin (basa * Mathf.Deg2Rad);
			
			float posX = targetPosition.x + cat3;
			float posY = targetPosition.y + cat2;
			
			Vector2 pos = new Vector2 (posX, posY);
			pos = Pathfinder2D.Instance.NormalizeXY (pos);
			
			return new Vector2 (pos.x, pos.y);
		}
		
		void Detonate (Vector2 explosionPosition, float splashRadius, float splashPower, bool applyImpulse)
		{
			if (boomPrefab != null) {
				GameObject go = (GameObject)Instantiate (boomPrefab, explosionPosition, Quaternion.identity);
				go.SetActive(true);
				go.name = boomPrefab.name;
			} 

			SoundManager.instance.PlaySelfSound(boomSound_id, 0, 0, gameObject);

			if (!applyImpulse) {
				return;
			}
			
			// With the impulse on, each collider within splashRadius without an ignored tag is
			// pushed along the vector from the blast centre to the collider, times splashPower, so
			// the push grows with distance.
			Collider2D[] colliders = Physics2D.OverlapCircleAll (explosionPosition, splashRadius);
			foreach (Collider2D col in colliders) {
				bool scipTag = false;
				foreach (var tag in splashIgnoreTags) {
					if (col.CompareTag (tag)) {
						scipTag = true;
						break;
					}
				}
				
				if (scipTag)
					continue;
				
				Rigidbody2D rb = null; 
				
				// especially for hero
				rb = col.rigidbody2D;
				// and enemy
				if (rb == null && col.gameObject.transform.parent != null) {
					rb = col.gameObject.transform.parent.rigidbody2D;
				}
				
				if (rb != null) {
					Vector2 forceV = col.transform.position;
					Vector2 forceDirection = forceV - explosionPosition;
					rb.AddForce (forceDirection * splashPower);
				}
			}
		}
		
		void DeadBankomat()
		{
			SoundManager.instance.PlayingSound(destroyedSoundID);
			GameObject bankomat = GameObject.Find ("Bankomat");
			bankomat.collider2D.enabled = false;
			SpriteRenderer sr = (SpriteRenderer)bankomat.renderer;
			sr.sprite = bankomatRuines;
		}

		void Update() {
			if (!canUpdate) {
				return;
			}
		}
	

	}
}
