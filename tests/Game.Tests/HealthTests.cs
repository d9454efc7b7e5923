/*
 * Exercises the hero's health: damage with its one-second immunity, death, and the die panel's
 * revive, restart and exit buttons. It also covers the god-mode cheats, the hardcore loss of
 * dollars on revival and the health bar's tint. Each test reaches the hero's health through
 * GameManager.GetHeroHealth and reads HP from the session's HP attribute. Between hits a test
 * waits over a second, or the second hit is ignored.
 */
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HealthTests : MapFrames
    {
        public HealthTests()
        {
            // No enemies: the hero's damage here is the test's own.
            GamerController.Session.LifeLevels.StopTimer();
        }

        static HeroHealth Health { get { return GameManager.instance.GetHeroHealth(); } }
        static RPGAttribute Hp { get { return GamerController.Session.AttributeByType(ERPGAttributeType.HP); } }
        /// <summary>
        /// activeInHierarchy also reports false when a parent of the HUD element is inactive.
        /// </summary>
        static bool Shown(string path) { return GameManager.instance.hud.transform.Find(path).gameObject.activeInHierarchy; }

        [Fact]
        public void TheHeroDiesAtZeroAndTheDiePanelRevivesOrRestarts()
        {
            Health.makeDamage(40f);
            // From full HP, 40 damage leaves 60, so full is 100 here.
            Assert.Equal(60f, Hp.CurValue);
            Assert.True(Shown("DamageImage"));
            Health.makeDamage(40f);
            // A second hit right after the first is ignored.
            Assert.Equal(60f, Hp.CurValue);
            Host.Wait(1.1f);
            // After the 1.1-second wait, 60 damage takes the hero to zero and kills it.
            Health.makeDamage(60f);
            Host.Wait(1f);
            Assert.True(Health.IsDead);
            // The death sound plays out, then the die panel comes after the damage image's fade.
            Host.Wait(1.2f + Singleton<GameSettings>.Instance.GlobalParams.heroDieImagefadeInTime);
            Assert.True(Shown("DiePanel"));
            Assert.Equal(GameStatus.HERO_DEAD, Singleton<GameSettings>.Instance.gameStatus);
            Host.Execute("click Revive");
            Assert.False(Health.IsDead);
            Assert.False(Shown("DiePanel"));
            // Revive restores full HP and keeps the same hero object.
            Assert.Equal(Hp.BaseValue, Hp.CurValue);
            Assert.NotNull(GameObject.Find("Hero"));
            Host.Wait(1.1f);
            Health.makeDamage(1000f);
            Host.Wait(6f);
            var oldHero = GameManager.instance.hero;
            Host.Execute("click DieRestart");
            Host.Wait(1f);
            Assert.Equal("GlobalMap", Application.loadedLevelName);
            // Unity's == reports a destroyed object as null, so this shows the restart destroyed
            // the old hero.
            Assert.True(oldHero == null);
            Assert.False(Health.IsDead);
            Assert.Equal(Hp.BaseValue, Hp.CurValue);
            Host.Wait(1.1f);
            Health.makeDamage(1000f);
            Host.Wait(6f);
            Host.Execute("click DieExit");
            Host.Wait(1f);
            Assert.Equal("StartScene", Application.loadedLevelName);
        }

        [Fact]
        public void GodModesSpareWhatTheyName()
        {
            var cheats = Singleton<GameSettings>.Instance.cheat_codes;
            cheats.god_mode = true;
            // HERO, ALL and POLICE_NEVER_SEES_YOU all spare the hero, and hits in a row are all
            // absorbed.
            foreach (var mode in new[] { GameSettings.CheatCodes.GodModeType.HERO, GameSettings.CheatCodes.GodModeType.ALL, GameSettings.CheatCodes.GodModeType.POLICE_NEVER_SEES_YOU })
            {
                cheats.god_modeType = mode;
                Health.makeDamage(10f);
                Assert.Equal(Hp.BaseValue, Hp.CurValue);
            }
            cheats.god_modeType = GameSettings.CheatCodes.GodModeType.CAR;
            // CAR does not cover the hero, so 10 damage lands.
            Health.makeDamage(10f);
            Assert.Equal(Hp.BaseValue - 10f, Hp.CurValue);
            Host.Wait(1.1f);
            // With god_mode off, even the ALL type lets damage through, bringing the total to 20.
            cheats.god_mode = false;
            cheats.god_modeType = GameSettings.CheatCodes.GodModeType.ALL;
            Health.makeDamage(10f);
            Assert.Equal(Hp.BaseValue - 20f, Hp.CurValue);
        }

        [Fact]
        public void HardcoreRevivalErasesTheDollarsAndNormalKeepsThem()
        {
            var settings = Singleton<GameSettings>.Instance;
            settings.heroDollars = 500f;
            Health.makeDamage(1000f);
            Host.Wait(6f);
            Host.Execute("click Revive");
            Assert.Equal(500f, settings.heroDollars);
            Host.Wait(2f);
            GamerController.Session.SetDifficulty(GameSettings.EGameDifficulty.HARDCORE);
            Health.makeDamage(1000f);
            Host.Wait(6f);
            Host.Execute("click Revive");
            // The same revive in hardcore resets the dollars from 500 to 0.
            Assert.Equal(0f, settings.heroDollars);
        }
    
        [Fact]
        public void TheHealthBarTintsWithTheHpLeft()
        {
            var bar = new GameObject("HealthBar").AddComponent<HeroHealthBar>();
            bar.foregroundRenderer = bar.gameObject.AddComponent<SpriteRenderer>();
            Host.Wait(Step);
            // At full HP the blue channel equals minHealthColor's, to three decimals.
            Assert.Equal(bar.minHealthColor.b, bar.foregroundRenderer.color.b, 3);
            Health.makeDamage(75f);
            Host.Wait(Step);
            // The lerp parameter is the HP fraction: 75 damage leaves 25 of 100, giving 0.25.
            var tint = Color.Lerp(bar.maxHealthColor, bar.minHealthColor, 0.25f);
            Assert.Equal(tint.r, bar.foregroundRenderer.color.r, 3);
            Assert.Equal(tint.b, bar.foregroundRenderer.color.b, 3);
        }
    }
}
