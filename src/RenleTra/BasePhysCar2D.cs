using UnityEngine;

namespace RenleTra {
	/// <summary>
	/// Holds the tuning for forward, reverse, braking and idle motion. maxSpeed also sets the
	/// engine pitch scale and the small-speed threshold in the base class.
	/// </summary>
	public abstract class BasePhysCar2D : BaseEffectedCarMovement {
	
		[Header("Forward moving")]

		//разгонная кривая вперед
		public float acceleration = 0.3f;
		//максимальная скорость вперед
		public float maxSpeed = 6f;
	
		//максимальная скорость назад
		[Header("Reverse moving")]
		public float maxReverseSpeed = 4f;
		
		//разгонная кривая назад
		public float reverseAcceleration = 0.3f;
		
		[Header("Braking")]

		//сила торможения
		public float braking = 0.3f;

		[Header("Idle moving")]

		//сопротивление воздуха при отдалении от мышки 
		public float idleResist = 0.1f;

		public override float GetMaxSpeed (){
			return maxSpeed;
		}
		
		public override void ShowGUI(){
			base.ShowGUI();
		}
	}
}
