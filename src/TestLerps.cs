/*
 * Ramps a throttle toward maxTrottle at timeMove units per second and shows it on screen; with the
 * defaults it reaches 500 after 100 seconds.
 */
using UnityEngine;

public class TestLerps : MonoBehaviour {
	private float _trottle;

	public float timeMove = 5;
	public float maxTrottle = 500;

	// Use this for initialization
	void Start () {
	
	}
	
	void Update () {
		_trottle = Mathf.MoveTowards(_trottle, maxTrottle, Time.deltaTime * timeMove);
	}

	void OnGUI()
	{
		GUI.color = new Color(0,0,0);
		GUILayout.Label("_trottle \t" + _trottle.ToString("F2"));
	}
}
