/*
 * Shared gun state, loaded from WeaponManager by initWithWeaponType, which also starts a reload at
 * once; subclasses implement fire and spend currentBulletCount.
 */
using UnityEngine;
using eDriven.Core.Events;
using eDriven.Core.Util;


public abstract class Gun {

	protected float fireRate;
	protected int ammoCount;
	protected int weaponTimeRecharge;
	protected int weaponFireDispersion;
	protected int currentBulletCount;
	protected float nextFire;
	protected bool isRecharge;
	protected int timePressingFire;
	protected Timer rechargeWeaponTimer;
	protected int bulletPathLenght;


	public abstract void fire(float angle, Transform gun);

	public void initWithWeaponType(WeaponManager.WeaponType weaponType){


		fireRate = WeaponManager.getFireRate(weaponType);
		ammoCount = WeaponManager.getAmmoCount(weaponType);
		weaponTimeRecharge = WeaponManager.getRecharge(weaponType);
		weaponFireDispersion = WeaponManager.getFireDispersion(weaponType);

		// The first argument is the reload time split evenly per round, e.g. 30 over 10 rounds
		// gives 3. Each Tick adds one round, capped at ammoCount, and Complete fills the magazine
		// and ends the reload.
		rechargeWeaponTimer = new Timer (((float) weaponTimeRecharge / (float) ammoCount), ammoCount);
		rechargeWeaponTimer.Complete += (a)=>
			{
				isRecharge = false;
				currentBulletCount = ammoCount;
			};
			rechargeWeaponTimer.Tick += (a)=>
			{
				currentBulletCount = Mathf.Min(currentBulletCount + 1, ammoCount);
			};

			recharge ();
			bulletPathLenght = WeaponManager.getPathLenght(weaponType);
	}

    public void recharge(){

		isRecharge = true;
		rechargeWeaponTimer.Start ();
    }   

	public void updateFire(){
		timePressingFire = 0;
	}

	public int CurrentBulletCount{
		get{ 
			return currentBulletCount;
		}
		set{
			currentBulletCount = value;
		}
	}
}
