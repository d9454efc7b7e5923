/*
 * Interpolates lerpValue over timeToMax seconds of game time. StartLerping records the start time
 * and the endpoints, and each UpdateForceLerp call recomputes the value from the elapsed time
 * until the end is reached.
 */
using UnityEngine;

namespace RenleTra {
	[System.Serializable]
	public class LerpValue  
	{
		//разгонная кривая вперед
		public float lerpValue = 0f;
		
		public float maxLerpValue = 1f;
		public float timeToMax = 1f;
		public float startLerpValue = 0f;
		
		private bool _isLerping = false;
		private float _timeStartedLerping;
		
		private float _start = 0f;
		private float _end = 0f;
		
		public void StartLerping(bool reverse){
			_isLerping = true;
			
			_timeStartedLerping = Time.time;
			_start = startLerpValue;
			_end = maxLerpValue;
			
			// Reverse runs from the current value down to zero instead: with timeToMax 2, one
			// second in, 0.8 gives 0.4.
			if(reverse){
				_start = lerpValue;
				_end = 0f;
			}
		}
		
		public void UpdateForceLerp(){
			if(_isLerping){
				//прошло от старта
				float timeSinceStarted = Time.time - _timeStartedLerping;
				//процент завершения
				float percentageComplete = timeSinceStarted / timeToMax;
				//добавка
				lerpValue = Mathf.Lerp(_start, _end, percentageComplete);
				
				//достигаем максимума ускорения
				if(percentageComplete >= 1f){
					//конец разгонной кривой
					_isLerping = false;
				}
			}
		}
	}
}
