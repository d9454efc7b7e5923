using UnityEngine;
using System.Collections;

/// <summary>
/// One receiver of a SignalSender: after delay seconds it sends action to receiver.
/// </summary>
[System.Serializable]
public class ReceiverItem
{
	public GameObject receiver;
	public string action = "OnSignal";
	public float delay;

	public IEnumerator SendWithDelay(MonoBehaviour sender)
	{
		yield return new WaitForSeconds(delay);
		if (receiver != null)
			receiver.SendMessage(action, SendMessageOptions.DontRequireReceiver);
	}
}
