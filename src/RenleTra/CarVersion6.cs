using UnityEngine;

namespace RenleTra {
	/// <summary>
	/// Kinematic driving on top of BasePhysCar2D, with the same speed rules as CarMovement. It
	/// takes its tuning from the base and its speed from CurSpeed.
	/// </summary>
	public class CarVersion6 : BasePhysCar2D {
		
		bool _braking = false; 
		bool _reverse = false; 
		bool _idleMoving = false; 
		
		float debug_h = 0f;
		float debug_v = 0f;
		
		// считаем ввод 
		protected override float CalcVelocity(float trottle){
			// узнаем текущую скорость нашей машины
			float velocity = CurSpeed;
			
			// Positive throttle accelerates, or brakes if rolling backwards faster than
			// SmallSpeed. Negative throttle brakes above SmallSpeed forward; otherwise it
			// reverses.
			_reverse = false;
			_idleMoving = false;
		
			//если нажал вперед 
			if(trottle > 0f){
				// и при этом мы проехали назад медленнее заданного ускорения
				if(CurSpeed > (-SmallSpeed) ){
					
					// прибавляем к текущей скорости ускорение
					velocity += trottle*acceleration;
					//мы не можем превышать максимальную скорость 
					if(velocity > maxSpeed) velocity = maxSpeed;
				
				}else{
				// либо мы проехали назад, либо просто машина катификсирована и движентся
					// применяем тормоз 
					velocity += trottle*braking;
					
					// The braking sound starts only on the first braking step. The early return
					// skips EndBraking below, so _braking stays set.
					if(!_braking){ Debug.Log("StartBraking01"); StartBraking(); } 
					_braking = true;
					
					return velocity;
				}
			}else if(CurSpeed > SmallSpeed){
			
				if(trottle == 0f){
					_idleMoving = true;
					velocity -= idleResist;
				}else{//торможение
				
					// Example: speed 5, throttle -1 and braking 0.3 give 4.7.
					velocity += trottle*braking;
					
					if(!_braking){ Debug.Log("StartBraking02"); StartBraking(); }
					_braking = true;
					
					return velocity;
				}	
			
			}else if(trottle == 0f){

				// прибавляем к текущей скорости ускорение
				velocity += trottle*acceleration;
				//мы не можем превышать максимальную скорость 
				if(velocity > maxSpeed) velocity = maxSpeed;
						
			}else{
				// Example: -3.9 plus -0.3 is -4.2, which is limited to -maxReverseSpeed.
				_reverse = true;
				
				// прибавляем к текущей скорости ускорение
				velocity += trottle*reverseAcceleration;
				//мы не можем превышать максимальную скорость 
				if(Mathf.Abs(velocity) > maxReverseSpeed) velocity = -maxReverseSpeed;
				
				
			}

			// Non-braking paths stop the braking sound once and clear the flag.
			if(_braking){
				EndBraking();
			}
			
			_braking = false;
			
			return velocity;
		}
		
		public override void Run(){
			// base.Run goes first so H_input and V_input hold this step's axes before steering and
			// speed use them.
			base.Run();
			
			// Steering is mirrored while rolling backwards.
			var reverseSteer = 1f;
			
			// если задний ход, реверсируем поворот
			if(CurSpeed<0f) reverseSteer = -1f;
			
			// текущий поворот машины
			var angle = transform.localEulerAngles.z - (H_input*steering*reverseSteer);
			
			// если и так мало едем, то будем на место вращаться неприятно
			if(rigidbody2D.velocity.magnitude > 0.2f){
				// Below 0.2 the heading stays put, so the car does not spin in place.
				transform.localEulerAngles = new Vector3(0, 0, angle);
			}
			
			// высчитываем скорость
			
			var velocity = CalcVelocity(V_input);
			
			// результируемая скорость 
			rigidbody2D.velocity = transform.up * velocity;
			// Velocity is rewritten along transform.up each step, and spin is zeroed so collisions
			// cannot rotate the car.
			rigidbody2D.angularVelocity = 0;
			
		}
		
		public override void ShowGUI(){
			base.ShowGUI();
			
			GUI.color = new Color(0f, 0f, 0f);	
			GUILayout.Label("CurrentSpeed \t" + CurSpeed.ToString("F2"));
			GUILayout.Label("VelocityY \t" + (rigidbody2D.velocity).ToString());
			GUILayout.Label("Braking \t" + _braking.ToString());
			GUILayout.Label("Reverse \t" + _reverse.ToString());
			GUILayout.Label("IdleMoving \t" + _idleMoving.ToString());
			GUILayout.Label("Trottle \t" + V_input.ToString("F2"));
			GUILayout.Label("Angle \t" + transform.localEulerAngles.z.ToString("F2"));
		}
	}
}
