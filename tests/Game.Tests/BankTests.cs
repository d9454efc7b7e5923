/*
 * Plays the Bank01 scene after a top-door entry: the hero's start point, exchanging at the cash
 * machine, the mini boss fight and a bomb. Each test first calls EnterBankFromTheTop. That helper
 * writes the bank entry fields of the GameSettings singleton, then loads the level, waits a second
 * and stops the session's life level timer. The tests then read and compare the same GameSettings
 * values.
 */
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BankTests : MapFrames
    {
        // Enters the first bank by its top door, as GlobalMapBank and EnterRoomTrigger leave it.
        static void EnterBankFromTheTop()
        {
            var settings = Singleton<GameSettings>.Instance;
            settings.bankEnter = BankEnterType.TOP_ENTER;
            // The two vectors go into BankInfo as given, and the first test expects the hero to
            // stand at (0, 6, 0) after the load.
            settings.curBankInfo = new GameSettings.BankInfo(new Vector3(12f, 10.5f, 0f), new Vector3(12f, 5.5f, 0f));
            settings.SetGameStatus(GameStatus.ENTER_TO_BANK);
            Application.LoadLevel("Bank01");
            Host.Wait(1f);
            GamerController.Session.LifeLevels.StopTimer();
        }

        [Fact]
        public void TheHeroStartsByItsDoorAndExchangesAtTheCashMachine()
        {
            EnterBankFromTheTop();
            Assert.Equal("Bank01", Application.loadedLevelName);
            Assert.Equal(new Vector3(0f, 6f, 0f), Hero.transform.position);
            var settings = Singleton<GameSettings>.Instance;
            float roubles = settings.heroRubles, dollars = settings.heroDollars;
            // Integer division counts whole exchange steps. For example, 100 dollars in the
            // machine at 10 per step gives 10 steps, so the test waits 0.3 × 10 + 0.5 = 3.5
            // seconds. It then expects 100 more dollars, 100 × exhangeRate fewer roubles and an
            // empty machine.
            int units = settings.dollarsInBankomat / settings.dollarsForSecond;
            WalkTo(GameObject.Find("Bankomat").transform.position);
            Host.Wait(0.3f * units + 0.5f);
            Assert.Equal(dollars + units * settings.dollarsForSecond, settings.heroDollars);
            Assert.Equal(roubles - units * settings.dollarsForSecond * settings.exhangeRate, settings.heroRubles);
            Assert.Equal(0, settings.dollarsInBankomat);
        }

        [Fact]
        public void TooFewRoublesForTheWholeSumExchangeNothing()
        {
            EnterBankFromTheTop();
            var settings = Singleton<GameSettings>.Instance;
            // Gives exactly enough roubles for two steps, which by the test's name is less than
            // the whole sum. It expects the dollars unchanged and the roubles not below zero.
            settings.heroRubles = settings.exhangeRate * settings.dollarsForSecond * 2;
            float dollars = settings.heroDollars;
            WalkTo(GameObject.Find("Bankomat").transform.position);
            Host.Wait(3f);
            Assert.Equal(dollars, settings.heroDollars);
            Assert.True(settings.heroRubles >= 0f);
        }
    
        [Fact]
        public void TheMiniBossFightsWithItsBarAndItsDeathCountsOnceAndDropsTheWeapon()
        {
            EnterBankFromTheTop();
            var boss = Object.FindObjectOfType<BankMiniBoss>();
            var bar = GameManager.instance.FindHudSlider("MiniBossHealthBar");
            // After three seconds the fight has begun. The bar is shown with the boss's base HP as
            // its maximum, and the hero has taken damage.
            Host.Wait(3f);
            Assert.True(bar.gameObject.activeSelf);
            Assert.Equal(boss.health.BaseValue, bar.maxValue);
            var hp = GamerController.Session.AttributeByType(ERPGAttributeType.HP);
            Assert.True(hp.CurValue < hp.BaseValue);
            int exp = GamerController.Session.Exp;
            bool announced = false;
            // Assigning, not adding, replaces any handler already set, so only this lambda runs
            // when the event fires.
            GameEvents.onMiniBossDeaded = () => announced = true;
            // Deals exactly the boss's remaining HP. One step later the test expects the event,
            // one total kill, expReward added to Exp, an object tagged UniqueDrop and the bar
            // hidden.
            boss.makeDamage(boss.health.CurValue, Hero, Hero.transform.position);
            Host.Wait(Step);
            Assert.True(announced);
            Assert.Equal(1, GamerController.Statistics.GetTotalKills());
            Assert.Equal(exp + boss.expReward, GamerController.Session.Exp);
            Assert.NotNull(GameObject.FindGameObjectWithTag("UniqueDrop"));
            Assert.False(bar.gameObject.activeSelf);
        }
    
        [Fact]
        public void ABombBlowsAfterItsPhasesAndHurtsTheHeroNearIt()
        {
            EnterBankFromTheTop();
            var hp = GamerController.Session.AttributeByType(ERPGAttributeType.HP);
            // The boss is disabled so that only the bomb can hurt the hero. The hero is healed to
            // full after 1.1 seconds, so any later loss is the bomb's.
            Object.FindObjectOfType<BankMiniBoss>().gameObject.SetActive(false);
            Host.Wait(1.1f);
            hp.HealFull();
            var go = new GameObject("Bomb");
            // The object stays inactive while Bomb's fields are set. Unity runs Awake and OnEnable
            // only on activation, so they see the phases, damage and prefab.
            go.SetActive(false);
            go.transform.position = Hero.transform.position + new Vector3(1f, 0f, 0f);
            go.AddComponent<SpriteRenderer>();
            var bomb = go.AddComponent<Bomb>();
            bomb.phases = new System.Collections.Generic.List<Sprite> { Resources.Load<Sprite>("Sprites/Bomb1"), Resources.Load<Sprite>("Sprites/Bomb2") };
            bomb.splashDamage = 15f;
            bomb.deadBodyPrefab = Resources.Load<GameObject>("Prefabs/Enemies/EnemyDeadBody");
            go.SetActive(true);
            // After 1.5 seconds the second phase sprite shows and HP is still full. One second
            // later the hero, one unit away, has lost exactly the 15 of splashDamage.
            Host.Wait(1.5f);
            Assert.Equal("Bomb2", go.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(hp.BaseValue, hp.CurValue);
            Host.Wait(1f);
            Assert.Equal(hp.BaseValue - 15f, hp.CurValue);
        }
    }
}
