/*
 * Checks two scene actions: DestroyObject removes its target but not itself once delay passes, and
 * ActivateObject with no target switches its own GameObject off and on.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ObjectActionTests : Frames
    {
        [Fact]
        public void DestroyObjectRemovesItsTargetAfterTheDelay()
        {
            var target = new GameObject("Crate");
            var action = new GameObject("Timer").AddComponent<DestroyObject>();
            action.objectToDestroy = target;
            action.delay = 1f;
            // 0.9 and 1.1 seconds bracket the one-second delay.
            Run(0.9f);
            Assert.True(target != null);
            Run(0.2f);
            Assert.True(target == null);
            Assert.True(action != null);
        }

        [Fact]
        public void ActivateObjectWithoutTargetSwitchesItsOwnObject()
        {
            var go = new GameObject("Door");
            var action = go.AddComponent<ActivateObject>();
            Run(Step);
            action.DeActivate();
            Assert.False(go.activeSelf);
            action.Activate();
            Assert.True(go.activeSelf);
        }
    }
}
