/*
 * Moves a 2D agent with iTween. It tweens to targets at the inherited Speed and turns about z
 * toward a look target, each with its own easing.
 */
using UnityEngine;

namespace RenleTra
{
	public class SimpleCarAI2D : SimpleAI2D
	{
		public iTween.EaseType moveEaseType = iTween.EaseType.easeInOutQuart;
		public iTween.EaseType rotateEaseType = iTween.EaseType.easeInOutQuart;

		public override void MoveTo(Vector3 target)
		{
			iTween.MoveTo (gameObject, iTween.Hash ("position", target, "speed", Speed, "easetype",moveEaseType));
		}
		public System.Collections.IEnumerator RotateTo(Vector3 target, float time)
		{
			iTween.LookTo(gameObject, iTween.Hash ("looktarget", target, "time", time,"easetype", rotateEaseType, "axis", "z"));
			// Waiting out the tween's duration lets a caller that yields on this coroutine resume
			// once the turn is done.
			yield return new WaitForSeconds(time);
		}

		public override void LookAt(Vector3 nextPos)
		{
			base.LookAt(nextPos);

		}
	}
}
