using Example;
using UnityEngine;

namespace Game.Tests
{
    // Tests that start in the global map, reached from the start menu as a player does.
    public abstract class MapFrames : Frames
    {
        protected MapFrames()
        {
            Host.Boot();
            Host.Execute("click Begin");
            Host.Execute("click Power01");
            Host.Execute("press Space");
            Host.Wait(1f);
        }

        // Walks the hero with the arrow keys until it stands on target or the scene changes.
        protected static void WalkTo(Vector3 target)
        {
            var hero = RenleTra.GameManager.instance.hero;
            string scene = Application.loadedLevelName;
            for (int i = 0; i < 2000 && Application.loadedLevelName == scene && Vector3.Distance(hero.transform.position, target) > 0.2f; i++)
            {
                Vector3 d = target - hero.transform.position;
                Input.SetKey(KeyCode.RightArrow, d.x > 0.1f);
                Input.SetKey(KeyCode.LeftArrow, d.x < -0.1f);
                Input.SetKey(KeyCode.UpArrow, d.y > 0.1f);
                Input.SetKey(KeyCode.DownArrow, d.y < -0.1f);
                EngineLoop.Step(Step);
            }
            foreach (var key in new[] { KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.DownArrow }) Input.SetKey(key, false);
        }
    }
}
