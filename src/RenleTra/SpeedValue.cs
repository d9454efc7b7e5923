/*
 * Moves a value toward a target at a fixed rate per second with MoveTowards, which never
 * overshoots; StartSpeed sets the start, target and rate, and each UpdateValue call takes one
 * step.
 */
using UnityEngine;

namespace RenleTra {
	[System.Serializable]
	public class SpeedValue  
	{
		//разгонная кривая вперед
		public float maxValue = 0f;	
		public float speed = 0f;
		public float speedDown = 0f;
		private float _curValue = 0f;
		
		private float _start = 0f;
		private float _end = 0f;
		private float _speed = 0f;
		private float _endValue = 0f;
		
		public float CurValue{
			get{ return _curValue; }
			set{ _curValue = value; }
		}
		
		public void StopEnd(){
			// The cap is captured only while _endValue is zero, so later calls reuse the first
			// captured value.
			if(_endValue == 0f)_endValue = _curValue;	
			_end = _endValue;
		}
		
		public void StartSpeed(bool reverse = false){
			Debug.Log("StartSpeed");
			
			_start = 0f;
			_end = maxValue;
			_speed = speed; 
			
			if(reverse){
				_start = _curValue;
				_end = 0f;
				_speed = speedDown;
			}
			
			_curValue = _start;
		}
		
		public void UpdateValue(){
		
			_curValue = Mathf.MoveTowards(_curValue, _end, Time.deltaTime*_speed);
			
		}
	}
}
