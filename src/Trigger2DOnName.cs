/*
 * Fires enter and exit signals when a non-trigger 2D collider whose GameObject name matches
 * colliderName enters or leaves this trigger; an empty colliderName matches any collider.
 */
using UnityEngine;

[AddComponentMenu("Small Actions/Trigger2DOnTag")]
public class Trigger2DOnName : MonoBehaviour {
	public SignalSender enterSignals;
	public SignalSender exitSignals;

	public string colliderName = "Player";
	
	void OnTriggerEnter2D(Collider2D other) {
		
		if(other.isTrigger){
			return;
		}
		
		if (other.gameObject.name == colliderName || colliderName == string.Empty) {
			enterSignals.SendSignals(this);
		}		
	}
	
	void OnTriggerExit2D(Collider2D other) {
		if(other.isTrigger){
			return;
		}
		
		if (other.gameObject.name == colliderName || colliderName == string.Empty) {
			exitSignals.SendSignals(this);
		}
	}
}
