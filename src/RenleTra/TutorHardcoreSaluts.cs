/*
 * Game state that, on entry, plays a short victory popup only when the game has reached its end
 * and the session difficulty is hardcore; otherwise it starts no cutscene. The cutscene freezes
 * the hero and fades the popup in. The continue button fades the popup out and, after the fade-out
 * time, runs the end-game check and finishes the state with code 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra {
	public class TutorHardcoreSaluts : GameState {
		public Canvas popupCanvas;
		public Image popupImage;

		public float fadeInTime = 0.5f;
		public float fadeOutTime = 0.5f;

		public override void  StateEnter () {
			base.StateEnter ();
			if (GameManager.instance.IsEndGame () && GamerController.Session.Difficulty == GameSettings.EGameDifficulty.HARDCORE) {
				StartCoroutine (VictoryCutScene ());
			}
		}
		
		void HeroGodMode() {
			Time.timeScale = 0;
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
		
		IEnumerator VictoryCutScene ()
		{
			HeroGodMode ();
			
			popupCanvas.gameObject.SetActive (true);
			popupImage.gameObject.SetActive (true);

			CommonFuncs.CrossFadeAlphaImages (popupImage, 0, 1, fadeInTime);
			
			yield return new WaitForSeconds (fadeInTime);
		}
		
		#region button handlers
		public void PressContinueButton() {
			CommonFuncs.CrossFadeAlphaImages (popupImage, 1, 0, fadeOutTime);
			// Invoke waits in scaled time, so PopupOff runs once the fade-out time has passed.
			Invoke ("PopupOff", fadeOutTime);
		}
		#endregion
		void PopupOff() {
			Finish ();
		}
		
		void Finish() {
			GameManager.instance.CheckEndGame ();
			StateFinish (0, String.Empty);
		}


	}
}
