using UnityEngine;

namespace RenleTra
{
	/// <summary>
	/// Top-down car motor (CarMotorType.VERSION_4): the vertical axis speeds up or brakes along
	/// the car's up, the horizontal axis turns it while it moves.
	/// </summary>
	public class TDCar : MonoBehaviour
	{
		public float maxSpeed = 6f;
		public float acceleration = 0.3f;
		public float braking = 0.3f;
		public float turnSpeed = 180f;

		private float _currentSpeed;
		private bool _started;

		public float CurrentSpeed { get { return _currentSpeed; } }

		public void StartCar()
		{
			_started = true;
			_currentSpeed = 0f;
		}

		public void Run()
		{
			if (!_started)
				return;
			float trottle = Input.GetAxis("Vertical");
			float steer = Input.GetAxis("Horizontal");
			if (trottle != 0f)
				_currentSpeed += trottle * (trottle * _currentSpeed >= 0f ? acceleration : braking);
			else
				_currentSpeed = Mathf.MoveTowards(_currentSpeed, 0f, braking);
			_currentSpeed = Mathf.Clamp(_currentSpeed, -maxSpeed, maxSpeed);
			rigidbody2D.velocity = transform.up * _currentSpeed;
			rigidbody2D.angularVelocity = -steer * turnSpeed * (_currentSpeed / maxSpeed);
		}
	}
}
