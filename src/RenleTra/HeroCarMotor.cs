/*
 * Drives the hero car's Rigidbody2D from the Vertical and Horizontal input axes on each physics
 * step while selfRun is set. Each step reads the signed speed along the car's local up axis into
 * carParams. It marks braking when raw throttle opposes the motion, and idle coasting when there
 * is no raw throttle while moving. It then picks a force, either the ramped curForce or
 * breakForce, and pushes the body under speed caps. Last, it steers the wheels and the body's
 * rotation, turning less at higher speed. Lights and the brake sound follow these state changes.
 */
using UnityEngine;
using System.Collections;

namespace RenleTra
{

    public class HeroCarMotor : MonoBehaviour
    {

        public float maxWheelAngle = 30f;


        public CarParams carParams;

        public GameObject l_fwdWheel;
        public GameObject r_fwdWheel;

        public GameObject lbreak_light;
        public GameObject rbreak_light;

        public GameObject lfwd_light;
        public GameObject rfwd_light;

        public int breakSound_id;

        float _debug_trottle;
        float raw_trottle;

        /// <summary>
        /// _breaking and _idleMoving are recomputed each step from input and speed; _wasBreaking is
        /// read by ProcessIdleMove.
        /// </summary>
        bool _breaking = false;
        bool _idleMoving = false;
        float _idleTime = 0f;

        bool _wasBreaking = false;

        void ShowBreakLights(bool show)
        {
            if (lbreak_light != null)
            {
                lbreak_light.SetActive(show);
                rbreak_light.SetActive(show);
            }
        }

        void ShowFwdLights(bool show)
        {
            if (lfwd_light != null)
            {
                lfwd_light.SetActive(show);
                rfwd_light.SetActive(show);
            }
        }

        void Start()
        {
            ShowBreakLights(false);

            // With selfRun the force ramp starts at once; FixedUpdate also only drives the car
            // when selfRun is set.
            if (carParams.selfRun)
            {
                StartCar();
            }
        }

        void StartIdle()
        {
            Debug.Log("StartIdle");
        }


        public void StartCar()
        {
            carParams.StartLerping();
            ShowBreakLights(false);
            ShowFwdLights(true);
        }

        public void StopCar()
        {
            ShowBreakLights(false);
            ShowFwdLights(false);
        }

        void RotateWheels(float turn, float raw_turn)
        {
            // Local z runs from 0 to 360, so a turn the other way wraps to just under 360. turn is
            // subtracted on every call, so holding a direction keeps turning until the clamp.
            Vector3 vv = l_fwdWheel.transform.localEulerAngles;
            vv.z -= turn;

            // Values under 100 count as one direction and are capped at maxWheelAngle; values over
            // 100 are capped at 360 minus it. With 30, an angle of 40 becomes 30 and 300 becomes
            // 330.
            if (vv.z < 100 && vv.z > maxWheelAngle) vv.z = maxWheelAngle;
            if (vv.z > 100 && vv.z < 360f - maxWheelAngle) vv.z = 360f - maxWheelAngle;
            // No raw horizontal input snaps the wheels straight, even while the smoothed axis is
            // still settling.
            if(Mathf.Abs(raw_turn) <= 0.0001f)
            {
                vv.z=0;
            }


            l_fwdWheel.transform.localEulerAngles = vv;
            r_fwdWheel.transform.localEulerAngles = vv;

            // Stored in its 0–360 form, so a slight turn one way reads near 360.
            carParams.wheelsAngle = l_fwdWheel.transform.localEulerAngles.z;
        }

        void StartBreaking()
        {
            _wasBreaking = true;
            _idleMoving = false;
            ShowBreakLights(true);
            // Flags and lights change at any speed, but the brake sound is skipped under 1 unit
            // per second.
            if (Mathf.Abs(carParams.curSpeed) < 1f)
            {
                return;
            }
            SoundManager.instance.PlaySelfSound(breakSound_id, .9f, 0f, gameObject);
        }

        void EndBreaking()
        {
            // Restarts the force ramp from zero once braking ends.
            carParams.StartLerping();
            ShowBreakLights(false);
            SoundManager.instance.StopSound(breakSound_id);
            _wasBreaking = true;
        }

        void StartIdleMoving()
        {
            // Resets the coasting timer; it is called only on the transition into idle.
            _idleTime = 0f;
        }

        void EndIdleMoving()
        {
            Debug.Log("EndIdleMoving");
            _idleMoving = false;
            carParams.StartLerping();
            _wasBreaking = false;
        }

        void CheckIdleMove(float trottle, float raw_trottle)
        {
            // Coasting means moving with no raw throttle; the smoothed throttle may still be
            // nonzero here.
            if (carParams.curSpeed != 0f && raw_trottle == 0f)
            {
                if (!_idleMoving) StartIdleMoving();
                _idleMoving = true;
            }
            else
            {
                if (_idleMoving)
                {
                    // Leaving idle restarts the force ramp and clears _wasBreaking, so a later
                    // idle period is processed again.
                    EndIdleMoving();
                }
                _idleMoving = false;
            }
        }
		/// <summary>
		/// Checks the breaking.
		/// </summary>
		void CheckBreaking(float trottle, float raw_trottle)
        {
            //backward when moving forward
            if (carParams.curSpeed > 0f && raw_trottle < 0f)
            {
                // StartBreaking runs once per braking period, on the first step where throttle
                // opposes motion.
                if (!_breaking) StartBreaking();
                _breaking = true;
            }
            //forward when moving backward
            else if (carParams.curSpeed < 0f && raw_trottle > 0f)
            {
                if (!_breaking) StartBreaking();
                _breaking = true;
            }
            else
            {
                if (_breaking)
                {
                    // EndBreaking runs once, when throttle is released or agrees with the motion
                    // again.
                    EndBreaking();

                }
                _breaking = false;
            }
        }

        float ProcessIdleMove(float trottle)
        {
            // After braking, the input throttle passes through unchanged.
            if (_wasBreaking) return trottle;

            float sign = 1f;
            if (carParams.curSpeed < 0f)
            {
                sign = -1f;
            }

            _idleTime += Time.deltaTime;
            if (_idleTime > carParams.idleTimeToNullForce)
            {
                _wasBreaking = false;
                return trottle;
            }

            // Returns a tiny throttle with the sign of the motion, fading toward zero;
            // idleTimeToNullForce 5 at 2.5 s gives 0.0005 times the sign. Only its sign is used
            // below, so the car is pushed with curForce along its direction of travel until the
            // timer passes idleTimeToNullForce.
            float factor = _idleTime / carParams.idleTimeToNullForce;
            float maxf = 0.001f * sign;
            return Mathf.Lerp(maxf, 0f, factor);
        }

        private void Motor3(float speed)
        {
            carParams.velocity = rigidbody2D.GetVector(rigidbody2D.velocity);
            // Speed along the car's own up axis: positive moving forward, negative when reversing.
            carParams.curSpeed = transform.InverseTransformDirection(rigidbody2D.velocity).y;

            float trottle = Input.GetAxis("Vertical");
            raw_trottle = Input.GetAxisRaw("Vertical");

            // Braking needs raw throttle and idle needs none, so the two states never hold at
            // once.
            CheckBreaking(trottle, raw_trottle);
            CheckIdleMove(trottle, raw_trottle);
            //BEGIN IDLE            
            if (_idleMoving)
            {
                trottle = ProcessIdleMove(trottle);
            }
            //END IDLE


            _debug_trottle = trottle;
            int reverseSign = 1;
            if (trottle != 0f)
            {
                // Only the sign of trottle sets the force direction; its size is not used.
                if (trottle < 0f) reverseSign = -1;
                // The ramp is frozen while coasting, so curForce stays where it was.
                if (!_idleMoving)
                {
                    carParams.UpdateForceLerp();
                }


                float force = carParams.curForce;

                //break force move
                if (_breaking)
                {
                    // Braking swaps in the fixed breakForce, which pushes against the motion
                    // because the throttle opposes it.
                    force = carParams.breakForce;
                }

                if (trottle > 0f)
                {
                    // The caps compare the whole velocity magnitude, and no force is added once it
                    // reaches them; the brake is not held back by the reverse cap.
                    if (rigidbody2D.velocity.magnitude < carParams.maxSpeed)
                    {
                        rigidbody2D.AddRelativeForce((Vector2.up * force) * reverseSign);
                    }
                }
                else if (trottle < 0f)
                {
                    if (_breaking || rigidbody2D.velocity.magnitude < carParams.maxBackSpeed)
                    {
                        rigidbody2D.AddRelativeForce((Vector2.up * force) * reverseSign);
                    }
                }
            }
            else
            {
                // With no throttle the ramp restarts every step, so the next press builds force
                // from zero again.
                carParams.StartLerping();
            }

            // There is no steering while braking, and angular velocity keeps its last value.
            if (_breaking) return;

            float turn = Input.GetAxis("Horizontal");
            float raw_turn = Input.GetAxisRaw("Horizontal");

            // Scaled by 4 before RotateWheels subtracts it from the wheel angle.
            RotateWheels(turn * 4f, raw_turn);

            // Turning shrinks with speed, floored at minRotateCoef. With maxSpeed 10, speed 2
            // gives 0.8, and speed 8 gives 0.2, which is raised to the default 0.5.
            float rotCoeff = 1 - rigidbody2D.velocity.magnitude / carParams.maxSpeed;
            if (rotCoeff > 1f)
                rotCoeff = 1f;
            if (rotCoeff < carParams.minRotateCoef)
                rotCoeff = carParams.minRotateCoef;

			if(trottle == 0f)
			{
				// With no throttle the body does not turn, whatever the steering input.
				rigidbody2D.angularVelocity = 0f;
			}
			if (trottle > 0f) {
				rigidbody2D.angularVelocity = turn * -1 * carParams.rotateSpeed * rotCoeff * 1f;	
			}

			if (trottle < 0f) {
				// The sign is flipped in reverse so steering matches a car backing up.
				rigidbody2D.angularVelocity = turn * 1 * carParams.rotateSpeed * rotCoeff * 1f;	
			}
        }

        public void Run(float speed)
        {
            Motor3(speed);
            Debug.Log("CurrentSpeed " + carParams.curSpeed.ToString("F2"));
            Debug.Log("CurrentForce " + carParams.curForce.ToString("F2"));
        }

        public IEnumerator LerpSpeed(float newValue, float lerpTime)
        {
            // Sets the world y velocity from 0, not from the current speed, to newValue over
            // lerpTime seconds, one step per frame. It then sets newValue exactly and keeps the x
            // velocity.
            float startTime = Time.time;
            float progress = 0f;
            float speed = rigidbody2D.velocity.y;
            while (progress <= 1f)
            {
                progress = (Time.time - startTime) / lerpTime;
                speed = Mathf.Lerp(0f, newValue, progress);
                rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, speed);

                yield return null;
            }

            speed = newValue;
            rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, speed);
        }

        void FixedUpdate()
        {
            if (carParams.selfRun)
            {
                Run(0f);
            }            
        }

        void OnGUI()
        {
            // Debug readout, drawn only when showInfo is set.
            if (!carParams.showInfo) return;
            GUI.color = new Color(0, 0, 0);
            GUILayout.Label("CurrentSpeed \t" + carParams.curSpeed.ToString("F2"));
            GUILayout.Label("CurrentForce \t" + carParams.curForce.ToString("F2"));
            GUILayout.Label("WheelAngle \t" + carParams.wheelsAngle.ToString("F2"));
            GUILayout.Label("Trottle \t" + _debug_trottle.ToString("F2"));
            GUILayout.Label("Raw Trottle \t" + raw_trottle.ToString("F2"));
            GUILayout.Label("Breaking \t" + _breaking.ToString());
            GUILayout.Label("IdleMoving \t" + _idleMoving.ToString());
            GUILayout.Label("_wasBreaking \t" + _wasBreaking.ToString());
        }
    }
}
