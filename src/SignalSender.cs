/*
 * Starts a delayed-send coroutine on the sender for each receiver; with onlyOnce set, only the
 * first call sends anything.
 */
using UnityEngine;

[System.Serializable]
public class SignalSender {
	public bool onlyOnce;
	public ReceiverItem[] receivers;
	
	private bool hasFired;
	
	public void SendSignals(MonoBehaviour sender) {
		if(!hasFired || !onlyOnce) {
			for(int i = 0; i < receivers.Length; i++) {
				sender.StartCoroutine(receivers[i].SendWithDelay(sender));
			}
			hasFired = true;
		}
	}
}
