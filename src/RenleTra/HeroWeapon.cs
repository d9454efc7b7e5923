/*
 * Hero's weapon. It finds the gun and smoke slots under the Hero child and lengthens the interval
 * between shots by a settings bonus. It also suppresses muzzle effects while the hero is in a car,
 * publishes a hero-shoot event on each shot, and drives an ammo slider on the HUD. The slider is
 * hidden on hero death and shown on revive through GameEvents subscriptions that OnDestroy
 * removes, and it is refreshed every LateUpdate once the game manager is initialised.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleTra 
{
	public class HeroWeapon : Weapon 
	{
		private Slider ammoBar;
		public float heightBar;

		void Awake() 
		{
			// Requires a child named Hero; the gun and smoke slots are looked up beneath it.
			Transform human = transform.Find ("Hero");
			gunSlot = human.Find ("Gun");
			smokeSlot = human.Find ("SmokeSlot");
		}

		public override void Start ()
		{
			base.Start ();
			ShowBar (false);
			GameEvents.onHeroDeath += OnHeroDeath;

			GameEvents.onHeroRevive += OnHeroRevive;

		}

		public override float GetCurWeaponFireRate ()
		{
			// Works on the period rather than the rate: with fireRate 4 and a bonus of 50, the
			// 0.25 period grows by 0.125 to 0.375 and about 2.67 is returned; a bonus of 0 returns
			// fireRate unchanged.
			float shootingDuration = 1/currentWeapon.fireRate;
			float newBonusDuration = shootingDuration * (Singleton<GameSettings>.Instance.heroWeaponFireRateBonus / 100f);
			shootingDuration = shootingDuration + newBonusDuration;
			return 1 / shootingDuration;
		}

		public override void PlayEffect (GameObject goPrefab, Transform gun)
		{
			if(GameManager.instance.GetHeroController().IsInCar)
				return;
			base.PlayEffect (goPrefab, gun);
		}

		public override float Shoot (float angle, Transform gun, int dispersionCoef)
		{
			GameEvents.PublishHeroShoot();
			return base.Shoot (angle, gun, dispersionCoef);
		}

		public void OnHeroDeath() 
		{
			ShowBar(false);
		}

		public void OnHeroRevive() 
		{
			ShowBar(true);
		}

		void OnDestroy() 
		{
			GameEvents.onHeroDeath -= OnHeroDeath;

			GameEvents.onHeroRevive -= OnHeroRevive;
		}

		void InitAmmoBar() 
		{
			ammoBar = GameManager.instance.hud.transform.Find("AmmoBar").GetComponent<Slider>();
			if (Singleton<GameSettings>.Instance.GlobalParams.showHeroAmmoBar) 
			{
				ShowBar (true);
			} 
			else 
			{
				ShowBar (false);
			}
		}

		public override void ChangeCurrentWeaponClass()
		{
			base.ChangeCurrentWeaponClass();
			// The slider lookup runs 0.5 s later, so ammoBar stays null until then and ShowBar and
			// UpdateBar do nothing in that time.
			Invoke("InitAmmoBar", 0.5f);

		}

		public void ShowBar(bool show) 
		{
			if(ammoBar != null)
				CommonFuncs.ShowObject(ammoBar.gameObject, show);
		}

		public void UpdateBar(Vector3 actorPos, float height) 
		{
			// Positions and fills the bar only when the setting allows it, the slider has been
			// found and the slider is active.
			if(Singleton<GameSettings>.Instance.GlobalParams.showHeroAmmoBar && ammoBar != null && ammoBar.gameObject.activeSelf)
			{
				CommonFuncs.SetActorHPBarValues(ammoBar, actorPos, currentBulletCount, currentWeapon.ammoCount, Singleton<GameSettings>.Instance.GlobalParams.heroAmmoBar_y);
			}
		}

		void LateUpdate() 
		{
			if (!GameManager.instance.Inited)
				return;
			UpdateBar(GameManager.instance.hero.transform.position, heightBar);
		}
	}
}
