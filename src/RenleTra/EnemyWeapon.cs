/*
 * Weapon used by enemies. It picks its weapon class from the session difficulty and plays the
 * owning enemy's fire animation before each shot. Because IsEnemy returns true, Equip in the base
 * class marks every bullet it fires as enemy fire. The enemy reference is read from a component on
 * the same object in Awake, and SetCharacter can replace it later.
 */
using UnityEngine;

namespace RenleTra
{
	public class EnemyWeapon : Weapon 
	{
		public WeaponClass hardcoreWeaponClass;
		private BaseEnemy _enemy;

		/// <summary>
		/// Any difficulty other than normal uses hardcoreWeaponClass, and falls back to the normal
		/// class when none is assigned.
		/// </summary>
		public override void ChangeCurrentWeaponClass ()
		{
			if(GamerController.Session.Difficulty == GameSettings.EGameDifficulty.NORMAL)
			{
				base.ChangeCurrentWeaponClass ();	
			}
			else
			{
				currentWeapon = hardcoreWeaponClass;
				if(currentWeapon == null)
				{
					base.ChangeCurrentWeaponClass ();
				}
			}
		}

		public void SetCharacter(BaseEnemy character)
		{
			Debug.Log("SetCharacter" + character);
			_enemy = character;
		}

		void Awake() 
		{
			_enemy = GetComponent<BaseEnemy>();
			Transform human = transform.Find("Human");
			if (human != null)
			{
				smokeSlot = human.Find("SmokeSlot");
			}
		}

		public override float Shoot (float angle, Transform gun, int dispersionCoef)
		{
			// Without an attached enemy the animation is skipped and the shot still goes through
			// the base class.
			if(_enemy)
				_enemy.SetAnimFire (currentWeapon.shootAnimName);
			return base.Shoot (angle, gun, dispersionCoef);
		}

		public override bool IsEnemy ()
		{
			return true;
		}
	}
}
