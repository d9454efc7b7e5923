/*
 * Reads the hero's current weapon at start. For showTime seconds it then draws a red wire sphere
 * of the splash radius at this spot, if that weapon's bullets deal splash damage.
 */
using UnityEngine;

namespace RenleTra
{
	public class DebugDetonateSpot : MonoBehaviour {
		WeaponClass wc;
		bool _show;
		public float showTime = 2f;
		System.Collections.IEnumerator Start () {
			GameObject hero = GameManager.instance.hero;
			Weapon w = hero.GetComponent<Weapon> ();
			wc = w.CurrentWeapon;
			_show = true;
			yield return new WaitForSeconds(showTime);
			_show = false;
		}
		public void OnDrawGizmos()
		{
			if (_show && wc != null) {
				Bullet bullet = wc.bulletPrefab.GetComponent<Bullet> ();
				if (bullet.dealSplashDamage) {
					Gizmos.color = Color.red;
					Gizmos.DrawWireSphere (transform.position, bullet.splashRadius);
				}
			}
		}
	}
}
