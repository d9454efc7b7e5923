// Stand-in for Unity 4.6's asset loading and Instantiate (engine not available here).
// Resources reads the JSON assets under the output folder's Resources/ (a ScriptableObject is an
// object of its fields, a prefab is a tree of objects and components, art and sound are blank
// placeholders named after their path); Instantiate copies an object tree and its serialized
// fields, pointing references inside the tree at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    static class Serialized
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        // The fields that Unity keeps for a type: all of an engine type's own, and of a script's the
        // public or [SerializeField] ones of a type that Unity can serialize.
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] found;
            if (cache.TryGetValue(type, out found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (IsEngine(t) ? true : (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType, 0))
                        list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        static bool CanSerialize(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngine(t)) return true;
            if (depth > 0 && (t.IsArray || IsList(t))) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), depth + 1);
            if (IsList(t)) return CanSerialize(t.GetGenericArguments()[0], depth + 1);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if ((object)o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || (IsEngine(t) && t.IsValueType)) return v;
            if (t.IsArray)
            {
                var a = (Array)v;
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) copy.Add(Copy(e, map, depth));
                return copy;
            }
            if (depth > 7) return null;
            var inst = New(t);
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }

        // Sets a field, or a property where the engine type has one, from its JSON value.
        internal static void Fill(object target, JsonElement json, GameObject prefab)
        {
            foreach (var p in json.EnumerateObject())
            {
                if (p.Name == "type") continue;
                MemberInfo m = null;
                for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = (MemberInfo)t.GetField(p.Name, All) ?? t.GetProperty(p.Name, All);
                var prop = m as PropertyInfo;
                if (m == null || (prop != null && !prop.CanWrite))
                {
                    Debug.LogWarning("No field " + p.Name + " in " + target.GetType().Name);
                    continue;
                }
                var type = prop != null ? prop.PropertyType : ((FieldInfo)m).FieldType;
                var value = Convert(p.Value, type, prefab);
                if (prop != null) prop.SetValue(target, value); else ((FieldInfo)m).SetValue(target, value);
            }
        }

        static float F(JsonElement a, int i) { return a.GetArrayLength() > i ? a[i].GetSingle() : 0f; }

        internal static object Convert(JsonElement v, Type t, GameObject prefab)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt32());
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
            if (t == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
            if (t == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() > 3 ? F(v, 3) : 1f);
            if (t == typeof(Rect)) return new Rect(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
            // Rotations here are one number, the z angle in degrees, so x and y always come out
            // zero, unlike Unity's full quaternion.
            if (t == typeof(Quaternion)) return Quaternion.Euler(0f, 0f, v.GetSingle());
            if (t == typeof(LayerMask)) return (LayerMask)v.GetInt32();
            if (t == typeof(AnimationCurve)) return new AnimationCurve(v.EnumerateArray().Select(k => new Keyframe(F(k, 0), F(k, 1))).ToArray());
            if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, prefab);
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select(e => Convert(e, t.GetElementType(), prefab)).ToArray();
                var a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                return a;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in v.EnumerateArray()) list.Add(Convert(e, t.GetGenericArguments()[0], prefab));
                return list;
            }
            var inst = New(t);
            Fill(inst, v, prefab);
            return inst;
        }

        static object Reference(string path, Type t, GameObject prefab)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (!path.StartsWith("@")) return Resources.Load(path, t);
            if (prefab == null) { Debug.LogError("Reference " + path + " outside a prefab"); return null; }
            var tr = path.Trim('@', '/') == "" ? prefab.transform : prefab.transform.Find(path.Trim('@', '/'));
            if ((object)tr == null) { Debug.LogError("No object " + path + " in prefab " + prefab.name); return null; }
            if (t == typeof(GameObject) || t == typeof(Object)) return tr.gameObject;
            return tr.gameObject.GetComponent(t);
        }
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject)
            {
                var so = (ScriptableObject)Serialized.New(original.GetType());
                Serialized.CopyFields(original, so, new Dictionary<Object, Object>(), 0);
                so.name = original.name + "(Clone)";
                return so;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform)) Serialized.CopyFields(pair.Key, pair.Value, map, 0);
            foreach (var go in map.Values.OfType<GameObject>()) { go.isAsset = false; EngineLoop.Register(go); }
            EngineLoop.ActiveChanged(root, false);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true, source.transform.GetType());
            go.tag = source.tag;
            go.layer = source.layer;
            go.selfActive = source.selfActive;
            var from = source.transform;
            go.transform.localPos = from.localPos;
            go.transform.localRot = from.localRot;
            go.transform.localScl = from.localScl;
            map[source] = go;
            map[from] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Serialized.New(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in from.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Reset() { loaded.Clear(); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray()
                : File.Exists(dir + ".json") ? new[] { dir + ".json" } : new string[0];
            return files.Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/'))
                .Select(f => Load(f.Substring(0, f.Length - 5), typeof(T)) as T).Where(a => a != null).ToArray();
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        internal static Object Load(string path, Type type)
        {
            string name = path.Split('#')[0];
            Object asset;
            if (!loaded.TryGetValue(name, out asset))
            {
                string file = Path.Combine(Root, name + ".json");
                // Missing sprite, texture, font or sound assets come back as blank objects named
                // after the path, unlike Unity, which returns null when no asset is found at a
                // path.
                if (File.Exists(file)) asset = Read(name, file, type);
                else if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(Font) || type == typeof(AudioClip))
                {
                    asset = (Object)Serialized.New(type);
                    var clip = asset as AudioClip;
                    // A path such as Sounds/Hit#0.5 gives the blank clip a length of 0.5 seconds;
                    // the part after # is left out of the cache key, so the first length read for
                    // a name is the one that stays.
                    if (clip != null && path.Contains("#")) clip.clipLength = float.Parse(path.Split('#')[1], System.Globalization.CultureInfo.InvariantCulture);
                }
                if ((object)asset == null) return null;
                asset.name = Path.GetFileName(name);
                loaded[name] = asset;
            }
            if (typeof(Component).IsAssignableFrom(type) && asset is GameObject) return ((GameObject)asset).GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static Object Read(string name, string file, Type type)
        {
            var json = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
            bool prefab = json.TryGetProperty("components", out _) || json.TryGetProperty("children", out _);
            if (prefab)
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type)) return null;
                var todo = new List<KeyValuePair<object, JsonElement>>();
                var root = Build(json, null, todo);
                loaded[name] = root;
                foreach (var item in todo) Serialized.Fill(item.Key, item.Value, root);
                return root;
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            var asset = (ScriptableObject)Serialized.New(type);
            loaded[name] = asset;
            Serialized.Fill(asset, json, null);
            return asset;
        }

        static GameObject Build(JsonElement json, Transform parent, List<KeyValuePair<object, JsonElement>> todo)
        {
            JsonElement v, comps;
            bool hasComps = json.TryGetProperty("components", out comps);
            var entries = hasComps ? comps.EnumerateArray().ToArray() : new JsonElement[0];
            var types = entries.Select(e => ComponentType(e.GetProperty("type").GetString())).ToArray();
            var go = new GameObject(json.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true,
                types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            if (json.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (json.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (json.TryGetProperty("active", out v)) go.selfActive = v.GetBoolean();
            if (json.TryGetProperty("position", out v)) go.transform.localPos = (Vector3)Serialized.Convert(v, typeof(Vector3), null);
            if (json.TryGetProperty("rotation", out v)) go.transform.localRot = Quaternion.Euler(0f, 0f, v.GetSingle());
            if (json.TryGetProperty("scale", out v)) go.transform.localScl = (Vector3)Serialized.Convert(v, typeof(Vector3), null);
            if ((object)parent != null) go.transform.SetParent(parent, false);
            for (int i = 0; i < entries.Length; i++)
            {
                if (types[i] == null) { Debug.LogError("No component type " + entries[i].GetProperty("type").GetString()); continue; }
                Component c = go.transform;
                if (!typeof(Transform).IsAssignableFrom(types[i])) { c = (Component)Serialized.New(types[i]); go.Attach(c); }
                todo.Add(new KeyValuePair<object, JsonElement>(c, entries[i]));
            }
            if (json.TryGetProperty("children", out v))
                foreach (var child in v.EnumerateArray()) Build(child, go.transform, todo);
            return go;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static Type ComponentType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            if (types.Count == 0)
                foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => !a.IsDynamic && a.Location == dll))
                        try { Assembly.LoadFrom(dll); } catch (Exception) { }
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract).ToArray();
            t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name);
            return types[name] = t;
        }
    }
}
