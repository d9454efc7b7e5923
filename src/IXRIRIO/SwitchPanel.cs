/*
 * Runs a two-state switch that a Player-tagged 2D collider drives from inside this trigger.
 * Entering and leaving set the entered flag and fire their signals, and Update reads that flag.
 * Releasing the action button flips onState, which swaps which of onObject and offObject is active
 * and fires the matching signal set. The enter, exit and state methods are virtual, so a subclass
 * can drive the state without the button.
 */
using UnityEngine;

namespace IXRIRIO
{
	public class SwitchPanel : MonoBehaviour
	{
		public SignalSender enterSignals;
		public SignalSender exitSignals;

		public SignalSender onSignals;
		public SignalSender offSignals;

		public GameObject onObject;
		public GameObject offObject;

		private bool entered;
		public bool onState;

		public string actionKeyName = "Fire1";
	
		public SwitchPanel ()
		{
		}

		public virtual void ObjectEnter (GameObject other, bool bActivate) {
			Debug.Log("OnTriggerExit2D");
			if(bActivate) {
				entered = true;
				enterSignals.SendSignals(this);
			}
			
		}
		public virtual void ObjectExit (GameObject other, bool bActivate) {
			Debug.Log("OnTriggerExit2D");
			if(bActivate){
				entered = false;
				exitSignals.SendSignals(this);
			}
		}

		void OnTriggerEnter2D (Collider2D other) {
			ObjectEnter(other.gameObject, other.gameObject.tag == "Player" );
		}
		
		void OnTriggerExit2D (Collider2D other) {
			ObjectExit(other.gameObject, other.gameObject.tag == "Player");
		}

		void Start () {
			entered = false;
		}

		public virtual void MakeOnState(){
			Debug.Log("MakeOnState");
			offObject.SetActive(false);
			onObject.SetActive(true);
			onSignals.SendSignals(this);
		}

		public virtual void MakeOffState(){
			Debug.Log("MakeOffState");
			offObject.SetActive(true);
			onObject.SetActive(false);
			offSignals.SendSignals(this);
		}
		void Update () {
			// GetButtonUp fires once per press on release, so holding the button toggles only
			// once; a null or empty actionKeyName turns button toggling off.
			if(entered && !string.IsNullOrEmpty(actionKeyName) && Input.GetButtonUp(actionKeyName)) {
				Debug.Log(actionKeyName);
				onState = !onState;
				if (onState) {
					MakeOnState();
				} else {
					MakeOffState();
				}
			}
		}

	}
}
