/*
 * Moves a transform in a straight line between two positions over a set duration. StartLerping
 * records both end positions and the start time; the end transform is not followed later.
 * UpdateLerp, called each frame, places the object and returns whether the move is still running.
 */
using UnityEngine;

namespace RenleTra
{
	public class LerpFunctions
	{
		public float timeTakenDuringLerp = 1f;

		private bool _isLerping;
		private Vector3 _startPosition;
		private Vector3 _endPosition;
		private float _timeStartedLerping;
		private Transform _sourceObj;

		public LerpFunctions ()
		{
		}

		public void StartLerping(Transform startObject, Transform endObject, float duration)
		{
			_isLerping = true;
			_timeStartedLerping = Time.time;
			_sourceObj = startObject;
			timeTakenDuringLerp = duration;

			_startPosition = startObject.position;
			_endPosition = endObject.position;
		}

		public bool UpdateLerp()
		{
			if (_isLerping) {
				float timeSinceStarted = Time.time - _timeStartedLerping;
				// For example, 0.5 seconds into a 2-second move gives 0.25, a quarter of the way;
				// Vector3.Lerp clamps, so the final call lands exactly on the end.
				float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
				_sourceObj.position = Vector3.Lerp (_startPosition, _endPosition, percentageComplete);

				if (percentageComplete >= 1.0f) {
					_isLerping = false;
				}
			}
			return _isLerping;
		}

	}
}
