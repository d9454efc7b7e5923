/*
 * First tutorial step. On the first entry at stage 0 it waits for the game manager and schedules a
 * hint popup. Every half second it then picks the nearest empty car allowed on this level, while
 * Update draws an arrow from the hero toward that car. When the hero is in a car, the arrow is
 * hidden, the bank arrow is shown and the state finishes. On any later entry, or at a stage above
 * 0, it only shows the bank arrow and finishes at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra {
	public class TutorState01 : GameState {
		public float arrowToPlayerDistance = 1;
		public float arrowToCarDistance = 2;
		public GameObject arrow;
		public GameObject bank_arrow;
		
		public float hintDelay = 1;
		
		private HeroController hero;
		private GameObject lastCar;
		private Vector3 arrowPos;
		
		private bool canUpdate = false;

		/// <summary>
		/// Static, so it is shared by every instance: after the first tutorial entry, all later
		/// entries go straight to finishing.
		/// </summary>
		private static bool first = true;
		
		public override void  StateEnter () {
			int cur_stage_id = GameSettings.Instance.currentStageId;
			if (!first || cur_stage_id > 0) {
				bank_arrow.SetActive (true);
				StateFinish (0, String.Empty);
				return;
			}
			first = false;
			StartCoroutine (Tutor01Start());
		}
		
		void HintPopup() {
			HeroPopup hp = hero.GetComponent<HeroPopup>();
			if (hp != null) {
				hp.PopupMsg(GameSettings.Instance.local.hintNeedCar, GameSettings.Instance.GlobalParams.heroPopupTime);
			}
			SoundManager.instance.PlaySelfSound(GameSettings.Instance.local.soundNeedCar_id);
		}
		
		GameObject FindNearestEmptyCar() {
			EmptyCar[] cars = UnityEngine.Object.FindObjectsOfType<EmptyCar>();
			GameObject nearestCar = null;
			// Squared distances keep the same order as real ones; the result is null if no car
			// passes IsCheckLevel.
			float nearestDistanceSqr = Mathf.Infinity;
			Vector3 heroPos = hero.transform.position;
			foreach (EmptyCar car in cars) {
				if (EmptyCar.IsCheckLevel (car.levelAppearence)) {
					var heroToCarVec = car.transform.position - heroPos;
					var distanceSqr = heroToCarVec.sqrMagnitude;
					if (distanceSqr < nearestDistanceSqr) {
						nearestCar = car.gameObject;
						nearestDistanceSqr = distanceSqr;
					}
				}
			}
			return nearestCar;
		}
		
		void SetArrowPos() {
			if (lastCar == null) {
				return;
			}
			
			arrowPos = hero.transform.position;
			arrowPos.z = 0;
		}
		
		void SetCar(GameObject car) {
			lastCar = car;
			SetArrowPos();
		}
		
		IEnumerator WaitGameManager() {
			while (!GameManager.instance.Inited) {
				yield return new WaitForSeconds (0.05f);
			}
			
		}
		
		IEnumerator Tutor01Start() {
			arrow.SetActive(false);
			bank_arrow.SetActive(false);
			
			yield return StartCoroutine (WaitGameManager());
			hero = GameManager.instance.GetHeroController ();
			
			canUpdate = true;

			Invoke ("HintPopup", hintDelay);

			while(true) {
				// The search loop ends once this object is deactivated.
				if (!gameObject.activeSelf) {
					yield break;
				}
				GameObject car = FindNearestEmptyCar ();
				SetCar (car);
				yield return new WaitForSeconds (0.5f);
			}
		}
		
		void Update() 
		{
			if (!canUpdate) {
				return;
			}

			SetArrowPos();

			if (arrow != null && hero != null && lastCar != null) {
				CommonFuncs.DrawArrow (arrow.transform, hero.transform, lastCar.transform, arrowToCarDistance);
			}

			if (hero != null && hero.IsInCar) {
				arrow.SetActive (false);
				bank_arrow.SetActive (true);
				StateFinish (0, String.Empty);
			}
		}
	}
}
