/*
 * Pushes the body along its local up axis with a force that ramps through a SpeedValue, driven by
 * a state machine on the raw throttle. A non-zero raw throttle restarts the ramp from zero toward
 * the force maximum and pushes in the throttle's direction. When it returns to zero, the force
 * ramps down from its current value and keeps pushing in the direction the car is rolling. After
 * each UpdateForce call the state is NONE, PROCESS_FORCE_UP or PROCESS_FORCE_DOWN.
 */
using UnityEngine;

namespace RenleTra {
	[System.Serializable]
	public class EngineV5 : CarPart {
		public SpeedValue force;
		
		public float maxForceAtIdle = 100f;
		public float maxSpeed = 0f;
		public float maxReverseSpeed = 0f;
		
		EngineStates _curState = EngineStates.NONE;
		float _curTrottle = 0f;
		
		enum EngineStates{
			NONE,
			START_TROTTLE,
			STOP_TROTTLE,
			PROCESS_FORCE_DOWN,
			PROCESS_FORCE_UP
		}
		
		public override void Init () {
			force.StartSpeed();
		}
		
		public override void StartWork(){
			force.StartSpeed();
		}
		
		public override void StopWork(){
			
		}
		
		void Moving(float sign, CarWorkParams parameters){
			
			// Once the car passes the top speed for its direction while speeding up, the ramp's
			// target is pinned to the current force, so the push stops growing.
			if(_curState == EngineStates.PROCESS_FORCE_UP){
				if(sign > 0f){
					if(Mathf.Abs(parameters.curSpeed) > maxSpeed){
						Debug.Log("StopEnd01");
						force.StopEnd();
					}
				}
				if(sign < 0f){
					if(Mathf.Abs(parameters.curSpeed) > maxReverseSpeed){
						Debug.Log("StopEnd02");
						force.StopEnd();
					}
				}
			}
			
			// The force is in the body's local frame, so Vector2.up follows the car's heading, and
			// sign 1 pushes forward.
			parameters.body.AddRelativeForce(Vector2.up*force.CurValue*sign);
		}
		
		void RawNull(){
			switch(_curState)
			{
			default: 
				break;
			//наступил ON null-events
			case EngineStates.START_TROTTLE: 
				_curState = EngineStates.STOP_TROTTLE;
				StopTrottle();
				break;
			//работает null-events
			case EngineStates.STOP_TROTTLE: 
				break;
			//наступил ON null-events
			case EngineStates.PROCESS_FORCE_UP:
				_curState = EngineStates.STOP_TROTTLE;
				StopTrottle();
				break;
			}
		}
		
		void RawNotNull(){
			switch(_curState)
			{
			case EngineStates.NONE: 
				//наступил ON not null-events
				_curState = EngineStates.START_TROTTLE;
				StartTrottle();
				break;
			//работает not null-events
			case EngineStates.START_TROTTLE: 

				break;
			//наступил ON not null-events
			case EngineStates.STOP_TROTTLE:
				_curState = EngineStates.START_TROTTLE;
				StartTrottle();
				break;
			//наступил ON not null-events
			case EngineStates.PROCESS_FORCE_DOWN:
				_curState = EngineStates.START_TROTTLE;
				StartTrottle();
				break;
			}
		}
		
		void StartTrottle(){
			Debug.Log("StartTrottle");
			force.StartSpeed();
			
			_curState = EngineStates.PROCESS_FORCE_UP;
		}
		
		void StopTrottle(){
			Debug.Log("StopTrottle");
			_curState = EngineStates.PROCESS_FORCE_DOWN;
			force.StartSpeed(true);
		}
		
		public override void UpdateForce(CarWorkParams parameters){
			_curTrottle = parameters.input;
			
			float sign = 1f; 
			
			// The ramp advances before the state is updated and does not move until the first
			// non-zero throttle, so on a step that restarts it the applied force is zero.
			if(_curState != EngineStates.NONE){
				force.UpdateValue();
			}
			
			if(parameters.raw_input == 0f){
				RawNull();
				
				if(_curState == EngineStates.PROCESS_FORCE_DOWN){
					if(parameters.curSpeed < 0f ) sign = -1f;
					Moving(sign, parameters);
				}
				
			}else{
				RawNotNull();
				
				if(_curState == EngineStates.PROCESS_FORCE_UP){
					if(parameters.raw_input < 0f ) sign = -1f;
					Moving(sign, parameters);
				}
			}
		}
		
		public override void OnGUI(){
			GUI.color = new Color(0f, 0f, 0f);
			GUILayout.Label("Force \t" + force.CurValue.ToString("F2"));
			GUILayout.Label("CurTrottle \t" + _curTrottle.ToString("F2"));
			GUILayout.Label("CurState \t" + _curState.ToString());
		}
	}
}
