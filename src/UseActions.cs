/*
 * After a tenth of a second, sets the sayHello delegate on another object's TestActions component
 * to one that logs a message and calls UseTest.
 */
using UnityEngine;
using System.Collections;

public class UseActions : MonoBehaviour {
	public GameObject testActionsObject;

	IEnumerator Start () {
		yield return new WaitForSeconds (0.1f);
		TestActions ta = testActionsObject.GetComponent<TestActions> ();
		ta.sayHello = () => {
			Debug.Log ("Hello from use");
			UseTest ();
		};
	}

	void UseTest() {
		Debug.Log ("UseTest");
	}
	
	void Update () {}
}
