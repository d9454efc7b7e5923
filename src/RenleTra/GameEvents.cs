/*
 * Static hub for game-wide notifications: subscribers attach to the static delegates, and any code
 * calls the matching Publish method, which invokes them only when at least one handler is
 * attached. Five are declared as events, so only this class can raise or clear them. The other
 * three are plain public delegate fields that outside code can also assign or invoke directly.
 * Being static, handlers stay registered across scenes until removed.
 */
using UnityEngine;
using System;

namespace RenleTra
{
	public class GameEvents : MonoBehaviour {

		public static event Action onDropWeapon;
		public static event Action onHeroDeath;
		public static event Action onHeroRevive;
		public static event Action onHeroShoot;
		public static event Action onHeroEquip;
		public static Action onMiniBossDeaded;
		public static Action onPickupWeapon;
		public static Action onSetHeroStartPosition;

		public static void PublishOnMinibossDeaded() {
			if (onMiniBossDeaded != null) {
				onMiniBossDeaded();

				// Bullets are notified only when something subscribed to onMiniBossDeaded, and
				// only after its handlers have run.
				Bullet[] bullets = UnityEngine.Object.FindObjectsOfType(typeof(Bullet)) as Bullet[];
				foreach (Bullet bullet in bullets) {
					bullet.OnMiniBossDeaded();
				}
			}
		}

		public static void PublishDropWeapon() {
			if (onDropWeapon != null)
			{
				onDropWeapon();
			}
		}

		public static void PublishPickupWeapon() {
			if (onPickupWeapon != null)
			{
			onPickupWeapon();
			}
		}

		public static void PublishHeroDeath() {
			if (onHeroDeath != null)
			{
				onHeroDeath();
			}
		}

		public static void PublishHeroRevive() {
			if (onHeroRevive != null)
			{
				onHeroRevive();
			}
		}

		public static void PublishHeroShoot()
		{
			if (onHeroShoot != null)
			{
				onHeroShoot();
			}
		} 

		public static void PublishHeroEquip()
		{
			if (onHeroEquip != null)
			{
				onHeroEquip();
			}
		} 

		public static void PublishHeroStartPosition()
		{
			if (onSetHeroStartPosition != null)
			{
				onSetHeroStartPosition();
			}
		} 
	}
}
