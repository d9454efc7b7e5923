/*
 * Keeps a static instance that offers two services. One is a frame-rate string refreshed every
 * updateInterval seconds. The other runs a callback after a delay, through a coroutine on this
 * component.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

namespace RenleTra
{
	public class CommonHelper : MonoBehaviour
	{
		public static CommonHelper instance = null;
		float _accum = 0.0f; 
		float _frames = 0;
		float _timeleft; 
		string _fps_string = null;
		public float updateInterval = 0.5f;
		public string fpsString{
			get{return _fps_string;}
		}
		void Update() { 
			_timeleft -= Time.deltaTime; 
			// Sums the scaled rate of each frame, and the mean is shown when the interval ends: 30
			// frames of 1/60 s at timeScale 1 give 60.00, and timeScale 0 reads 0.00.
			_accum += Time.timeScale / Time.deltaTime; 
			++_frames; 
			if( _timeleft <= 0.0 ) 
			{
				
				_fps_string = "" + (_accum / _frames).ToString("f2"); 
				_timeleft = updateInterval; 
				_accum = 0.0f; 
				_frames = 0; 
			}
		} 
		void Awake()
		{
			instance = this;
		}
		// Use this for initialization
		void Start () {
			_timeleft = updateInterval; 
		}
		IEnumerator DelayAction(Action OnFinish, float delay)
		{
			yield return new WaitForSeconds(delay); 
			
			if (OnFinish != null)
				OnFinish();
		}
		public void DelayHelper(Action OnFinish, float delay)
		{
			StartCoroutine(DelayAction(OnFinish, delay));
		}
	}
}
