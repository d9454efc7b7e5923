/*
 * Drives a boss that works through its list of attack turns once, in order, firing two guns on
 * every frame of each turn. Awake binds both guns to the boss and to optional smoke slots under a
 * Human child. Start sets health, shows the HP bar a frame later and then runs each turn as a
 * nested coroutine. Each turn equips easy or hard weapon classes by session difficulty, attacks
 * for its duration, then pauses. Damage goes through the health attribute, and reaching zero hides
 * the bar and releases the boss to the enemy generator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra
{
	/// <summary>
	/// One phase of the boss fight: the weapon pair used on NORMAL difficulty, the pair used on any
	/// other difficulty, how many seconds to keep firing and how long to stay idle afterwards.
	/// </summary>
	[System.Serializable]
	public class AttackTurn
	{
		public string		a_name;
		public WeaponClass	easy_weapon1;
		public WeaponClass	easy_weapon2;
		public WeaponClass	hard_weapon1;
		public WeaponClass	hard_weapon2;
		public float		duration;
		public float		noAttackdelay;
	}
	public class Boss : BaseEnemy
	{
		public readonly RPGAttribute health = new RPGAttribute(ERPGAttributeType.HP, false);
		public float	baseHealth = 100;
		public List<AttackTurn> attacks;
		public Transform gun1;
		public Transform gun2;
		private Weapon	_weapon1;
		private Weapon	_weapon2;

		public Boss()
		{
		}

		public override void Awake()
		{
			base.Awake();

			Transform humanNode = transform.Find("Human");
			Transform smokeSlot = null;
			// Without a Human child, both weapons receive a null smoke slot.
			if(humanNode != null)
			{
				smokeSlot = humanNode.Find("SmokeSlot1");
			}

			_weapon1 = gun1.GetComponent<Weapon>();
			_weapon1.SetSmokeSlot(smokeSlot); 
			// The cast throws if the gun's Weapon component is not an EnemyWeapon.
			var enemyWpn1 = (EnemyWeapon)_weapon1;
			enemyWpn1.SetCharacter(this);

			if(humanNode != null)
			{
				smokeSlot = humanNode.Find("SmokeSlot2");
			}

			_weapon2 = gun2.GetComponent<Weapon>();
			_weapon2.SetSmokeSlot(smokeSlot); 
			var enemyWpn2 = (EnemyWeapon)_weapon2;
			enemyWpn2.SetCharacter(this);
		}

		// Use this for initialization
		IEnumerator Start () 
		{
			health.SetBaseValue(baseHealth);

			// Find HP bar
			yield return null;
			health.ShowBar(true);

			// Turns run one after another, each waiting for the previous to finish. After the last
			// one the coroutine ends and no further attacks are started.
			foreach(AttackTurn at in attacks)
			{
				yield return StartCoroutine(ProcessAttackTurn(at));
			}

		}


		void LateUpdate()
		{
			if(!IsDead)
			{
				health.UpdateBar(transform.position, Singleton<GameSettings>.Instance.GlobalParams.boss_hpBarHeight);
			}
		}

		IEnumerator ProcessAttackTurn(AttackTurn at)
		{
			Debug.Log("ProcessAttackTurn " + at.a_name);
			// exchange current weapom
			Equip(at);


			float time = 0.0f;
			// Time accumulates per frame, so a 2-second turn calls Attack on every frame until the
			// summed deltaTime reaches 2, whatever the frame rate.
			while (time < at.duration)
			{
				time += Time.deltaTime;
				Attack();
				yield return 1;
			}

			yield return new WaitForSeconds(at.noAttackdelay);


			Debug.Log("End ProcessAttackTurn " + at.a_name);
			yield break;
		}


		public override bool IsEnemyDead() 
		{
			return health.CurValue <= 0.0f;
		}

		// Impact the positive damage
		public override void makeDamage(float damage, GameObject who, Vector3 sourceImpulse, float impulse = 0)
		{
			health.ApplyDamage(damage); 
			// Death is checked right after each hit, so the bar is hidden and the boss released on
			// the hit that brings health to zero or below.
			if(IsEnemyDead())
			{
				OnDead();
				health.ShowBar(false);
				GameManager.instance.enemyGenerator.releaseEnemy(this, sourceImpulse, impulse);
			}
		}

		void Fire(float angle)
		{
			if(GamerController.Session.Difficulty == GameSettings.EGameDifficulty.NORMAL)
			{
				_weapon1.Fire(angle, gun1);
				_weapon2.Fire(angle, gun2);
			}
			else
			{
				_weapon1.Fire(angle, gun1);
				_weapon2.Fire(angle, gun2);
			}
		}

		void Equip(AttackTurn at)
		{
			if(GamerController.Session.Difficulty == GameSettings.EGameDifficulty.NORMAL)
			{
				_weapon1.weaponClass = at.easy_weapon1;
				_weapon2.weaponClass = at.easy_weapon2;
				_weapon1.Equip(gameObject);
				_weapon2.Equip(gameObject);
			}
			else
			{
				_weapon1.weaponClass = at.hard_weapon1;
				_weapon2.weaponClass = at.hard_weapon2;
				_weapon1.Equip(gameObject);
				_weapon2.Equip(gameObject);
			}

			// Both weapons are bound to this boss again after Equip has replaced their weapon
			// classes.
			var enemyWpn1 = (EnemyWeapon)_weapon1;
			enemyWpn1.SetCharacter(this);
			var enemyWpn2 = (EnemyWeapon)_weapon2;
			enemyWpn2.SetCharacter(this);
		}

		void Attack()
		{
			if(!_canAttack)
			{;
				return;
			}

			// The aim point comes from MagicPos with the first weapon's projectile speed, and both
			// guns fire along the same angle.
			Vector2 magicPos = this.MagicPos(_weapon1.weaponClass.speed);
			Vector3 dir = magicPos - (Vector2)_transform.position;
			// 0° points along +x, so dir (0,1) gives 90.
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			Fire(angle);
		}

		public void OnDrawGizmos()
		{
			if (showDebugSmartLine && target != null && _canAttack) 
			{
				Gizmos.color = Color.magenta;
				Gizmos.DrawLine( _transform.position, MagicPos(_weapon1.weaponClass.speed));
			}
		}
	}
}
