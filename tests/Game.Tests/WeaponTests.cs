using System.Collections.Generic;
using System.Linq;
using Example;
using RenleTra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class WeaponTests : Frames
    {
        static Weapon HeroWeapon { get { return GameManager.instance.GetHeroWeapon(); } }

        // Starts in the global map at the first start point, three steps left of the weapon pickup,
        // once the first weapon is in hand (an upgrade holds off the next one for 2 s); the
        // generator spawns no enemies of its own. The last stage is that of a run's last bank.
        static void Start(bool lastStage = false)
        {
            Host.Boot();
            Resources.Load<GameObject>("Prefabs/HeroStartPositions").GetComponent<HeroStartPositions>().debugIndex = 0;
            Host.Execute("click Begin");
            if (lastStage) GameSettings.Instance.SetCurrentStageId(GameSettings.Instance.GlobalParams.stagesData.stages.Count - 1);
            foreach (var command in new[] { "click Power01", "press Space", "wait 3" }) Host.Execute(command);
            GamerController.Session.LifeLevels.StopTimer();
        }

        // Bullets that the pool hands out while Fire1 is held for the given seconds.
        static int Fired(float seconds)
        {
            var active = new HashSet<Bullet>(Object.FindObjectsOfType<Bullet>());
            int fired = 0;
            Input.SetKey(KeyCode.Mouse0, true);
            for (float t = 0; t < seconds - 1e-4f; t += Host.Step)
            {
                EngineLoop.Step(Host.Step);
                var now = new HashSet<Bullet>(Object.FindObjectsOfType<Bullet>());
                fired += now.Count(b => !active.Contains(b));
                active = now;
            }
            Input.SetKey(KeyCode.Mouse0, false);
            return fired;
        }

        static Enemy PlaceEnemy(Vector3 position)
        {
            var enemy = TrashMan.spawn("Enemy").GetComponent<Enemy>();
            enemy.initPosition(new[] { position.x, position.y });
            GameManager.instance.enemyGenerator.availableEnemies.Add(enemy);
            return enemy;
        }

        [Fact]
        public void Fire1AtAnEnemyKillsItMissesLeaveHolesAndTheClipEmptiesAndReloads()
        {
            Start();
            var enemy = PlaceEnemy(Hero.transform.position + new Vector3(0f, -3f, 0f));
            enemy.name = "Target";
            float rubles = GameSettings.Instance.heroRubles;
            Host.Execute("aim Target");
            Host.Execute("hold Mouse0 1");
            Assert.True(enemy.IsDead || !enemy.gameObject.activeSelf);
            Assert.Equal(rubles + GameSettings.Instance.rewardForEnemy, GameSettings.Instance.heroRubles);
            Host.Execute("hold Mouse0 1");
            var ammoBar = GameManager.instance.FindHudSlider("AmmoBar");
            Assert.InRange(HeroWeapon.currentBulletCount, 0, 1);
            Assert.Equal(HeroWeapon.currentBulletCount, ammoBar.value);
            Host.Execute("wait 2");
            Assert.NotNull(GameObject.Find("BulletHole(Clone)"));
            Assert.Equal(HeroWeapon.CurrentWeapon.ammoCount, HeroWeapon.currentBulletCount);
            Assert.Equal(HeroWeapon.currentBulletCount, ammoBar.value);
        }

        [Fact]
        public void TheWeaponPickupGivesTheNextClassWithItsPopup()
        {
            Start();
            Host.Execute("hold D 0.7");
            Host.Execute("wait 0.5");
            Assert.Equal("Shotgun", HeroWeapon.CurrentWeapon.w_name);
            Assert.Equal(1, GameSettings.Instance.currentWeaponIndex);
            Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "Shotgun");
        }

        // The last stage starts with the weapon that its banks gave; the pickup takes the bank
        // drop's way and gives the sequence's last weapon, named in w_names, with its popup.
        [Fact]
        public void AtTheLastStageTheDropGivesTheLastWeaponWithItsPopup()
        {
            Start(true);
            var sequence = GameManager.instance.heroWeaponUpgradeManager.upgradeSequence;
            int stage = GameSettings.Instance.currentStageId;
            Assert.Equal(sequence[stage].w_name, HeroWeapon.CurrentWeapon.w_name);
            Host.Execute("hold D 0.7");
            Host.Execute("wait 0.5");
            Assert.Equal(sequence.Count - 1, GameSettings.Instance.currentWeaponIndex);
            Assert.Equal(stage + 1, GameSettings.Instance.currentWeaponIndex);
            Assert.Equal(GameSettings.Instance.local.w_names[stage + 1], HeroWeapon.CurrentWeapon.w_name);
            Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == HeroWeapon.CurrentWeapon.w_name);
        }

        // Each burst takes three rounds of eight: the clip goes below zero and must still reload.
        [Fact]
        public void ABurstThatOverdrawsTheClipStillReloads()
        {
            Start();
            Host.Execute("hold D 0.7");
            Host.Execute("wait 1");
            Assert.Equal(3, HeroWeapon.CurrentWeapon.burstCount);
            Fired(3f);
            Host.Execute("wait 3");
            Assert.Equal(HeroWeapon.CurrentWeapon.ammoCount, HeroWeapon.currentBulletCount);
        }

        // The older Gun, on its timer (set after Begin, which sets the newer weapons): once the clip
        // is empty, the reload fills it before the next shot.
        [Fact]
        public void TheOlderGunFiresAgainOnlyWhenItsReloadIsDone()
        {
            Host.Boot();
            Host.Execute("click Begin");
            GameSettings.Instance.useNewWeaponHUD = false;
            foreach (var command in new[] { "click Power01", "press Space", "wait 1" }) Host.Execute(command);
            GamerController.Session.LifeLevels.StopTimer();
            var hero = GameManager.instance.GetHeroController();
            int ammo = WeaponManager.getAmmoCount(WeaponManager.WeaponType.PISTOL);
            var counts = new List<int>();
            var shots = new List<int>();
            var active = new HashSet<Bullet>();
            Input.SetKey(KeyCode.Mouse0, true);
            for (float t = 0; t < 9f; t += Host.Step)
            {
                EngineLoop.Step(Host.Step);
                var now = new HashSet<Bullet>(Object.FindObjectsOfType<Bullet>());
                shots.Add(now.Count(b => !active.Contains(b)));
                active = now;
                counts.Add(hero.GetCurrentBulletCount());
            }
            Input.SetKey(KeyCode.Mouse0, false);
            int empty = counts.IndexOf(0);
            int reloaded = counts.IndexOf(ammo, empty + 1);
            Assert.True(empty > 0 && reloaded > empty);
            Assert.Equal(0, shots.Skip(empty + 1).Take(reloaded - empty).Sum());
        }

        // The older Gun (a new game's Begin sets the newer weapons, so the older ones are set
        // after it): an enemy back from the pool reloads from the rounds it had left, and its clip
        // never holds more than its size.
        [Fact]
        public void TheOlderGunOfAReusedEnemyReloadsUpToItsClipOnly()
        {
            Host.Boot();
            Host.Execute("click Begin");
            GameSettings.Instance.useNewWeaponHUD = false;
            foreach (var command in new[] { "click Power01", "press Space", "wait 1" }) Host.Execute(command);
            GamerController.Session.LifeLevels.StopTimer();
            var enemy = PlaceEnemy(Hero.transform.position + new Vector3(0f, -3f, 0f));
            int ammo = WeaponManager.getAmmoCount(WeaponManager.WeaponType.MP4);
            for (int i = 0; i < 500 && !(enemy.gun != null && enemy.gun.CurrentBulletCount > 0 && enemy.gun.CurrentBulletCount < ammo); i++) Host.Wait(Host.Step);
            Assert.InRange(enemy.gun.CurrentBulletCount, 1, ammo - 1);
            TrashMan.despawn(enemy.gameObject);
            Assert.Same(enemy.gameObject, TrashMan.spawn("Enemy"));
            int most = 0;
            for (int i = 0; i < 50; i++)
            {
                Host.Wait(Host.Step);
                most = Mathf.Max(most, enemy.gun.CurrentBulletCount);
            }
            Assert.Equal(ammo, most);
        }
    }
}
