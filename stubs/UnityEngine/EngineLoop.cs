// Stand-in for the Unity 4.6 player loop (engine not available here). The host and the tests
// call Step to run one frame: Start, FixedUpdate, physics, Update, coroutines and Invoke,
// LateUpdate, end of frame, then the destroys and a level load that the frame asked for.
// Messages are found by name, as Unity does, and an exception is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
        internal static string pendingLevel;
        internal static int frameCount;

        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();

        internal static void Register(GameObject go) { objects.Add(go); }

        // OnBecameVisible/OnBecameInvisible when a renderer, the box of its transform, comes into or
        // leaves the main camera's view (or is disabled).
        static void Cull()
        {
            var cam = Camera.main;
            foreach (var r in Object.FindObjectsOfType<Renderer>().Union(visible).ToArray())
            {
                // Visibility here assumes an orthographic camera looking along z, and it uses the
                // transform's position and half its lossy scale as the box. Unity tests the
                // renderer's own bounds against the camera frustum.
                Vector3 d = cam == null ? Vector3.zero : r.transform.position - cam.transform.position, e = r.transform.lossyScale * 0.5f;
                bool seen = cam != null && !r.destroyed && r.enabled && r.gameObject.activeInHierarchy
                    && Mathf.Abs(d.x) <= cam.orthographicSize * Screen.width / Screen.height + Mathf.Abs(e.x) && Mathf.Abs(d.y) <= cam.orthographicSize + Mathf.Abs(e.y);
                if (seen == visible.Contains(r)) continue;
                if (seen) visible.Add(r); else visible.Remove(r);
                Broadcast(r.gameObject, seen ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }

        internal static GameObject[] SceneObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

        // Runs one frame of dt seconds (before Time.timeScale).
        public static void Step(float dt)
        {
            frameCount++;
            Time.Advance(dt);
            RunStarts();
            // FixedUpdate and the physics step run exactly once per Step, using the frame's delta
            // time. Unity runs them on its fixed timestep, so they may run zero, one or several
            // times in a frame.
            Each("FixedUpdate");
            Physics2D.Simulate(Time.deltaTime);
            Resume(Coroutine.Wait.FixedUpdate);
            RunStarts();
            Each("Update");
            RunInvokes();
            Resume(Coroutine.Wait.Frame);
            Each("LateUpdate");
            Cull();
            Resume(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            if (pendingLevel != null) LoadLevel();
            Input.EndFrame();
        }

        // Clears the scene, the time and the caches, for a new game in the same process.
        public static void Reset()
        {
            foreach (var go in SceneObjects()) if ((object)go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); visible.Clear(); destroys.Clear(); invokes.Clear();
            pendingLevel = null; frameCount = 0;
            Time.Reset(); Input.Reset(); Physics2D.Reset(); Resources.Reset(); PlayerPrefs.Reset();
            Application.loadedLevelName = null;
            Application.quitRequested = false;
        }

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    SendMessageTo(mb, "Start", null, false);
                }
        }

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) SendMessageTo(mb, message, null, false);
        }

        static void Resume(Coroutine.Wait phase)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.coroutines.Count > 0) Coroutine.Resume(mb, phase);
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time)
        {
            invokes.Add(Tuple.Create(mb, name, Time.time + time));
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.Item3 <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (!i.Item1.destroyed && i.Item1.gameObject.activeInHierarchy) SendMessageTo(i.Item1, i.Item2, null, false);
            }
        }

        // Calls a message method by name on a component or asset; true when it has one.
        internal static bool SendMessageTo(object target, string name, object arg, bool hasArg)
        {
            var type = target.GetType();
            MethodInfo[] found;
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract
                            && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                methods[key] = found = list.ToArray();
            }
            if (found.Length == 0) return false;
            var method = found.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? found[0];
            var pars = method.GetParameters();
            object[] args = pars.Length == 0 ? new object[0] : new[] { arg ?? (pars[0].ParameterType.IsValueType ? Activator.CreateInstance(pars[0].ParameterType) : null) };
            try
            {
                var result = method.Invoke(target, args);
                var routine = result as IEnumerator;
                var mb = target as MonoBehaviour;
                if (routine != null && mb != null) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        // While a scene is built its objects wait, as Unity's do, so that every Awake sees them all.
        static List<Component> deferred;

        // Awake and OnEnable of one component that has just joined an active object.
        internal static void Activate(Component c)
        {
            if (deferred != null) { deferred.Add(c); return; }
            var b = c as Behaviour;
            if (b != null && !b.awoken)
            {
                b.awoken = true;
                var mb = b as MonoBehaviour;
                if (mb != null)
                {
                    behaviours.Add(mb);
                    SendMessageTo(mb, "Awake", null, false);
                }
            }
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (b == null || b.enabled) Enable(c);
        }

        static void Enable(Component c)
        {
            c.OnEngineEnable();
            if (c is MonoBehaviour) SendMessageTo(c, "OnEnable", null, false);
        }

        static void Disable(Component c)
        {
            c.OnEngineDisable();
            if (c is MonoBehaviour) SendMessageTo(c, "OnDisable", null, false);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (enabled) Enable(b); else Disable(b);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var t in go.transform.children.ToArray())
                foreach (var g in Tree(t.gameObject)) yield return g;
        }

        // Sends Awake/OnEnable or OnDisable to a tree whose activity in the hierarchy has changed.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed || go.activeInHierarchy == wasActive) return;
            if (wasActive) Deactivate(go);
            else foreach (var g in Tree(go).ToArray())
                    if (g.activeInHierarchy)
                        foreach (var c in g.components.ToArray()) if (!c.destroyed) Activate(c);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                var b = c as Behaviour;
                if (b == null || (b.awoken && b.enabled)) Disable(c);
                var mb = c as MonoBehaviour;
                if (mb != null) mb.StopAllCoroutines();
            }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.selfActive) Deactivate(t.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.Where(d => d.Value <= Time.time).ToArray())
            {
                destroys.Remove(d);
                if (!d.Key.destroyed) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            // Destroying a Transform does nothing here and gives no message, while Unity logs an
            // error for it.
            var c = obj as Component;
            if (go != null)
            {
                if (go.isAsset) return;
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in Tree(go).ToArray())
                {
                    foreach (var comp in g.components.ToArray()) Finish(comp);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Detach();
            }
            else if (c != null && !(c is Transform))
            {
                if (c.gameObject.isAsset) return;
                var b = c as Behaviour;
                if (c.gameObject.activeInHierarchy && (b == null || (b.awoken && b.enabled))) Disable(c);
                Finish(c);
                c.gameObject.components.Remove(c);
            }
            else if (c == null) obj.destroyed = true;
        }

        static void Finish(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                if (mb.awoken) SendMessageTo(mb, "OnDestroy", null, false);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static void LoadLevel()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (var go in SceneObjects())
                if ((object)go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            destroys.RemoveAll(d => d.Key.destroyed);
            invokes.RemoveAll(i => i.Item1.destroyed);
            Application.loadedLevelName = name;
            deferred = new List<Component>();
            int index = Application.SceneLoader == null ? -1 : Application.SceneLoader(name);
            var built = deferred;
            deferred = null;
            foreach (var c in built) if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
            if (index < 0) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
            Application.loadedLevel = index;
            foreach (var mb in behaviours.ToArray())
                if (mb.gameObject.activeInHierarchy) SendMessageTo(mb, "OnLevelWasLoaded", index, true);
        }

        // Calls a physics message on every script of an object, as Unity does even for disabled ones.
        internal static void Broadcast(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) SendMessageTo(c, message, arg, true);
        }
    }
}
