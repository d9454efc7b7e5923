/*
 * Follows a Normal game from the menu through the intro to the GlobalMap. StartMenu boots, picks
 * Power01 and hooks OnLeaveScene to record the code the intro leaves with. That code is 0 when the
 * intro runs out (still StartScene at 12 s, GlobalMap by 15 s) and 1 when Space skips it. The last
 * test checks the map's GameManager, HUD, life levels and the hero's spawn point.
 */
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : Frames
    {
        /// <summary>
        /// -1 means the intro has not left yet.
        /// </summary>
        int leftWith = -1;

        void StartMenu()
        {
            Host.Boot();
            Host.Execute("click Begin");
            Host.Execute("click Power01");
            // The hook is set before any time passes, so the intro's exit is recorded whichever
            // way it happens.
            Singleton<GameSettings>.Instance.OnLeaveScene = code => leftWith = code;
        }

        [Fact]
        public void TheIntroLeadsFromTheMenuToTheGlobalMap()
        {
            StartMenu();
            Host.Wait(12f);
            Assert.Equal("StartScene", Application.loadedLevelName);
            Host.Wait(3f);
            Assert.Equal("GlobalMap", Application.loadedLevelName);
            Assert.Equal(0, leftWith);
        }

        [Fact]
        public void TheSkipKeyLeavesTheIntroAtOnce()
        {
            StartMenu();
            Host.Execute("press Space");
            Host.Wait(Step);
            Assert.Equal("GlobalMap", Application.loadedLevelName);
            Assert.Equal(1, leftWith);
        }

        [Fact]
        public void TheGlobalMapStartsWithItsManagersInPlace()
        {
            StartMenu();
            Host.Execute("press Space");
            Host.Wait(1f);
            var manager = GameManager.instance;
            Assert.True(manager.Inited);
            Assert.Equal("PlayerCombined", manager.hero.name);
            Assert.True(manager.hud != null && manager.heroWeaponUpgradeManager != null);
            Assert.True(manager.easylifeLevels != null && manager.hardlifeLevels != null);
            // The Normal session is expected to use the easy life levels.
            Assert.Same(manager.easylifeLevels, GamerController.Session.LifeLevels);
            Assert.True(GamerController.Session.IsSessionStarted);
            var spawn = manager.hero.transform.position;
            // The hero must stand exactly on one of the HeroStartPositions points.
            Assert.Contains(GameObject.Find("HeroStartPositions").GetComponent<HeroStartPositions>().points, p => p.position == spawn);
        }
    }
}
