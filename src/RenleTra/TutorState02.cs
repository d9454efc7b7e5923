/*
 * Tutorial step that shows the go-to-bank hint on its first entry only, across all instances. It
 * finishes when a scene with build index 2 or 4 loads while its object is active.
 */
using UnityEngine;
using System;

namespace RenleTra {
	public class TutorState02 : GameState {

		private HeroController hero;

		private static bool _first = true;

		void HintPopup() {
			HeroPopup hp = hero.GetComponent<HeroPopup>();
			if (hp != null) {
				hp.PopupMsg(GameSettings.Instance.local.hintGoToBank, GameSettings.Instance.GlobalParams.heroPopupTime);
			}
			SoundManager.instance.PlaySelfSound(GameSettings.Instance.local.soundGoToBank_id);
		}
		
		public override void  StateEnter () {
			if (_first) {
				_first = false;
				hero = GameManager.instance.GetHeroController ();
				HintPopup ();
			}
		}
		
		void OnLevelWasLoaded(int level) {
			if (!this.gameObject.activeSelf) {
				return;
			}
			
			if (level == 2 || level == 4) {
				Debug.Log ("BANK");
				StateFinish (0, String.Empty);
			}
		}

	}
}
