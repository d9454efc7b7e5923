using UnityEngine;

namespace RenleTra {
	/// <summary>
	/// Self-contained version that computes a target forward speed each physics step and writes it
	/// straight into the body velocity. It also drives the lights, sound and wheels.
	/// </summary>
	public class CarMovement : MonoBehaviour {
		public GameObject l_wheel;
		public GameObject r_wheel;
		
		[Header("Lights")]
		
		// пользуемся прямым входом нажатия клавиатуры, для показа тормозных огней (при задном ходе) необходимо - GetAxisRaw 
		public bool useRawInput = false;
		
		// передние ходовые огни передней части машины
		public GameObject l_fwdLight;
		public GameObject r_fwdLight;
		
		// тормозные огни задней части машины при торможении 
		public GameObject l_brakingLight;
		public GameObject r_brakingLight;
		public bool selfRun = false;
		
		[Header("Audio")]
		// id-шники звуков из SoundManager.cs (в скрипте заданы, можно в инспекторе менять номера id)
		public int engineSound_Id = 0; 
		public int brakingSound_Id = 0;
		
		private float _currentSpeed = 0f;
		
		private float _smallSpeed = 0f;
		
		/// <summary>
		/// _reverse and _idleMoving are recomputed on every CalcVelocity call for the overlay.
		/// _braking carries over between calls so the braking sound starts and stops only on
		/// transitions.
		/// </summary>
		private bool _reverse = false; 
		private bool _braking = false; 
		private bool _idleMoving = false; 
		
		private bool _activing = false;
		
		[Header("Forward moving")]
		public float acceleration = 0.3f;
		public float maxSpeed = 6f;
		
		[Header("Reverse moving")]
		
		public float maxReverseSpeed = 4f;
		public float reverseAcceleration = 0.3f;
		
		[Header("Braking")]
		public float braking = 0.3f;

		[Header("Idle moving")]
		public float idleResist = 0.1f;
		
		
		[Header("Steering")]	
		public float steering = 4f;
		
		[Header("Debug Info")]	
		public bool showDebugInfo = true;
		
		private float debug_velocity = 0f;
		private float debug_v = 0f;
		
		public float CurSpeed { get{ return _currentSpeed; } }
		
		public void StartCar() {
			Debug.Log("StartCar");
			_activing = true;
		}
		
		public void StopCar() {
			Debug.Log("StopCar");
			_activing = false;
			
			SoundManager.instance.StopSound(engineSound_Id);
			SoundManager.instance.StopSound(brakingSound_Id);
		}

		void Start () {
			// This is 5% of max speed: 0.3 with maxSpeed 6.
			_smallSpeed = (maxSpeed*0.05f);
			
			if(selfRun){
				StartCar();
			}
		}
		
		void ShowBrakingLights(bool show){
			if(l_brakingLight != null)
			if(l_brakingLight.activeSelf != show){
				l_brakingLight.SetActive(show);
				r_brakingLight.SetActive(show);
			}
		}
		
		void ShowForwardLights(bool show){
			if(l_fwdLight != null)
			if(l_fwdLight.activeSelf != show){
				l_fwdLight.SetActive(show);
				r_fwdLight.SetActive(show);
			}
		}
		
		void StartBraking(){
			Debug.Log("StartBraking");
			SoundManager.instance.PlaySelfSound(brakingSound_Id, 0.9f, 0f, this.gameObject);
		}
		
		void EndBraking(){
			SoundManager.instance.StopSound(brakingSound_Id);
		}
	
		// считаем ввод 
		float CalcVelocity(float trottle){
			// узнаем текущую скорость нашей машины
			float velocity = _currentSpeed;
			
			// Positive throttle accelerates, or brakes if the car is rolling backwards faster than
			// small speed. Negative throttle brakes while the car moves forward faster than small
			// speed; otherwise it reverses.
			_reverse = false;
			// Example: speed 5.9, throttle 1 and acceleration 0.3 give 6.2, capped to maxSpeed 6.
			_idleMoving = false;
		
			//если нажал вперед 
			if(trottle > 0f){
				// и при этом мы проехали назад медленнее заданного ускорения
				if(_currentSpeed > (-_smallSpeed) ){
					
					// прибавляем к текущей скорости ускорение
					velocity += trottle*acceleration;
					//мы не можем превышать максимальную скорость 
					if(velocity > maxSpeed) velocity = maxSpeed;
				
				}else{
				// либо мы проехали назад, либо просто машина катификсирована и движентся
					// применяем тормоз 
					velocity += trottle*braking;
					
					// The sound starts only on the first braking step. The early return below
					// skips EndBraking, so _braking stays set.
					if(!_braking){ Debug.Log("StartBraking01"); StartBraking(); } 
					_braking = true;
					
					return velocity;
				}
			}else if(_currentSpeed > _smallSpeed){
			
				if(trottle == 0f){
					_idleMoving = true;
					velocity -= idleResist;
				}else{//торможение
				
					// Example: speed 5, throttle -1 and braking 0.3 give 4.7 for this step.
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
				// Example: -3.9 plus -1*0.3 is -4.2, which is limited to -maxReverseSpeed, -4.
				_reverse = true;
				
				// прибавляем к текущей скорости ускорение
				velocity += trottle*reverseAcceleration;
				//мы не можем превышать максимальную скорость 
				if(Mathf.Abs(velocity) > maxReverseSpeed) velocity = -maxReverseSpeed;
				
				
			}

			// Every non-braking path stops the braking sound once and clears the flag.
			if(_braking){
				EndBraking();
			}
			
			_braking = false;
			
			return velocity;
		}
		
		// повернуть передние колеса
		void SteerWheels(float angle){
			
			l_wheel.transform.localEulerAngles = new Vector3(0, 0, angle);
			r_wheel.transform.localEulerAngles = l_wheel.transform.localEulerAngles;
		}
		
		// поворот передних колес при новом введенном угле 
		void RotateWheels(float input, float raw_input){			
			Vector3 eulers = l_wheel.transform.localEulerAngles;
			eulers.z -= input;
			
			// ограничение максимального угла поворота колес 
			if( eulers.z < 100f && eulers.z > 45f ) eulers.z = 45f;
			if( eulers.z > 100f && eulers.z < 315f ) eulers.z = 315f;
			
			// With no horizontal key held, the wheels snap straight.
			if( Mathf.Abs(raw_input) <= 0.0001f ) eulers.z = 0f; 
			
			l_wheel.transform.localEulerAngles = eulers;
			r_wheel.transform.localEulerAngles = eulers;
		}
		
		// показать свет, когда едем вперед - проверка на ввод пользователя
		void ShowLights(float trottle){
			if(trottle == 0f){
				ShowForwardLights(false);
				ShowBrakingLights(false);
			}else if(trottle > 0f){
				ShowForwardLights(true);
				ShowBrakingLights(false);
			}else{
				ShowBrakingLights(true);
				ShowForwardLights(false);
			}
		}
		
		
		void FixedUpdate () {
			// A self-running car drives from StartCar until StopCar.
			if(selfRun && _activing){
				Run();
			}
		}
		
		// звук двигателя в зависимости от трогания
		void EngineSound(float trottle){
			// высота звука зависит от того, насколько быстро мы едем (в пределах от 0.5 до 1.5)
			float val = Mathf.Clamp01(Mathf.Abs(_currentSpeed) / maxSpeed);
			
			// Example: speed 3 of max 6 gives pitch 1.0. The sound stops once throttle is within
			// 0.01 of zero.
			if(Mathf.Abs(trottle)>0.01f){
				SoundManager.instance.PlaySelfSound(engineSound_Id, 1f, val+0.5f, this.gameObject);
			}
			else{
				SoundManager.instance.StopSound(engineSound_Id);
			}
		}
		
		public void Run(){
			// The speed is read on each physics step, as several can run in one rendered frame.
			_currentSpeed = transform.InverseTransformDirection(rigidbody2D.velocity).y;
			// угол поворота 
			float v_h = Input.GetAxis ("Horizontal"); 
			// ввод газа/тормоза 
			float v_v = Input.GetAxis ("Vertical"); 
			// This raw value is used for the lights only when useRawInput is set.
			float v_v_button = Input.GetAxisRaw ("Vertical");
			
			// озвучка движка
			EngineSound(v_v);
			debug_v = v_v;
			
			if(useRawInput){
				ShowLights(v_v_button);
			}else{
				ShowLights(v_v);
			}
		
			// Steering is mirrored while rolling backwards, so the car turns like a real one in
			// reverse.
			float reverseSteer = 1f;
			
			// если задний ход, реверсируем поворот
			if(_currentSpeed<0f) reverseSteer = -1f;
			
			// текущий поворот машины
			float angle = transform.localEulerAngles.z - (v_h*steering*reverseSteer);
			
			// если и так мало едем, то будем на место вращаться неприятно
			if(rigidbody2D.velocity.magnitude > 0.2f){
				// Full right input with steering 4 turns the heading 4 degrees per physics step.
				// Below 0.2 the heading stays put while the wheels still turn.
				transform.localEulerAngles = new Vector3(0, 0, angle);
			}
			
			// повернуть колеса
			RotateWheels(v_h, Input.GetAxisRaw ("Horizontal"));
			
			// высчитываем скорость
			float velocity = CalcVelocity(v_v);
			
			debug_velocity = velocity;
			// результируемая скорость 
			rigidbody2D.velocity = transform.up * velocity;
			// Velocity is rewritten along transform.up every step, so sideways drift from
			// collisions is dropped. Zeroing spin keeps the heading under steering control only.
			rigidbody2D.angularVelocity = 0;
		}
		
		void Update(){
			_currentSpeed = transform.InverseTransformDirection(rigidbody2D.velocity).y;
		}
		
		void OnGUI(){
			// The overlay appears only after StartCar.
			if(!_activing) return;	
			
			if(!showDebugInfo) return;
			
			GUI.color = new Color(0f, 0f, 0f);	
			GUILayout.Label("CurrentSpeed \t" + _currentSpeed.ToString("F2"));
			GUILayout.Label("VelocityY \t" + debug_velocity.ToString("F2"));
			GUILayout.Label("Braking \t" + _braking.ToString());
			GUILayout.Label("Reverse \t" + _reverse.ToString());
			GUILayout.Label("IdleMoving \t" + _idleMoving.ToString());
			GUILayout.Label("Trottle \t" + debug_v.ToString("F2"));
			GUILayout.Label("Angle \t" + transform.localEulerAngles.z.ToString("F2"));
		}
	}
}
