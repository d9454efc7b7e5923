using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : MapFrames
    {
        [Fact]
        public void TheStatesRunOneAtATimeAndHandOverInOrder()
        {
            Singleton<GameSettings>.Instance.SetCurrentStageId(1);
            var fsm = new GameObject("TutorFSM");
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
            second.SendMessage("OnLevelWasLoaded", 2, SendMessageOptions.RequireReceiver);
            Run(Step);
            Assert.False(second.activeSelf);
        }
    }
}
