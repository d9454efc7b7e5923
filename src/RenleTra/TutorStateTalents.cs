/*
 * Tutorial step that freezes the hero and camera and shows a talents panel. StateEnter records the
 * start time and starts ShowTalents, which waits popupDelay, activates the popup, wires its
 * confirm callback and fades the image in. Confirming restores the time scale, unpauses and fades
 * out. Finish then re-enables the hero and camera, hides the popup and ends the state, moving to
 * TutorHardcoreSaluts when a hardcore game has ended.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace RenleTra 
{
	public class TutorStateTalents : GameState 
	{
		public Canvas popupCanvas;
		public Image popupImage;
		public float popupDelay = 1.0f;
		public float fadeInTime = 0.5f;
		public float fadeOutTime = 0.5f;
		private HeroController hc;
		private HeroHealth hh;
		private float _startTime;
		private APCamera apcamera;

		void Awake() 
		{
			apcamera = Camera.main.GetComponent<APCamera>();
		}

		IEnumerator ShowTalents() 
		{
			apcamera.CameraStop();
			hc.SetAnimatorSpeed(0);
			hc.enabled = false;
			hh.enabled = false;
			yield return new WaitForSeconds(popupDelay);
			popupCanvas.gameObject.SetActive(true);
			popupImage.gameObject.SetActive(true);
			TalentsPanelUI panel = popupImage.gameObject.GetComponent<TalentsPanelUI>();
			// The panel is initialised with a time one second longer than the fade-in.
			panel.Init(fadeInTime + 1f);
			panel.onPressConfirm = () =>
			{
				OnPressConfirm();
			};
			CommonFuncs.CrossFadeAlphaImages(popupImage, 0f, 1f, fadeInTime);
			yield return new WaitForSeconds(fadeInTime);
		}

		public override void StateEnter ()
		{
			base.StateEnter ();
			_startTime = Time.time;
			hc = GameManager.instance.GetHeroController();
			hh = GameManager.instance.GetHeroHealth();
			StartCoroutine(ShowTalents());
		}

		private void OnPressConfirm()
		{
			// Ignores presses made within fadeInTime seconds of StateEnter.
			if(Time.time - _startTime < fadeInTime)
				return;
			Time.timeScale = 1;
			CommonFuncs.CrossFadeAlphaImages(popupImage, 1f, 0f, fadeOutTime);
			// Finish runs once the fade-out time has passed.
			Invoke("Finish", fadeOutTime);
			Singleton<GameSettings>.Instance.SetPause(false);
		}

		private void Finish()
		{
			if(hc != null)
			{
				hc.enabled = true;	
				hh.enabled = true;	
			}
			apcamera.CameraStart();
			popupImage.gameObject.SetActive(false);
			popupCanvas.gameObject.SetActive(false);
			Debug.Log("Finish Talents");

			if(GameManager.instance.IsEndGame())
			{
				// At the end of a hardcore game the state finishes toward the named state and
				// CheckEndGame is skipped.
				if(GamerController.Session.Difficulty == GameSettings.EGameDifficulty.HARDCORE)
				{
					StateFinish(0, "TutorHardcoreSaluts");
					return;
				}
				GameManager.instance.CheckEndGame();
			}
			StateFinish(0, string.Empty);
		}
	}
}
