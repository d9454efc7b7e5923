/*
 * An enemy car. Its child sprite switches to a damaged look below a health percentage. It hurts
 * the hero on contact unless the hero is in a car. On death it pays a ruble reward and hands
 * itself back to its generator. The original sprite saved in Awake is restored on each enable, so
 * a reused car starts out undamaged.
 */
using UnityEngine;

namespace RenleTra
{
		public class EnemyCar : Enemy
		{
				public float percentForDamagedState = 50;
				[Header("Damaged State")]
				public Sprite damagedSprite;
				Transform img;
				Sprite origSprite;

				public EnemyCar() { }

				public override void Awake()
				{
						base.Awake();
						// The child named img carries the SpriteRenderer whose sprite is swapped.
						img = transform.FindChild("img");
						if (img == null) {
								Debug.LogError("img is not founded");
						}

						var sr = (SpriteRenderer)img.renderer;
						if (sr != null) {
								origSprite = sr.sprite;
						}
				}

				void ChangeSprite(Sprite newSprite)
				{
						var sr = (SpriteRenderer)img.renderer;
						// A null sprite keeps the current one, so an unset damagedSprite causes no
						// visual change.
						if (sr != null && newSprite != null) {
								sr.sprite = newSprite;
						}
				}

				public override void EnemyOnEnable()
				{
						ChangeSprite(origSprite);
						base.EnemyOnEnable(); // base's EnemyOnEnable
				}

				void OnCollisionEnter2D(Collision2D coll)
				{
						//если столкнулись с героем и не в машине
						if (coll.gameObject.tag.Equals ("Player")) {
								var hctrl = GameManager.instance.GetHeroController ();
								if (hctrl.IsInCar) {
										return;
								}

								var hhealth = GameManager.instance.GetHeroHealth ();
								hhealth.makeDamage (Singleton<GameSettings>.Instance.GlobalParams.enemyCarDamage);
						}
				}

				protected override void attack()
				{
						base.attack ();
				}

				public override void makeDamage(float damage, GameObject who, Vector3 sourceImpulse, float impulse = 0)
				{
						_health -= damage;
						// health is the full value and _health the current one; e.g. with 100 full
						// and 40 left, hpPercent is 40, below the default 50, so the damaged
						// sprite shows.
						float hpPercent = _health / health * 100;
						if (hpPercent < percentForDamagedState) {
								ChangeSprite(damagedSprite);
						}

						if (_health <= 0) {
								OnDead ();
								int rublesByEnemy = Singleton<GameSettings>.Instance.rewardForEnemy;
								Singleton<GameSettings>.Instance.heroRubles += rublesByEnemy;
				
								enemyGenerator.releaseEnemy (this, sourceImpulse, impulse);
						}
				}
		}
}
