/*
 * Base weapon behaviour shared by hero and enemy weapons. A WeaponClass component supplies the
 * stats, and ChangeCurrentWeaponClass chooses the active one on enable and on Equip. Equip also
 * refills the magazine and positions the gun and smoke slots. Fire checks the fire timer and the
 * reload state, then Burst spreads one or more Shoot calls around the aim angle, each spawning a
 * pooled bullet and spending one round. An empty magazine starts the Recharge coroutine, which
 * refills the magazine one round at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra 
{
	public abstract class Weapon : MonoBehaviour 
	{
		public WeaponClass weaponClass;
		public WeaponClass CurrentWeapon
		{
			get { return currentWeapon;}
		}
		protected Transform gunSlot;
		protected Transform smokeSlot;
		/// <summary>
		/// Cached from IsEnemy in Equip and stamped on every bullet; it stays false until Equip
		/// runs.
		/// </summary>
		private bool _isEnemyUser;
		private float _rechargeWeaponTimer;
		[HideInInspector]
		public int currentBulletCount;

		/// <summary>
		/// Fire does nothing until Time.time passes this; Shoot sets it by adding
		/// GetCurWeaponFireRate to the current time.
		/// </summary>
		private float nextFire;
		private bool isRecharge;
		/// <summary>
		/// Grows by one per fired volley up to fireDispersion and is passed as the dispersion of
		/// each volley's first bullet; UpdateFire resets it to zero when a reload starts.
		/// </summary>
		private int _timePressingFire;
		protected WeaponClass currentWeapon;

		private void WeaponInit()
		{
			isRecharge = false;
			ChangeCurrentWeaponClass();
			if(currentWeapon != null)
			{
				_timePressingFire = currentWeapon.timePressingFire;
			}
		}

		public void OnEnable()
		{
			WeaponInit();
		}

		public virtual void ChangeCurrentWeaponClass()
		{
			currentWeapon =  weaponClass;
		}

		public virtual bool IsEnemy() 
		{
			return false;
		}

		public void PlaySound(AudioClip clip)
		{
			if(audio != null && clip != null)
				audio.PlayClip(clip);
		}
		
		public virtual void Equip(GameObject go) 
		{
			isRecharge = false;
			ChangeCurrentWeaponClass();
			if(currentWeapon == null)
			{
				Debug.LogError("CurrentWeapon is null " + go.name);
			}
			_timePressingFire = currentWeapon.timePressingFire;
			_isEnemyUser = IsEnemy ();
			// Equip always starts with a full magazine, cancelling any partial reload count.
			currentBulletCount = currentWeapon.ammoCount;
			if (gunSlot != null) 
			{
				gunSlot.localPosition = currentWeapon.bulletPoint;
			}
			if (smokeSlot != null) 
			{
				smokeSlot.localPosition = currentWeapon.smokePoint;
			}
			// Only a hero user whose class has a hero sprite publishes the equip event and swaps
			// the hero's sprite.
			if (!_isEnemyUser && currentWeapon.heroWithWeaponSprite != null) 
			{
				GameEvents.PublishHeroEquip();
				HeroController hc = GameManager.instance.GetHeroController ();	
				SpriteRenderer sprite = (SpriteRenderer)hc.HeroSprite.renderer;
				sprite.sprite = currentWeapon.heroWithWeaponSprite;
				Debug.Log("Hero Equip Sprite " + currentWeapon.heroWithWeaponSprite);
			}

		}
		public virtual void PlayEffect(GameObject goPrefab, Transform gun)
		{
			if (goPrefab != null && gun != null) 
			{
				GameObject flash_instance = (GameObject)Instantiate(goPrefab, gun.position, gun.rotation);
				flash_instance.transform.parent = gun;
			}
		}

		public virtual float GetCurWeaponFireRate()
		{
			return currentWeapon.fireRate;
		}

		public virtual float Shoot (float angle, Transform gun, int dispersionCoef)
		{
			SoundManager.instance.PlaySelfSound (currentWeapon.shotSoundId, 0, 0, gameObject);
			PlayEffect(currentWeapon.fireEffectPrefab, smokeSlot);

			nextFire = Time.time + GetCurWeaponFireRate();

			Bullet bullet = TrashMan.spawn(currentWeapon.bulletPrefab.name).GetComponent<Bullet>();
			bullet.transform.parent = GameManager.instance.bulletCollection.transform;
			bullet.setIsEnemy (_isEnemyUser);
			bullet.speed = currentWeapon.speed;
			bullet.damage = currentWeapon.damage;

			int disp = dispersionCoef;
			// A nonzero dispersion on an object that has an Enemy component is replaced by the
			// class's fireDispersion, rounded; a zero, as passed for the side bullets of a burst,
			// stays zero.
			if(dispersionCoef > 0 && GetComponent<Enemy>() != null)
			{
				disp = Mathf.RoundToInt(currentWeapon.fireDispersion);
			}

			bullet.init (angle, gun.position, Mathf.RoundToInt(currentWeapon.pathLength), disp);

			currentBulletCount--;
			// Returns the bullet's GetRealAngle, so Burst places the other pellets around the
			// first bullet's angle rather than the requested one.
			return bullet.GetRealAngle();
		}

		private void SuperBurst(float angle, Transform gun)
		{
			float _curBurstAngle = currentWeapon.burstAngle;
			float remain = 0;
			// Integer division runs before the float conversion: both 7 and 6 give 3.
			float shootInE = currentWeapon.burstCount / 2;
			if (currentWeapon.burstCount % 2 != 0) {
				
				remain = Shoot (angle, gun, Mathf.RoundToInt (_timePressingFire));

				// Odd counts fire a centre shot and then pairs at plus and minus one, two and
				// three steps, so 7 pellets in total for a count of 7.
				for (int i = 0; i < shootInE; i++) {
					int j = i + 1;
					Shoot (remain - _curBurstAngle * j, gun, 0);
					Shoot (remain + _curBurstAngle * j, gun, 0);
				}
			} else {
				// Even counts with a count of 6, a step of 10 and aim 0 (the first bullet keeping
				// its angle) give -5, 5, then -15, 15 and -25, 25.
				float centr = _curBurstAngle  / 2;
				remain = Shoot (angle - centr, gun, Mathf.RoundToInt (_timePressingFire));
				Shoot (remain + _curBurstAngle, gun, 0);
				for (int i = 0; i < shootInE - 1; i++) {
					int j = i + 1;
					Shoot (remain - _curBurstAngle * j, gun, 0);
					Shoot (remain + _curBurstAngle * (j + 1), gun, 0);
				}
			}
		}

		private void Burst(float angle, Transform gun) 
		{
			// More than five pellets use the general pattern; counts 1 to 5 are laid out by hand
			// below, and zero or negative counts fall to the default and fire one bullet.
			if(currentWeapon.burstCount > 5)
			{
				SuperBurst(angle, gun);
				return;
			}

			float _curBurstAngle = currentWeapon.burstAngle;
			float centr = _curBurstAngle  / 2;
			float remain = 0;
			switch(currentWeapon.burstCount) 
			{
			case 1:
				remain = Shoot(angle, gun, Mathf.RoundToInt(_timePressingFire));
				break;
			case 2:
				remain = Shoot(angle - centr, gun, Mathf.RoundToInt(_timePressingFire));
				Shoot(remain + _curBurstAngle, gun, 0);
				break;
			case 3:
				remain = Shoot(angle, gun, Mathf.RoundToInt(_timePressingFire));
				Shoot(remain - _curBurstAngle, gun, 0);
				Shoot(remain + _curBurstAngle, gun, 0);
				break;
			case 4:
				// Four pellets with a step of 10 and aim 0 land at -5, 5, -15 and 15.
				remain = Shoot(angle - centr, gun, Mathf.RoundToInt(_timePressingFire));
				Shoot(remain + _curBurstAngle, gun, 0);
				Shoot(remain - _curBurstAngle, gun, 0);
				Shoot(remain + _curBurstAngle + _curBurstAngle, gun, 0);
				break;
			case 5:
				remain = Shoot(angle, gun, Mathf.RoundToInt(_timePressingFire));
				Shoot(remain - _curBurstAngle, gun, 0);
				Shoot(remain + _curBurstAngle, gun, 0);
				Shoot(remain - _curBurstAngle - _curBurstAngle, gun, 0);
				Shoot(remain + _curBurstAngle + _curBurstAngle, gun, 0);
				break;
			default:
				remain = Shoot(angle, gun, Mathf.RoundToInt(_timePressingFire));
				break;
			}
			
		}

		public void Fire (float angle, Transform gun)
		{
			// Time.time must be past nextFire and no reload may be running.
			if (Time.time > nextFire && !isRecharge) 
			{
				if (currentBulletCount <= 0) 
				{
					StartCoroutine(Recharge());
				} 
				else 
				{
					if(_timePressingFire < currentWeapon.fireDispersion)
					{
						_timePressingFire++;
					}

					Burst(angle, gun);
					// The reload starts right after the volley that empties the magazine, not on
					// the next trigger pull.
					if (currentBulletCount <= 0) 
					{
						StartCoroutine (Recharge ());
					}
				}
			}
		}

		IEnumerator Recharge() 
		{
			if(isRecharge)
				yield break;

			isRecharge = true;
			UpdateFire();
			PlaySound(currentWeapon.rechargeSound);
			// Each round takes an equal share of the reload time: timeRecharge 2 with ammoCount 10
			// adds one round every 0.2 s.
			_rechargeWeaponTimer = currentWeapon.timeRecharge / currentWeapon.ammoCount;
			// At 0.1 s or less the loop is skipped and the assignment below fills the magazine at
			// once.
			if(currentWeapon.timeRecharge > 0.1f)
			{
				for(int i =0; i < currentWeapon.ammoCount; i++)
				{
					yield return new WaitForSeconds(_rechargeWeaponTimer);
					currentBulletCount += 1;
				}
			}
			// Sets a full magazine even if a burst had driven the count below zero before the
			// loop.
			currentBulletCount = currentWeapon.ammoCount;
			isRecharge = false;
			// The coroutine stays alive until the reload sound ends, but isRecharge is already
			// cleared, so firing can resume first.
			if(currentWeapon.rechargeSound != null && currentWeapon.rechargeSound.length > currentWeapon.timeRecharge)
			{
				yield return new WaitForSeconds(currentWeapon.rechargeSound.length - currentWeapon.timeRecharge);
			}
		}

		public void UpdateFire()
		{
			_timePressingFire = 0;
		}

		public virtual void Start() 
		{
			
		}

		public void SetSmokeSlot(Transform slot) 
		{
			smokeSlot = slot;
		}
		
	}
}
