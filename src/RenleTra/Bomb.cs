/*
 * Runs a timed bomb. Each time it is enabled, it steps through its sprite phases one second apart,
 * then explodes and returns itself to the enemy generator. The blast pushes every non-wall,
 * non-bullet rigidbody found within splashRadius away from the bomb, and damages the hero when a
 * Player-tagged collider with a rigidbody is caught.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra
{
	public class Bomb : BaseEnemy
	{
		public float				splashRadius = 3.0f;	// Radius of the explosive
		public float				splashPower = 500.0f;
		public float				splashDamage;
		public int					denotateSound_id;
		public List<Sprite>			phases = new List<Sprite>();
		public GameObject			splashParticlesPrefab;
		public int					debug_step = 0;

		public Bomb()
		{
		}
		
		void OnEnable()
		{
			StartCoroutine(StartTimer());
		}

		/// <summary>
		/// Total fuse time is one second per entry in phases: with three phases the bomb detonates
		/// about three seconds after being enabled, and an empty list detonates on the first frame.
		/// Null entries keep the previous sprite but still cost a second.
		/// </summary>
		IEnumerator StartTimer()
		{
			debug_step++;

			foreach (Sprite spr in phases) 
			{
				var sr = (SpriteRenderer)renderer;
				if (spr != null) 
				{
					sr.sprite = spr;
				}

				yield return new WaitForSeconds(1.0f);

				debug_step++;
			}

			Detonate();
			debug_step++;

			yield return new WaitForSeconds(0.1f);
			debug_step++;

			Debug.Log("want despawn");
			// The bomb is handed back to the generator 0.1 seconds after the blast, with a zero
			// impulse.
			GameManager.instance.enemyGenerator.releaseEnemy(this, Vector3.zero, 0.0f);


			debug_step++;

			yield return new WaitForSeconds(1.0f);
			debug_step++;
		}

		void ApplyHeroDamage(float damage)
		{
			var heroHealth = GameManager.instance.GetHeroHealth();
			heroHealth.makeDamage(damage);
		}


		// Bomb explosion realization
		void Detonate()
		{
			Vector2 localPosition = (Vector2)transform.position;
			Collider2D[] Hit = Physics2D.OverlapCircleAll(localPosition, splashRadius);
			if(splashParticlesPrefab != null)
			{
				GameObject pl = (GameObject)Object.Instantiate(splashParticlesPrefab, localPosition, Quaternion.identity);
				pl.SetActive(true);
				pl.name = splashParticlesPrefab.name;
			}
			SoundManager.instance.PlayingSound(denotateSound_id,  localPosition);
			foreach( Collider2D p in Hit )
			{
				if( p.CompareTag("Wall") )
				{
					continue; //ignore walls
				}
				if( p.CompareTag("Bullet") )
				{
					continue; //ignore bullets
				}

				Rigidbody2D eBody = null;
				//Cache the Rigidbody of enemy
				eBody = p.rigidbody2D;
				// Also, if there's no Rigidbody attached to us, check whether the parent bject have one
				if(eBody == null && p.gameObject.transform.parent != null)
				{
					eBody = p.gameObject.transform.parent.rigidbody2D;
				}

				if(eBody != null)
				{
					var pos = (Vector2)p.transform.position;
					var dir = pos - localPosition;
					// dir is not normalized, so the push grows with distance: with splashPower
					// 500, a body 2 units to the right gets a force of (1000, 0).
					eBody.AddForce(dir * splashPower);

					if(p.CompareTag("Player"))
					{
						ApplyHeroDamage(splashDamage);
					}
				}
			}
		}

		void OnDrawGizmos()
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(transform.position, splashRadius);
		}
	}
}
