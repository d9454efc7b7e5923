/*
 * Replaces the button toggle of its base panel with a physical press. Any collider entering the
 * trigger starts a timed sequence that slides offObject by buttonDist and then switches the state
 * on. Leaving switches the state off at once and slides the object back. While a sequence runs,
 * startAnimation blocks new ones, and isOnState stops enter from repeating the on sequence and
 * exit from repeating the off sequence.
 */
using System.Collections;
using IXRIRIO;
using UnityEngine;

namespace IXRIRIO
{
	public class SwitchPhysButton : SwitchPanel
	{
		public Vector2 buttonDist;
		bool startAnimation;
		public float timeMaxAnimation = 1.0f;
		float time;
		Vector2 dist;
		bool isOnState;
		void Awake() {
			// With actionKeyName null, the base button check in Update always fails, so only
			// trigger contact changes the state here.
			actionKeyName =null;
		}

		public override void ObjectEnter (GameObject other, bool bActivate) {
			if (startAnimation) {
				return;
			}
			Debug.Log("ObjectEnter "+other.name + " "+ other.tag);
			if(isOnState) {
				return;
			}
			StartCoroutine(OnStateSequence());

		}
		public override void ObjectExit (GameObject other, bool bActivate) {

			if (startAnimation) {
				return;
			}
			Debug.Log("ObjectExit "+other.name + " "+ other.tag);
			if(!isOnState) {
				return;
			}
			StartCoroutine(OffStateSequence());
		}

		void OnAnimation(){
			if (!startAnimation) {
				return;
			}
			if (time < timeMaxAnimation) {
				time += Time.deltaTime;
				Vector2 pos = offObject.transform.position;
				// The Lerp step moves the object by dist times timeMaxAnimation times deltaTime;
				// with the default 1 second, the steps add up to about dist over the whole
				// animation.
				pos.x = Mathf.Lerp (pos.x, pos.x + dist.x, timeMaxAnimation * Time.deltaTime);
				pos.y = Mathf.Lerp (pos.y, pos.y + dist.y, timeMaxAnimation * Time.deltaTime);
				offObject.transform.position = new Vector3(pos.x, pos.y, offObject.transform.position.z);
			}
		}


		void Update(){
			OnAnimation();
		}
		IEnumerator OnStateSequence(){
			Debug.Log("OnStateSequence");
			isOnState = true;
			startAnimation = true;
			time = 0f;
			dist = buttonDist;
			yield return new WaitForSeconds (timeMaxAnimation);
			MakeOnState ();
			startAnimation = false;
		}
		/// <summary>
		/// Unlike the on sequence, this one switches state before the wait, and the wait only holds
		/// the animation lock.
		/// </summary>
		IEnumerator OffStateSequence(){
			Debug.Log("OffStateSequence");
			isOnState = false;
			startAnimation = true;
			time = 0f;
			dist = -buttonDist;
			MakeOffState ();
			yield return new WaitForSeconds (timeMaxAnimation);
			startAnimation = false;
		}

		public override void MakeOnState(){
			base.MakeOnState();
		}
		
		public override void MakeOffState(){
			base.MakeOffState();

		}
	}
}
