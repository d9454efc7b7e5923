/*
 * Fires enter and exit signals when a non-trigger 2D collider whose GameObject tag matches
 * triggerTag enters or leaves this trigger; an empty triggerTag matches any collider.
 */
using UnityEngine;

[AddComponentMenu("Small Actions/Trigger2DOnTag")]
public class Trigger2DOnTag : MonoBehaviour {
	public SignalSender enterSignals;
	public SignalSender exitSignals;
	
	public string triggerTag = "Player";
	
	void OnTriggerEnter2D(Collider2D other) {
		
		if(other.isTrigger){
			return;
		}
		
		if (other.gameObject.tag == triggerTag || triggerTag == string.Empty) {
			enterSignals.SendSignals(this);
		}		
	}
	
	void OnTriggerExit2D(Collider2D other) {
		if(other.isTrigger){
			return;
		}
		
		if (other.gameObject.tag == triggerTag || triggerTag == string.Empty) {
			exitSignals.SendSignals(this);
		}
	}
}
