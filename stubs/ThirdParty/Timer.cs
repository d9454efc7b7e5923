// Stand-in for the eDriven framework's Timer (not available here): only the members the game
// calls. Timers run on game time: a hidden driver object advances the running ones each frame.
using System.Collections.Generic;
using UnityEngine;

namespace eDriven.Core.Events
{
    public class Event
    {
        public string Type;
        public object Target;

        public Event(string type, object target)
        {
            Type = type;
            Target = target;
        }
    }

    public delegate void EventHandler(Event e);
}

namespace eDriven.Core.Util
{
    using eDriven.Core.Events;

    public class Timer
    {
        static readonly List<Timer> running = new List<Timer>();
        static TimerDriver driver;

        readonly float delay;
        readonly int repeatCount;
        float elapsed;
        int count;
        bool isRunning;

        public event EventHandler Tick;
        public event EventHandler Complete;

        // Fires Tick every delay seconds and, after repeatCount ticks, Complete; a repeatCount of
        // zero or less runs until Stop.
        public Timer(float delay, int repeatCount)
        {
            this.delay = delay;
            this.repeatCount = repeatCount;
        }

        // Starts or resumes; a timer that has completed starts over.
        public void Start()
        {
            if (isRunning) return;
            if (repeatCount > 0 && count >= repeatCount)
            {
                count = 0;
                elapsed = 0f;
            }
            isRunning = true;
            running.Add(this);
            if (driver == null)
            {
                var go = new GameObject("eDriven Timer");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<TimerDriver>();
            }
        }

        // Pauses: Start resumes with the ticks and time already counted.
        public void Stop()
        {
            isRunning = false;
            running.Remove(this);
        }

        internal static void AdvanceAll(float dt)
        {
            foreach (var timer in running.ToArray())
                if (timer.isRunning) timer.Advance(dt);
        }

        internal static void StopAll()
        {
            foreach (var timer in running.ToArray()) timer.Stop();
        }

        void Advance(float dt)
        {
            elapsed += dt;
            // A delay of zero ticks once a frame.
            bool once = delay <= 0f;
            while (isRunning && (once || elapsed >= delay))
            {
                elapsed = once ? 0f : elapsed - delay;
                count++;
                if (Tick != null) Tick(new Event("tick", this));
                if (repeatCount > 0 && count >= repeatCount)
                {
                    Stop();
                    if (Complete != null) Complete(new Event("complete", this));
                }
                if (once) break;
            }
        }
    }

    internal sealed class TimerDriver : MonoBehaviour
    {
        void Update()
        {
            Timer.AdvanceAll(Time.deltaTime);
        }

        // The driver goes only when the whole game is reset; its timers stop with it.
        void OnDestroy()
        {
            Timer.StopAll();
        }
    }
}
