/*
 * Abstract base for car movement: every hook is an empty virtual method except three that each
 * subclass must supply, the maximum speed, the velocity from a throttle value, and the wheel
 * rotation from processed and raw input.
 */
using UnityEngine;

namespace RenleTra 
{
	public abstract class BaseCarMovement : MonoBehaviour 
	{

		public virtual void StartCar() {}

		public virtual void StopCar() {}

		public abstract float GetMaxSpeed();

		protected virtual void ShowBrakingLights (bool show) {}

		protected virtual void ShowForwardLights (bool show){}

		protected abstract float CalcVelocity(float trottle);

		protected virtual void StartBraking () {}

		protected virtual void EndBraking () {}

		protected virtual void SteerWheels (float angle) {}

		protected abstract void RotateWheels (float input, float raw_input);

		public virtual void ShowLights (float trottle) {}

		public virtual void EngineSound (float trottle) {}

		public virtual void Run (){}

		public virtual void ShowGUI (){}

	}
}
