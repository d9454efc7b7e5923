/*
 * Plays an AudioSource on OnSignal and first swaps in sound when it is set; Awake uses the
 * GameObject's own source when none is assigned.
 */
using UnityEngine;

[AddComponentMenu("Small Actions/Play Sound")]
public class PlaySound : MonoBehaviour {
	public AudioSource audioSource;
	public AudioClip sound;
	
	void Awake() {
		if(!audioSource && audio){
			audioSource = audio;
		}
	}
	
	public void OnSignal() {
		if(sound) {
			audioSource.clip = sound;
		}
		
		audioSource.Play();
	}
}
