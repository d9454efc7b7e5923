/*
 * Enemy gun: past the fire-rate delay and not reloading, each call fires one pooled enemy bullet
 * from the gun's position, or starts a reload if the magazine is empty.
 */
using UnityEngine;
public class EnemyGun : Gun {

	private bool isEnemy = true;

	public override void fire(float angle, Transform gun)
	{
		if (Time.time > nextFire && !isRecharge) {
			//частота автоматической очереди 
			if (currentBulletCount == 0) { 
				//перезарядка
				recharge ();

			} else {
				// Dispersion grows per shot up to weaponFireDispersion.
				if (timePressingFire < weaponFireDispersion)
					timePressingFire++;

				nextFire = Time.time + fireRate;
				Bullet bullet = TrashMan.spawn("enemy_bullet").GetComponent<Bullet> ();

				bullet.transform.parent = GameObject.Find ("BulletCollection").transform;
				bullet.setIsEnemy (isEnemy);
				bullet.init (angle, gun.position, bulletPathLenght, timePressingFire);
				currentBulletCount--;
			}
		}
	}

	public void setIsEnemy(bool isEnemy){
		this.isEnemy = isEnemy;
	}
}
