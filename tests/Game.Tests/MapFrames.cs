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
    }
}
