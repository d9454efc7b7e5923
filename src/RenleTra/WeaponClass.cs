/*
 * Component holding one weapon's tuning data, read by Weapon and the upgrade manager; it has no
 * behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RenleTra 
{
	public class WeaponClass : MonoBehaviour 
	{
		[Header("Weapon Parameters")]
		public string w_name;
		public int w_id;
		public Sprite w_uiSprite;
		public Sprite heroWithWeaponSprite;
		public GameObject bulletPrefab;
		public AudioClip shotSound;
		public float speed = 12;
		public float damage = 5;
		/// <summary>
		/// Base Weapon adds this to Time.time as the delay before the next shot, while HeroWeapon
		/// treats its reciprocal as the shot period.
		/// </summary>
		public float fireRate;
		/// <summary>
		/// Also caps the per-volley counter that Weapon passes as the first bullet's dispersion.
		/// </summary>
		public float fireDispersion = 10;
		public float pathLength;
		/// <summary>
		/// Bullets per volley; above five, Weapon switches to its general spread pattern.
		/// </summary>
		public int burstCount = 1;
		public float burstAngle = 10;
		public float timeRecharge;
		public float walkSpeed;
		public int timePressingFire = 0;
		public int ammoCount;
		/// <summary>
		/// Compared with heroDollars before an upgrade to this class.
		/// </summary>
		public int upgradeCost = 0;
		public string shootAnimName;
		public Vector3 bulletPoint;
		public Vector3 smokePoint;
		public int shotSoundId;

		[Header("Audio")]
		public AudioClip equipSound;
		public AudioClip rechargeSound;

		[Header("Limits")]
		public List<GameObject> canUses;

		[Header("Effects")]
		public GameObject fireEffectPrefab;
		public int heropopup_id = 0;
	}
}
