/*
 * Tutorial step after the mini-boss. It finds the object tagged as the unique drop, re-enables the
 * hero's colliders and points an arrow at the drop until a weapon pickup is reported. After the
 * pickup, the hero leaving this object's trigger turns both exits back into triggers, resumes the
 * life timer and finishes the state. Entry may also autosave.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra {
	public class TutorState03a : GameState {
		public GameObject arrow;
		public float arrowToPlayerDistance = 1;
		public float arrowToKassaDistance = 1;
		
		private HeroController hero;
		private Vector3 arrowPos;
		private bool canUpdate = false;

		private Transform dropTransform;

		private bool isPickupDrop;

		void Awake() {
			arrow.SetActive(false);
		}

		IEnumerator DoStart() {
			canUpdate = false;
			isPickupDrop = false;
			Debug.Log ("Start 3a");
			yield return new WaitForSeconds (0.1f);
			GameObject go = GameObject.FindGameObjectWithTag (GameSettings.Instance.GlobalParams.tagUniqueDrop);
			if (go == null) {
				Debug.LogWarning ("object tagged UnigueDrop is no found");
			} else {
				dropTransform = go.transform;
			}

			// Plain assignment replaces any earlier onPickupWeapon handler instead of adding to
			// it.
			GameEvents.onPickupWeapon = () => {
				OnPickupWeapon();
			};
			yield return new WaitForSeconds (0.01f);
			arrow.SetActive(true);
			hero = GameManager.instance.GetHeroController ();

			// Passing true includes inactive children, so the colliders that TutorState03 turned
			// off during its freeze are enabled again.
			Collider2D[] cols = hero.transform.GetComponentsInChildren<Collider2D>(true);
			foreach (Collider2D col in cols) {
				col.enabled = true;
			}

			canUpdate = true;
		}

		void OnTriggerExit2D(Collider2D other) {
			if (isPickupDrop && other.tag.Equals("Player")) {
				Debug.Log ("Resume timer");
				TutorState03.exit1.collider2D.isTrigger = true;
				TutorState03.exit2.collider2D.isTrigger = true;
                GamerController.Session.LifeLevels.ResumeTimer ();
                Finish();
			}
		}

		public override void  StateEnter () {
			base.StateEnter ();
			StartCoroutine(DoStart());

			if (GamerController.Session.GetDifficultyOptions().autoSaveAfterMidibosDead) {
				SavesManager.Save(GamerController.Session);
			}
		}

		void Finish() {
			StateFinish (0, String.Empty);
		}

		void OnPickupWeapon () {
			canUpdate = false;
			isPickupDrop = true;
			Debug.Log ("Drop Pickup");
		}

		void Update() 
		{
			if (!canUpdate) {
				return;
			}

			CommonFuncs.DrawArrow(arrow.transform, hero.transform, dropTransform, 1f);
		}
	}
}
