using UnityEngine;

namespace RenleTra {
	/// <summary>
	/// Polls the keyboard axes in Run and drives the lights, engine sound and front-wheel visuals
	/// from them. The car motion itself comes from subclasses that extend Run.
	/// </summary>
	public abstract class BaseEffectedCarMovement : BaseCarMovement {
		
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
		
		public GameObject l_wheel;
		public GameObject r_wheel;
		
		[Header("Debug Info")]
		public bool showDebugInfo = true;
		
		[Header("Steering")]	
		public float steering = 4f;
	
		/// <summary>
		/// This is the forward (local y) part of the body velocity, refreshed in Run and Update. A
		/// negative value means the car is rolling backwards.
		/// </summary>
		private float _currentSpeed = 0f;
		private float _smallSpeed = 0f;
		private bool _activing = false;
		
		// текущие данные ввода с клавиатуры
		private float _h_input = 0f;
		private float _v_input = 0f;
		private float _v_rawinput = 0f;
		
		public float minEnginePitch = 0.5f;
		public float maxEnginePitch = 1.5f;
		
		public float CurSpeed { get{ return _currentSpeed; } }
		public float SmallSpeed { get{ return _smallSpeed; } }
		
		public float H_input { get{return _h_input;} }
		public float V_input { get{return _v_input;} }
		public float V_rawinput { get{return _v_rawinput;} }
		
		public override void StartCar() {
			_activing = true;
		}
		
		public override void StopCar() {
			_activing = false;
			
			SoundManager.instance.StopSound(engineSound_Id);
			SoundManager.instance.StopSound(brakingSound_Id);
		}
		
		protected override void ShowBrakingLights(bool show){
			if(l_brakingLight != null)
			if(l_brakingLight.activeSelf != show){
				l_brakingLight.SetActive(show);
				r_brakingLight.SetActive(show);
			}
		}
		
		protected override void ShowForwardLights(bool show){
			if(l_fwdLight != null)
			if(l_fwdLight.activeSelf != show){
				l_fwdLight.SetActive(show);
				r_fwdLight.SetActive(show);
			}
		}
		
		protected override void StartBraking(){
			SoundManager.instance.PlaySelfSound(brakingSound_Id, 0.9f, 0f, this.gameObject);
		}
		
		protected override void EndBraking(){
			SoundManager.instance.StopSound(brakingSound_Id);
		}
		
		// показать свет, когда едем вперед - проверка на ввод пользователя
		public override void ShowLights(float trottle){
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
		
		public virtual void Start () {
			// This is 5% of max speed; with maxSpeed 6 it is 0.3. Subclasses use it as the dead
			// band around standstill.
			_smallSpeed = (GetMaxSpeed()*0.05f);
			
			if(selfRun){
				StartCar();
			} 
		}
		
		// звук двигателя в зависимости от трогания
		public override void EngineSound(float trottle){
			// Example: speed 3 of max 6 gives val 0.5. Above 70% (4.2) the pitch goes straight to
			// maxEnginePitch. The clamp below keeps slow speeds at minEnginePitch.
			float val = Mathf.Abs(_currentSpeed) / this.GetMaxSpeed();
			if(val>0.7f){
				// максимум разгонной кривой на 70% держим в максимуме наше значение (тк огибающая неправильная)
				val = maxEnginePitch;
			}
			float pitch = Mathf.Clamp(val,minEnginePitch,maxEnginePitch);
			// The sound plays only while throttle is held past a small dead zone, so it stops on
			// release even if the car still rolls.
			if(Mathf.Abs(trottle)>0.01f){
				SoundManager.instance.PlaySelfSound(engineSound_Id, 1f, pitch, this.gameObject);
			}
			else{
				SoundManager.instance.StopSound(engineSound_Id);
			}
		}
		
		// повернуть передние колеса
		protected override void SteerWheels(float angle){
			base.SteerWheels(angle);
			
			l_wheel.transform.localEulerAngles = new Vector3(0, 0, angle);
			// The right wheel copies the left one, so both always show the same angle.
			r_wheel.transform.localEulerAngles = l_wheel.transform.localEulerAngles;
		}
		
		// поворот передних колес при новом введенном угле 
		protected override void RotateWheels(float input, float raw_input){			
			Vector3 eulers = l_wheel.transform.localEulerAngles;
			eulers.z -= input;
			
			// ограничение максимального угла поворота колес 
			if( eulers.z < 100f && eulers.z > 45f ) eulers.z = 45f;
			if( eulers.z > 100f && eulers.z < 315f ) eulers.z = 315f;
			
			// With no horizontal key held, the wheels snap straight instead of easing back.
			if( Mathf.Abs(raw_input) <= 0.0001f ) eulers.z = 0f; 
			
			SteerWheels(eulers.z);
		}
		
		void FixedUpdate () {
			// Only self-running cars poll input here, from StartCar until StopCar; otherwise Run
			// must be called from outside.
			if(selfRun && _activing){
				Run();
			}
		}
	
		public override void Run(){
			base.Run();
			// The speed is read on each physics step, as several can run in one rendered frame.
			_currentSpeed = transform.InverseTransformDirection(rigidbody2D.velocity).y;
			
			_h_input = Input.GetAxis ("Horizontal"); 
			_v_input = Input.GetAxis ("Vertical"); 
			// The raw axis is -1, 0 or 1 without smoothing, so lights driven by it switch on the
			// key press itself.
			_v_rawinput = Input.GetAxisRaw ("Vertical");
			EngineSound(_v_input);
			
			if(useRawInput){
				ShowLights(_v_rawinput);
			}else{
				ShowLights(_v_input);
			}
			
			RotateWheels(_h_input,Input.GetAxisRaw ("Horizontal"));				
		}
		
		void Update(){
			// Run reads this again on each physics step; here it stays current for the overlay.
			_currentSpeed = transform.InverseTransformDirection(rigidbody2D.velocity).y;
		}
		
		void OnGUI(){
			// The overlay appears only after StartCar.
			if(!_activing) return;	
			
			if(!showDebugInfo) return;
			
			ShowGUI();
		}
	}
}
