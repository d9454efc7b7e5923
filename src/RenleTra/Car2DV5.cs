/*
 * Drives a car through two CarPart components that share one CarWorkParams object. Run stores the
 * forward speed and throttle input for the engine, then overwrites input and raw_input with
 * steering input for the steering gear, so the engine must use its values first. With selfRun set,
 * Start initializes the engine and FixedUpdate calls Run on every physics step.
 */
using UnityEngine;

namespace RenleTra {
	public class Car2DV5 : MonoBehaviour {	
		public EngineV5 engine;
		public SteeringGear5 steeringGear;
		
		public bool selfRun;
		
		public bool showInfo = false;
		
		public bool useFastInput = false;// пользуемся прямым входом нажатия клавиатуры,

		[HideInInspector]
		public float trottle = 0f;
		[HideInInspector]
		public float raw_trottle = 0f;
		float turn = 0f;
		float raw_turn = 0f;
		
		CarPart.CarWorkParams parameters;
		
		void Awake () {
			parameters = new CarPart.CarWorkParams();
			
			parameters.body = rigidbody2D;
			// Speeds below 5% of the engine's top speed count as small: a top speed of 6 gives
			// 0.3.
			parameters.smallSpeed = (engine.maxSpeed*0.05f);
			parameters.maxSpeed = engine.maxSpeed;
		}
		
		void StartRunning(){
			engine.Init();
		}
		
		void EndRunning(){
			
		}
		
		void Start () {
			
			if(selfRun){	
				StartRunning();
			}
		}
		
		void Update () {		
			
		}
		
		public void Run(){
			// Forward speed is the local y part of the body velocity, negative when rolling
			// backwards.
			parameters.curSpeed = transform.InverseTransformDirection(rigidbody2D.velocity).y;

			trottle = Input.GetAxis("Vertical");
			raw_trottle = Input.GetAxisRaw ("Vertical");
		
			parameters.input = trottle;
			if(useFastInput) parameters.input = raw_trottle;
			parameters.raw_input = raw_trottle;
			
			engine.UpdateForce(parameters);
			
			turn = Input.GetAxis ("Horizontal"); 
			raw_turn = Input.GetAxisRaw ("Horizontal");
			
			parameters.input = turn;
			if(useFastInput) parameters.input  = raw_turn;
			parameters.raw_input = raw_turn;
			
			steeringGear.UpdateForce(parameters);
		}	
		
		void FixedUpdate () {
			if(selfRun){
				Run();
			}
		}
		
		void OnGUI(){
			if(!showInfo) return;
			
			engine.OnGUI();
			steeringGear.OnGUI();
			
			GUI.color = new Color(0f, 0f, 0f);	
			GUILayout.Label("CurrentSpeed \t" + parameters.curSpeed.ToString("F2"));
		}
	}
}
