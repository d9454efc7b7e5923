/*
 * Turns a target GameObject on or off on request, and Awake uses its own GameObject when no target
 * is assigned.
 */
using UnityEngine;

[AddComponentMenu("Small Actions/Activate Object")]
public class ActivateObject : MonoBehaviour {
	public GameObject target;

	void Awake() {
		if(target == null){
			target = gameObject;
		}
	}

	public void Activate(){
		target.SetActive(true);
	}

	public void DeActivate(){
		target.SetActive(false);
	}
}
