/*
 * Steps the hero through an ordered list of weapon classes. Each upgrade is a coroutine guarded by
 * a flag: after a delay it stores the new index both here and in GameSettings, then initWeapon
 * assigns that class to the hero's weapon and equips it. initWeapon also sets walk speed if
 * enabled and updates the HUD icon, and a popup follows unless it is silenced or the index is 0.
 * The guard stays set for two seconds afterwards, so requests in that window are dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra
{
	public class HeroWeaponUpgradeManager : MonoBehaviour 
	{
		public List<WeaponClass> upgradeSequence;
		[HideInInspector]
		public int currentIndex;
		public int weaponUpgradeSoundId = -1;
		private bool _isUpgrading;
		private Weapon _heroWeapon;

		IEnumerator UpgradeWeapon(int newIndex, float delay, bool popup = true) 
		{
			Debug.Log("UpgradeWeapon index:" + newIndex);
			if(_isUpgrading)
				yield break;
			_isUpgrading = true;

			yield return new WaitForSeconds(delay);
			currentIndex = newIndex;
			Singleton<GameSettings>.Instance.currentWeaponIndex = newIndex;
			yield return StartCoroutine(initWeapon(0.1f));

			if (popup && currentIndex > 0) {
				yield return StartCoroutine(GameManager.instance.NewWeaponPopup (CurrentWeaponClass ()));
			}
			Debug.Log("WEAPON UPGRADE! " + currentIndex);
			yield return new WaitForSeconds(2);
			_isUpgrading = false;
		}
		
		public void CheckUpgradeWeapon(float delay) 
		{
			// Stops at the last entry; the affordability check compares heroDollars with the next
			// class's upgradeCost but deducts nothing.
			if (currentIndex + 1 >= upgradeSequence.Count)
				return;
			WeaponClass nextWeaponClass = NextWeaponClass ();
			if(nextWeaponClass != null)
			{
				if(Singleton<GameSettings>.Instance.heroDollars >= nextWeaponClass.upgradeCost)
				{
					StartCoroutine(UpgradeWeapon(currentIndex + 1, delay, true));
				}
			}
		}
		
		public void CheckUpgradeWeapon_2(float delay) 
		{			
			// Skips both the end-of-list check and the cost check that CheckUpgradeWeapon
			// performs.
			StartCoroutine(UpgradeWeapon(currentIndex + 1, delay, true));
			
		}
		
		public void SilenceCheckUpgradeWeapon(int index, float delay)
		{
			StartCoroutine(UpgradeWeapon(index, delay, false));
		}
		
		
		public Weapon CurrentWeapon() 
		{
			_heroWeapon = GameManager.instance.GetHeroWeapon();
			return _heroWeapon;
		}
		
		public WeaponClass CurrentWeaponClass() 
		{
			// Returns null when the index is out of range, for example index 3 in a three-entry
			// list.
			if(currentIndex < upgradeSequence.Count)
				return upgradeSequence[currentIndex];
			else 
				return null;
		}
		
		public WeaponClass NextWeaponClass()
		{
			if (currentIndex + 1 < upgradeSequence.Count) {
				return upgradeSequence [currentIndex + 1];
			} else
				return null;
		}
		
		IEnumerator NewWeaponPopup(WeaponClass wc) 
		{
			SoundManager.instance.PlayingSound(weaponUpgradeSoundId);
			yield return 0;
		}
		
		public IEnumerator initWeapon(float delay)
		{
			Debug.Log("initWeapon ");
			yield return new WaitForSeconds(delay);
			_heroWeapon = GameManager.instance.GetHeroWeapon();
			HeroController hc = GameManager.instance.GetHeroController();
			// Walk speed follows the weapon only when this setting is on; otherwise the hero keeps
			// its current speed.
			if(Singleton<GameSettings>.Instance.isSpeedDependOfWeapon)
			{
				hc.WalkSpeed = CurrentWeaponClass().walkSpeed;
			}
			CurrentWeapon().weaponClass = CurrentWeaponClass();
			CurrentWeapon().Equip(hc.gameObject);

			GameManager.instance.hud.SetWeaponImage(CurrentWeaponClass().w_uiSprite);
		}

		public void SetHeroWeapon(Weapon w) {
			_heroWeapon = w;
		}

		IEnumerator Start () 
		{
			// Restores the index that UpgradeWeapon writes to GameSettings.
			currentIndex = Singleton<GameSettings>.Instance.currentWeaponIndex;
			yield return new WaitForSeconds(0.01f);
		}

		void Update () 
		{
		
		}
	}
}
