/*
 * Turns the front wheel models from steering input and sets the body's angular velocity directly
 * rather than applying torque.
 */
using UnityEngine;

namespace RenleTra {
	[System.Serializable]
	public class SteeringGear5 : CarPart {
		public GameObject l_fwdWheel;
		public GameObject r_fwdWheel;
		
		public SpeedValue turn;
		
		public float maxAngularSpeed = 100f;
		
		public float minTurn =0f;
		public float maxTurn = 0f;

		float _angularVelocity = 0f;
			
		CarWorkParams _curPars = null;
		
		void RotateWheels(float input, float raw_input){			
			Vector3 eulers = l_fwdWheel.transform.localEulerAngles;
			eulers.z -= input;
			// ограничение максимального угла поворота колес 
			if( eulers.z < 100f && eulers.z > turn.maxValue ) eulers.z = turn.maxValue;
			if( eulers.z > 100f && eulers.z < (360f - turn.maxValue) ) eulers.z = (360f - turn.maxValue);
			
			if( Mathf.Abs(raw_input) <= 0.0001f ) eulers.z = 0f;
			
			l_fwdWheel.transform.localEulerAngles = eulers;
			r_fwdWheel.transform.localEulerAngles = eulers;
		}
			
		public override void Init(){
		}
		
		public override void StartWork(){
			
		}
		
		public override void StopWork(){
			
		}
		
		public override void UpdateForce(CarWorkParams parameters){
			_curPars = parameters;
			
			RotateWheels(parameters.input, parameters.raw_input);
			
			if(parameters.input == 0f){
				parameters.body.angularVelocity = 0f;
			}
			
			
			var curSpeed = Mathf.Abs(parameters.curSpeed);
			// Below the small speed the car does not rotate, and under speed 1 the rate scales
			// down linearly, so input 1, turn.speed 90 and speed 0.5 give -45.
			if(curSpeed < parameters.smallSpeed){
				parameters.body.angularVelocity = 0f;
				return;
			}
			var torque = parameters.input * turn.speed;

			if(curSpeed < 1f){
				torque *= curSpeed;
			}

			parameters.body.angularVelocity = torque * (-1f);
		}

		float EvaluateSpeedToTurn(float speed, float maxSpeed){
			if(speed > (maxSpeed/2f)){
				return minTurn;
			}
			// Falls linearly from maxTurn at rest to minTurn at half the top speed: min 10, max
			// 40, top 6 and speed 1.5 give 25.
			var x = 1f - speed / (maxSpeed/2f);
			return minTurn + (x * (maxTurn - minTurn));
			
		}
		
		public override void OnGUI(){
			// _curPars is set only in UpdateForce, which has to run first.
			GUILayout.Label("AngularVelocity \t" + _curPars.body.angularVelocity.ToString("F2"));
		}
	}
}
