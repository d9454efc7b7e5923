using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts from an empty scene and runs the engine's frame loop as the host does.
    public abstract class Frames : IDisposable
    {
        public const float Step = 0.02f;

        protected Frames()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".json"));
            EngineLoop.Reset();
            UnityEngine.Random.InitState(20261214);
            // A new game as a new process has it: a fresh session, nothing loaded yet.
            GamerController.Session = new GamerSession();
            GamerController.Statistics.Reset();
            Screen.SetResolution(800, 600, false);
            RenleTra.SavesManager.SoftReset();
            RenleTra.StageManager.Reset();
            // The car hint is shown once a process; the tutorial test asks for it again.
            ShowCarHint(false);
        }

        protected static void ShowCarHint(bool show)
        {
            typeof(RenleTra.TutorState01).GetField("first", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, show);
        }

        public void Dispose() { EngineLoop.Reset(); }

        protected static GameObject Hero { get { return RenleTra.GameManager.instance.hero; } }

        protected static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += Step) EngineLoop.Step(Step);
        }
    }
}
