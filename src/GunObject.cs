using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; it adds no behaviour of its own.
/// </summary>
public class GunObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
