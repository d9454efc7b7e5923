// Stand-in for Unity 4.6's UnityEngine.GameObject (engine not available here): components,
// tag, layer, active flags, Find and SendMessage, with the Unity 4 shortcut properties.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool selfActive = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool keptOnLoad;

        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; }
        /// <summary>
        /// Any int is accepted as a layer in this stub, while Unity logs an error for a layer
        /// outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, false, typeof(Transform)) { }

        public GameObject() : this("New Game Object") { }

        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            tag = "Untagged";
            isAsset = asset;
            transform = (Transform)Activator.CreateInstance(transformType, true);
            Attach(transform);
            if (!asset) EngineLoop.Register(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                var p = transform.parent;
                return selfActive && ((object)p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            EngineLoop.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            if (!isAsset && activeInHierarchy) EngineLoop.Activate(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in components) if (c is T && !c.destroyed) return (T)c;
            return null;
        }

        internal Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (var t = transform; (object)t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T && !c.destroyed) found.Add((T)c);
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
        }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (var go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                var t = go.transform;
                int i = path.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if ((object)t == null || t.name != path[i]) break;
                }
                if (i < 0 && (!name.StartsWith("/") || (object)t.parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return EngineLoop.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed)
                        received |= EngineLoop.SendMessageTo(c, methodName, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
