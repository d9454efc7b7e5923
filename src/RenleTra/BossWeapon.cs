/*
 * An enemy weapon that also carries a public reference to a boss enemy.
 */
using UnityEngine;

namespace RenleTra 
{
	public class BossWeapon : EnemyWeapon 
	{
		public BaseEnemy boss;
	}
}
