/*
 * Fires one pooled bullet per fire-rate interval and reloads instead when the magazine is empty;
 * each shot also increases the held-fire count passed to the bullet.
 */
using UnityEngine;

public class HeroGun : Gun
{
	public HeroGun() : base()
	{
	}
	
	public override void fire(float angle, Transform gun) 
	{
		if(Time.time > nextFire && !isRecharge)
		{
			if(currentBulletCount == 0) 
			{
				recharge();
			}
			else 
			{
				// The count rises by one per shot until it reaches weaponFireDispersion.
				if(timePressingFire < weaponFireDispersion)
					timePressingFire++;
				nextFire = Time.time + fireRate;
				GameObject bulletObj = TrashMan.spawn("bullet");
				
				Bullet bullet = bulletObj.GetComponent<Bullet>();
				bullet.transform.parent = GameObject.Find("BulletCollection").transform;
				bullet.init(angle, gun.position, bulletPathLenght, timePressingFire);
				
					currentBulletCount--;
			}
		}
	}
	
}
