using UnityEngine;

public class TestCamersControl : MonoBehaviour {

	public Transform MainCamera;


	public float speedX = 1.0f;
	public float speedY = 1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each axis has its own scale. Multiplying by deltaTime makes speed units per second,
		// independent of frame rate.
		Vector3 offset = new Vector3 (Input.GetAxis ("Horizontal") * speedX, Input.GetAxis ("Vertical") * speedY, 0);
		MainCamera.Translate(offset*Time.deltaTime);
	}
}
