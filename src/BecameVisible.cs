/*
 * Forwards visibility changes as signals: becoming visible fires one SignalSender, and becoming
 * invisible fires the other.
 */
using UnityEngine;

[AddComponentMenu("Small Actions/BecameVisible")]
public class BecameVisible : MonoBehaviour {

	public SignalSender onVisibleSignals;
	public SignalSender onInvisibleSignals;

	void OnBecameVisible(){
		onVisibleSignals.SendSignals(this);
	}
	
	void OnBecameInvisible(){
		onInvisibleSignals.SendSignals(this);
	}	
}
