/*
 * Checks the tutorial state machine, whose states are GameObjects named TutorState and similar.
 * Current is true only while a state's GameObject is active, since GameObject.Find skips inactive
 * ones. The first test plays a whole first game through Host commands and WalkTo: from the car on
 * the GlobalMap into a bank, past the mini-boss and back out. The second builds a two-state
 * TutorialFSM by hand and drives it with Run and OnLevelWasLoaded messages.
 */
using System.Linq;
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : MapFrames
    {
        static bool Current(string state) { return GameObject.Find(state) != null; }

        [Fact]
        public void AFirstGameLeadsFromACarIntoABankPastTheMiniBossAndOut()
        {
            ShowCarHint(true);
            Application.LoadLevel("GlobalMap");
            Host.Wait(1f);
            Assert.True(Current("TutorState01"));
            // Takes the EmptyCar nearest the hero; the hero stops one unit above it before
            // pressing Space.
            var car = Object.FindObjectsOfType<EmptyCar>().OrderBy(c => Vector2.Distance(c.transform.position, Hero.transform.position)).First();
            WalkTo(car.transform.position + new Vector3(0f, 1f, 0f));
            Host.Execute("press Space");
            Host.Wait(0.1f);
            Assert.True(Current("TutorState02"));
            Assert.NotNull(GameObject.Find("Arrow"));
            // The second Space comes only after enterCarCooldown has passed.
            Host.Wait(Singleton<GameSettings>.Instance.enterCarCooldown);
            Host.Execute("press Space");
            Host.Wait(2f);
            // Exactly one bank is expected to be active after the drive.
            var bank = Object.FindObjectsOfType<GlobalMapBank>().Single(b => b.IsActive);
            var door = bank.GetComponentsInChildren<EnterRoomTrigger>().OrderBy(d => Vector2.Distance(d.transform.position, Hero.transform.position)).First();
            // Exit points are read on the map before the bank scene replaces it, for comparison
            // with the hero's position on return.
            var exitPoints = bank.GetComponentsInChildren<EnterRoomTrigger>().Select(d => d.exitPoint.position).ToList();
            WalkTo(door.transform.position);
            Host.Wait(1f);
            Assert.Equal(bank.SceneName, Application.loadedLevelName);
            Assert.True(Current("TutorState03"));
            var boss = Object.FindObjectOfType<BankMiniBoss>();
            // Exit1 stays a solid collider while the mini-boss lives.
            Assert.False(GameObject.Find("Exit1").collider2D.isTrigger);
            // Dealing the boss its whole current health kills it in one hit.
            boss.makeDamage(boss.health.CurValue, Hero, Hero.transform.position);
            Host.Wait(0.2f);
            Assert.True(Current("TutorLevelEnd"));
            // The first finished bank counts once and opens one stage.
            Assert.Equal(1, Singleton<GameSettings>.Instance.finishedBankCount);
            Assert.Equal(1, SavesManager.GetOpenStages());
            Host.Wait(12f);
            // After 12 s the Kills label shows le_txt02 formatted with one kill.
            Assert.Equal(string.Format(Singleton<GameSettings>.Instance.local.le_txt02, 1), GameObject.Find("Kills").GetComponent<UnityEngine.UI.Text>().text);
            Host.Execute("click Continue");
            Host.Wait(1f);
            Assert.True(Current("TutorStateTalents"));
            Host.Wait(2f);
            Host.Execute("click Confirm");
            Host.Wait(1f);
            Assert.True(Current("TutorState03a"));
            WalkTo(GameObject.FindGameObjectWithTag("UniqueDrop").transform.position);
            Host.Wait(0.1f);
            WalkTo(GameObject.Find("Exit1").transform.position);
            Host.Wait(1f);
            Assert.Equal("GlobalMap", Application.loadedLevelName);
            Assert.True(Singleton<GameSettings>.Instance.tutorialFinished);
            // Leaving the bank does not count it a second time.
            Assert.Equal(1, Singleton<GameSettings>.Instance.finishedBankCount);
            // Exit1 is the bottom way out, which leads to the bank's second exit point.
            Assert.Equal(Singleton<GameSettings>.Instance.curBankInfo.exit2, Hero.transform.position);
            Assert.Contains(Hero.transform.position, exitPoints);
        }

        [Fact]
        public void TheStatesRunOneAtATimeAndHandOverInOrder()
        {
            Singleton<GameSettings>.Instance.SetCurrentStageId(1);
            var fsm = new GameObject("TutorFSM");
            // The FSM stays inactive until both states are its children, so TutorialFSM starts
            // with its states in place.
            fsm.SetActive(false);
            var first = new GameObject("TutorState01");
            var bankArrow = new GameObject("BankArrow");
            bankArrow.SetActive(false);
            first.AddComponent<TutorState01>().bank_arrow = bankArrow;
            var second = new GameObject("TutorState02");
            second.AddComponent<TutorState02>();
            first.transform.parent = fsm.transform;
            second.transform.parent = fsm.transform;
            fsm.AddComponent<TutorialFSM>();
            fsm.SetActive(true);

            // A later stage skips the car hint: the first state shows the bank arrow and finishes.
            Run(3 * Step);
            Assert.True(bankArrow.activeSelf);
            Assert.False(first.activeSelf);
            Assert.True(second.activeSelf);

            // The second waits for a bank scene.
            second.SendMessage("OnLevelWasLoaded", 1, SendMessageOptions.RequireReceiver);
            Run(Step);
            Assert.True(second.activeSelf);
            // Level index 2 is expected to end the second state, where index 1 did not.
            second.SendMessage("OnLevelWasLoaded", 2, SendMessageOptions.RequireReceiver);
            Run(Step);
            Assert.False(second.activeSelf);
        }
    }
}
