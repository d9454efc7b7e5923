// Stand-in for Unity 4.6's Component, Behaviour and MonoBehaviour (engine not available here):
// component lookups, the Unity 4 shortcut properties, enabled, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public Rigidbody2D rigidbody2D { get { return owner.rigidbody2D; } }
        public AudioSource audio { get { return owner.audio; } }
        public Renderer renderer { get { return owner.renderer; } }
        public Collider2D collider2D { get { return owner.collider2D; } }
        public Camera camera { get { return owner.camera; } }

        /// <summary>
        /// Compares the strings only, so a tag that is not defined just gives false here, where
        /// Unity reports an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return owner.tag == tag; }
        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }

        // Engine-side hooks of the built-in components (an AudioSource's playOnAwake, say).
        internal virtual void OnEngineEnable() { }
        internal virtual void OnEngineDisable() { }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken;
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) EngineLoop.EnabledChanged(this, value);
            }
        }

        internal bool isActiveAndEnabled { get { return isEnabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Runs the first step at once whatever the object's state, unlike Unity, which reports
            // an error and does not start a coroutine on an inactive game object.
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            // Unity stops only the coroutines started by name; none are started so here.
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray()) c.Stop();
            coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame, Routine }

        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal float resumeAt;
        internal Coroutine inner;
        internal int frameStarted;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Stop() { done = true; }

        internal bool Ready(Wait phase)
        {
            if (done) return false;
            switch (wait)
            {
                case Wait.Frame: return phase == Wait.Frame && frameStarted < EngineLoop.frameCount;
                case Wait.Seconds: return phase == Wait.Frame && frameStarted < EngineLoop.frameCount && Time.time >= resumeAt;
                case Wait.Routine: return phase == Wait.Frame && inner.done;
                default: return phase == wait;
            }
        }

        internal void Advance()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || owner.destroyed) { done = true; owner.coroutines.Remove(this); return; }
            object y = routine.Current;
            frameStarted = EngineLoop.frameCount;
            // Any other yielded value, such as a WWW or an AsyncOperation, waits just one frame
            // here, where Unity waits until it has finished.
            if (y is WaitForSeconds) { wait = Wait.Seconds; resumeAt = Time.time + ((WaitForSeconds)y).seconds; }
            else if (y is WaitForFixedUpdate) wait = Wait.FixedUpdate;
            else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
            else if (y is Coroutine) { wait = Wait.Routine; inner = (Coroutine)y; }
            else wait = Wait.Frame;
        }

        internal static void Resume(MonoBehaviour mb, Wait phase)
        {
            foreach (var c in mb.coroutines.ToArray())
                if (c.Ready(phase) && !mb.destroyed && mb.gameObject.activeInHierarchy) c.Advance();
        }
    }
}
