/*
 * Plays the ButtonClick sound once, two seconds after the component starts.
 */
using UnityEngine;
using System.Collections;

public class TestSoundManager : MonoBehaviour {
	
	IEnumerator Start () {
		yield return new WaitForSeconds(2);
		RenleTra.SoundManager.instance.PlayingSound("ButtonClick");
	}
	
	void Update () 
	{
	}
}
