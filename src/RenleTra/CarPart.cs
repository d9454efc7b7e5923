/*
 * Base for car parts with empty overridable hooks; CarWorkParams carries the body, the speeds and
 * one axis of input, which the car refreshes before each UpdateForce call.
 */
using UnityEngine;

namespace RenleTra {
	public class CarPart  {

		public virtual void Init(){

		}
		
		public virtual void StartWork(){

		}
		
		public virtual void StopWork(){

		}
		
		public virtual void UpdateForce(CarWorkParams parameters){

		}
		
		public virtual void OnGUI(){
			
		}
		
		public class CarWorkParams{
			public float input = 0f;
			public float raw_input = 0f;
			
			public float maxSpeed = 0f;
			public float curSpeed = 0f;
			public float smallSpeed = 0f;
			public float velocity = 0f;
			
			public Rigidbody2D body = null;
		}
	}
}
