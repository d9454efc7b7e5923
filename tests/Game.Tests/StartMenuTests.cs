/*
 * Runs the start menu through Host commands against a save file written as JSON to the path in
 * PLAYERPREFS_PATH. Normal (Power01) carries on from the saved level, experience and talents,
 * while Hardcore (Power02) starts at level 0. The tests check the loaded scene, the session's
 * difficulty, level and HP, and the menu labels. A save with zero experience and another VERSION
 * must load neither level nor talents. A run ended by death or by the pause panel's Exit must
 * return to StartScene with money and stage cleared.
 */
using System;
using System.IO;
using Example;
using RenleTra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartMenuTests : Frames
    {
        /// <summary>
        /// Writes a version 2.0 save with one open stage and one open talent of id 2. Level and exp
        /// are concatenated into the text as raw JSON numbers.
        /// </summary>
        static void SaveLevel(int level, int exp)
        {
            File.WriteAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH"),
                "{\"VERSION\":\"2.0\",\"HERO_LEVEL\":" + level + ",\"HERO_XP\":" + exp + ",\"OPEN_STAGES\":1,\"OPEN_TALENTS\":1,\"TALENT_ID0\":2}");
        }

        static string Label(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

        [Fact]
        public void TheNormalGameGoesOnFromTheSavedProgress()
        {
            SaveLevel(3, 620);
            Host.Boot();
            Host.Wait(0.5f);
            Host.Execute("click Begin");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.name == "AudioSource_ButtonClick" && a.isPlaying);
            // The number in the Power01 label is one more than the saved level: a saved 3 shows as
            // 4.
            Assert.Equal("Уровень: 4", Label("Power01Level"));
            Host.Execute("click Power01");
            Host.Execute("press Space");
            Host.Wait(1f);
            Assert.Equal("GlobalMap", Application.loadedLevelName);
            var session = GamerController.Session;
            Assert.Equal(GameSettings.EGameDifficulty.NORMAL, session.Difficulty);
            Assert.Equal(3, session.Level);
            Assert.Equal(620, session.Exp);
            // HP starts full, with CurValue equal to BaseValue.
            Assert.Equal(session.AttributeByType(ERPGAttributeType.HP).BaseValue, session.AttributeByType(ERPGAttributeType.HP).CurValue);
            Assert.Equal(2, TalentsManager.Instance().GetOnlyOpened()[0].id);
        }

        [Fact]
        public void TheHardcoreGameStartsAtTheFirstLevel()
        {
            SaveLevel(3, 620);
            Host.Boot();
            Host.Execute("click Begin");
            // Hardcore ignores the save: its label shows 1 and the session level is 0.
            Assert.Equal("Уровень: 1", Label("Power02Level"));
            Host.Execute("click Power02");
            Host.Execute("press Space");
            Host.Wait(1f);
            Assert.Equal(GameSettings.EGameDifficulty.HARDCORE, GamerController.Session.Difficulty);
            Assert.Equal(0, GamerController.Session.Level);
        }

        [Fact]
        public void TheNextGameAfterAnExitStartsAfreshUnderEitherPower()
        {
            SaveLevel(3, 620);
            Host.Boot();
            var settings = Singleton<GameSettings>.Instance;
            // Three runs in a row (Normal, Hardcore, Normal) check that money and stage set in one
            // run do not carry into the next. Normal still resumes at level 3 each time.
            foreach (var power in new[] { "Power01", "Power02", "Power01" })
            {
                Host.Execute("click Begin");
                Host.Execute("click " + power);
                Host.Execute("press Space");
                Host.Wait(1f);
                var hp = GamerController.Session.AttributeByType(ERPGAttributeType.HP);
                Assert.Equal(power == "Power01" ? 3 : 0, GamerController.Session.Level);
                Assert.Equal(hp.BaseValue, hp.CurValue);
                Assert.Equal(0f, settings.heroDollars);
                Assert.Equal(0, settings.currentStageId);
                // Values the next run must find back at 0.
                settings.heroDollars = 2000f;
                settings.SetCurrentStageId(2);
                if (power == "Power01")
                {
                    // Normal ends by death: 1000 damage, then six seconds before DieExit is
                    // clicked.
                    GameManager.instance.GetHeroHealth().makeDamage(1000f);
                    Host.Wait(6f);
                    Host.Execute("click DieExit");
                }
                else
                {
                    // The pause panel's Restart reloads the level, its Exit leaves for the menu.
                    hp.ApplyDamage(50f);
                    Host.Execute("press Cancel");
                    Host.Execute("click Restart");
                    Host.Wait(1f);
                    // After Restart, HP is full again and the game is not paused.
                    Assert.Equal(hp.BaseValue, hp.CurValue);
                    Assert.False(settings.IsPause);
                    Host.Execute("press Cancel");
                    Host.Execute("click Exit");
                }
                Host.Wait(1f);
                Assert.Equal("StartScene", Application.loadedLevelName);
            }
        }

        [Fact]
        public void SkipKeysDoNothingBeforeAPowerIsChosenAndExitQuits()
        {
            Host.Boot();
            // The Power panel does not exist before Begin is clicked, so Space and Escape find
            // nothing to act on and the scene stays StartScene.
            Assert.Null(GameObject.Find("Power"));
            Host.Execute("press Space");
            Host.Execute("press Escape");
            Host.Wait(1f);
            Assert.Equal("StartScene", Application.loadedLevelName);
            Assert.False(Host.Execute("click Exit"));
        }

        [Fact]
        public void ZeroXpOrAnotherVersionLoadsNoProgressOrNoTalents()
        {
            // A save with HERO_XP 0 and VERSION 1.0: both level 3 and talent 2 must be ignored.
            File.WriteAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH"),
                "{\"VERSION\":\"1.0\",\"HERO_LEVEL\":3,\"HERO_XP\":0,\"OPEN_TALENTS\":1,\"TALENT_ID0\":2}");
            Host.Boot();
            Host.Execute("click Begin");
            Host.Execute("click Power01");
            Host.Execute("press Space");
            Host.Wait(1f);
            Assert.Equal(0, GamerController.Session.Level);
            Assert.Empty(TalentsManager.Instance().GetOnlyOpened());
        }
    }
}
