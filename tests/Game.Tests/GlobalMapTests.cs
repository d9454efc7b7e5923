/*
 * Exercises the global map's banks and stage panel. Tests use WalkTo to move the hero onto bank
 * doors and then read the loaded scene and GameSettings fields such as bankEnter,
 * GlobalMapSpawnPosition and gameStatus. Other tests set GameSettings fields or the save first and
 * then drive the map through cheats, a level load or UI clicks.
 */
using System.Linq;
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GlobalMapTests : MapFrames
    {
        static GlobalMapBank[] Banks() { return Object.FindObjectsOfType<GlobalMapBank>(); }

        [Fact]
        public void WalkingIntoTheOpenBanksDoorLoadsItsScene()
        {
            Host.Wait(2f);
            // Every bank's horiz_body child shows the BankLong sprite.
            Assert.All(Banks(), b => Assert.Equal("BankLong", b.transform.Find("horiz_body").GetComponent<SpriteRenderer>().sprite.name));
            // Single requires exactly one active bank on the map.
            var bank = Banks().Single(b => b.IsActive);
            // The bank starts more than 10 units from the hero, so only the walk brings the hero
            // to the door.
            Assert.True(Vector2.Distance(bank.transform.position, Hero.transform.position) > 10f);
            var doors = bank.GetComponentsInChildren<EnterRoomTrigger>();
            // Each door's exit point is recorded by its bankEnter key before the scene load
            // destroys the doors.
            var exits = doors.ToDictionary(d => d.bankEnter, d => d.exitPoint.position);
            var door = doors.OrderBy(d => Vector2.Distance(d.transform.position, Hero.transform.position)).First();
            WalkTo(door.transform.position);
            Host.Wait(1f);
            Assert.Equal(bank.SceneName, Application.loadedLevelName);
            var settings = Singleton<GameSettings>.Instance;
            // The spawn position saved for the return must be the exit point of the door the hero
            // used.
            Assert.Equal(exits[settings.bankEnter], settings.GlobalMapSpawnPosition);
            Assert.Equal(GameStatus.ENTER_TO_BANK, settings.gameStatus);
        }

        [Fact]
        public void AClosedBanksDoorDoesNothing()
        {
            Host.Wait(2f);
            var bank = Banks().First(b => !b.IsActive);
            var door = bank.transform.Find("horiz_body/enter1");
            // The hero first walks to 2 units below the door, then onto it, so the door is reached
            // from below.
            WalkTo(door.position + new Vector3(0f, -2f, 0f));
            WalkTo(door.position);
            Host.Wait(1f);
            Assert.Equal("GlobalMap", Application.loadedLevelName);
        }

        [Fact]
        public void AfterThreeBanksANewTargetRepeatsNeitherOfTheLastTwo()
        {
            Host.Wait(2f);
            var settings = Singleton<GameSettings>.Instance;
            // With three banks finished, the bank picks fall under the no-repeat rule.
            settings.finishedBankCount = 3;
            var picks = new System.Collections.Generic.List<int>();
            for (int i = 0; i < 8; i++)
            {
                // The cheat activates the next bank; one Step lets it happen before the pick is
                // read.
                settings.cheat_codes.activateNexBank = true;
                Host.Wait(Step);
                picks.Add(settings.LastGeneratedBankIndex);
            }
            for (int i = 2; i < picks.Count; i++)
                Assert.DoesNotContain(picks[i], new[] { picks[i - 1], picks[i - 2] });
        }

        [Fact]
        public void BackFromABankTheHeroStartsAtTheBankExitAndPublishesIt()
        {
            var settings = Singleton<GameSettings>.Instance;
            settings.GlobalMapSpawnPosition = new Vector3(3f, 4f, 0f);
            // The spawn position and the EXIT_FROM_BANK status are set before the map loads,
            // because the start position is read on load.
            settings.SetGameStatus(GameStatus.EXIT_FROM_BANK);
            bool published = false;
            GameEvents.onSetHeroStartPosition = () => published = true;
            Application.LoadLevel("GlobalMap");
            Host.Wait(1f);
            Assert.Equal(new Vector3(3f, 4f, 0f), Hero.transform.position);
            Assert.True(published);
        }

        [Fact]
        public void TheStagePanelOpensTheSavedStagesAndOneMoreShowsATooltipAndTakesTheHeroToTheChosenOne()
        {
            var settings = Singleton<GameSettings>.Instance;
            // With two banks finished, stages 1 to 3 are open: the count plus one.
            settings.finishedBankCount = 2;
            SavesManager.Save(GamerController.Session);
            Host.Execute("press Cancel");
            var open = Enumerable.Range(1, 15).Select(i => GameObject.Find("Stage" + i).GetComponent<UnityEngine.UI.Button>().interactable).ToArray();
            Assert.Equal(new[] { true, true, true }.Concat(Enumerable.Repeat(false, 12)), open);
            Host.Execute("hover Stage2");
            var stage = settings.GlobalParams.stagesData.stages[1];
            // The tooltip shows the stage number, the anarchy level counted from one, and the
            // stage's weapon name.
            Assert.Equal(string.Format(settings.local.st_btn_tooltip, 2, stage.anarchyLevel + 1, settings.local.w_names[stage.weaponIndex]),
                GameObject.Find("MsgPanel/Text").GetComponent<UnityEngine.UI.Text>().text);
            var manager = GameManager.instance;
            Host.Execute("click Stage4");
            Host.Wait(2f);
            // Stage4 is locked, so clicking it leaves the same GameManager in place.
            Assert.Same(manager, GameManager.instance);
            Host.Execute("click Stage3");
            Host.Wait(2f);
            // Stage3 reloads the game, which brings a new GameManager and unpauses it.
            Assert.NotSame(manager, GameManager.instance);
            Assert.False(settings.IsPause);
            stage = settings.GlobalParams.stagesData.stages[2];
            // currentStageId counts from zero, so Stage3 is 2, and its stage data sets the weapon,
            // anarchy level and finished bank count.
            Assert.Equal(2, settings.currentStageId);
            Assert.Equal(stage.weaponIndex, GameManager.instance.heroWeaponUpgradeManager.currentIndex);
            Assert.Equal(stage.anarchyLevel, GamerController.Session.LifeLevels.GetCurrentLevelData().level);
            Assert.Equal(stage.minibossCount, settings.finishedBankCount);
        }
    }
}
