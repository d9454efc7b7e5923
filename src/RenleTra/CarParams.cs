/*
 * Holds a car's tuning values and its live driving state. The tuning values are edited in the
 * Inspector, and the car motor reads and writes this object on every physics step. The hidden
 * fields carry the current speed, force and wheel angle between frames. Force changes are timed:
 * StartLerping begins a rise of curForce from zero to maxForce over timeToMax seconds, and each
 * UpdateForceLerp call advances it. StartReverseLerping begins a fall toward zero, and each
 * UpdateForceReverseLerp call advances that.
 */
using UnityEngine;

namespace RenleTra
{
    [System.Serializable]
    public class CarParams
    {
        [Header("Moving")]
        public float maxSpeed;
        public float maxBackSpeed;
        public float maxForce;        
        public float timeToMax;
        public float minRotateCoef = 0.5f;
        float timeToIdleStop;
        public float rotateSpeed;
        
        [Header("Idle")]
        public float idleTimeToNullForce = 5f;

        float timeToBreakStop;
        [Header("Breaking")]
        public float breakForce = 5f;

        [Header("Debug")]
        public bool selfRun;
        public bool showInfo;
        
        [HideInInspector]
        public Vector2 velocity;
        [HideInInspector]
        public float curSpeed;
        [HideInInspector]
        public float curForce;
        [HideInInspector]
        public float wheelsAngle;
        [HideInInspector]
        public float curTimeToMax;
        [HideInInspector]
        public float curTimeToBreakStop;
        [HideInInspector]
        public float curTimeToIdleStop;

        bool _isLerping = false;
        bool _isReverseLerping = false;
        float _timeStartedLerping;
        float _timeStartedReverseLerping;
        float _startForce = 0f;

        public void StartLerping()
        {
            _isLerping = true;
            _timeStartedLerping = Time.time;
            // After a restart, the next UpdateForceLerp call computes from zero force, even if
            // curForce was already high.
            _startForce = 0f;
        }

        public void UpdateForceLerp()
        {
            if (_isLerping)
            {
                float time1 = Time.time - _timeStartedLerping;
                // Example: timeToMax 2 with 1 second elapsed gives perc 0.5 and half of maxForce.
                // Mathf.Lerp clamps perc, so later calls hold maxForce.
                float perc = time1 / timeToMax;
                curForce = Mathf.Lerp(_startForce, maxForce, perc);
                if (perc >= 1f)
                {
                    _isLerping = false;
                }
            }
        }

        public void UpdateForceReverseLerp()
        {
            if (_isReverseLerping)
            {
                float time1 = Time.time - _timeStartedReverseLerping;
                float perc = time1 / idleTimeToNullForce;
                // Lerps from the current curForce rather than a saved start, so each call removes
                // a growing share of what is left. The force reaches zero once perc reaches 1,
                // after idleTimeToNullForce seconds.
                curForce = Mathf.Lerp(curForce, 0f,perc);
                if (perc >= 1f)
                {
                    _isReverseLerping = false;
                }
                
            }
        }

        public void StartReverseLerping()
        {
            _isReverseLerping = true;
            _timeStartedReverseLerping = Time.time;
        }
    }
}
