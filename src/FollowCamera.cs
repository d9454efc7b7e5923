using UnityEngine;

public class FollowCamera : MonoBehaviour {
	public Transform target;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Copies only x and y, so the camera keeps its own depth.
		transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
	}
}
