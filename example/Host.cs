// The console host: it does the engine's part. It builds each scene that the game loads from
// prefabs under Resources/Prefabs, steps frames and feeds the input that typed commands give.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Host
    {
        /// <summary>
        /// Frame length in seconds handed to EngineLoop.Step; at 0.02 a simulated second is 50
        /// stepped frames.
        /// </summary>
        public const float Step = 0.02f;

        // Scene name -> build index and the prefabs of its root objects.
        static readonly Dictionary<string, Tuple<int, string[]>> scenes = new Dictionary<string, Tuple<int, string[]>>
        {
            { "StartScene", Tuple.Create(0, new[] { "Prefabs/StartMenu" }) },
            { "GlobalMap", Tuple.Create(1, new[] { "Prefabs/MainCamera", "Prefabs/GameManager", "Prefabs/MapStarter", "Prefabs/PlayerCombined", "Prefabs/HeroStartPositions", "Prefabs/Grid", "Prefabs/GlobalMapBanks", "Prefabs/ParkedCars", "Prefabs/Pickups", "Prefabs/SlowZone", "Prefabs/TrashMan", "Prefabs/Walls", "Prefabs/Roads", "Prefabs/WeaponPickup", "Prefabs/Police" }) },
            { "Bank01", Tuple.Create(2, new[] { "Prefabs/MainCamera", "Prefabs/GameManager", "Prefabs/PlayerCombined", "Prefabs/Grid", "Prefabs/TrashMan", "Prefabs/BankRoom" }) },
            { "Bank02", Tuple.Create(4, new[] { "Prefabs/MainCamera", "Prefabs/GameManager", "Prefabs/PlayerCombined", "Prefabs/Grid", "Prefabs/TrashMan", "Prefabs/BankRoom" }) },
            { "BossLair", Tuple.Create(3, new[] { "Prefabs/MainCamera", "Prefabs/GameManager", "Prefabs/PlayerCombined", "Prefabs/Grid", "Prefabs/TrashMan", "Prefabs/BossRoom" }) },
            { "EndGame", Tuple.Create(5, new[] { "Prefabs/EndComics" }) },
        };

        // References between the root objects of a scene, as a scene file holds them:
        // "object:Component.field=object" sets the field to the second object's transform.
        static readonly Dictionary<string, string[]> links = new Dictionary<string, string[]>
        {
            { "Bank01", new[] { "HeroStartPoints:HeroBankStartPositions.hero=PlayerCombined" } },
            { "Bank02", new[] { "HeroStartPoints:HeroBankStartPositions.hero=PlayerCombined" } },
        };

        /// <summary>
        /// Loader handed to Application.SceneLoader. It instantiates the named scene's prefabs as
        /// root objects, wires that scene's links, and returns the build index. It returns -1 for a
        /// name missing from the table.
        /// </summary>
        static int Build(string name)
        {
            Tuple<int, string[]> scene;
            if (!scenes.TryGetValue(name, out scene)) return -1;
            foreach (var path in scene.Item2)
            {
                var prefab = Resources.Load<GameObject>(path);
                // A missing prefab is logged and skipped, so the rest of the scene still loads.
                if (prefab == null) { Debug.LogError("Host: no prefab " + path); continue; }
                var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
                // Instantiate gives the copy a "(Clone)" suffix; restoring the prefab's name lets
                // Named, the links and the commands find it by its plain name.
                go.name = prefab.name;
            }
            // Links are resolved only after every prefab exists, so either side of a link may be
            // any root object of the scene.
            string[] sceneLinks;
            if (links.TryGetValue(name, out sceneLinks))
                foreach (var link in sceneLinks)
                {
                    // "HeroStartPoints:HeroBankStartPositions.hero=PlayerCombined" splits into the
                    // owner object, the component type, the field and the target object.
                    var parts = link.Split(':', '.', '=');
                    // First throws when no component on an object of that name has that type name.
                    var owner = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(c => c.name == parts[0] && c.GetType().Name == parts[1]);
                    // GetField by name alone finds public instance fields only.
                    owner.GetType().GetField(parts[2]).SetValue(owner, Named(parts[3]).transform);
                }
            return scene.Item1;
        }

        // Starts the game at its first scene.
        public static void Boot()
        {
            // The loader must be set before LoadLevel, which builds the start scene through it.
            EngineLoop.Reset();
            Application.SceneLoader = Build;
            Application.LoadLevel("StartScene");
            // Two frames are stepped before any command is read, so the start menu has begun
            // running.
            EngineLoop.Step(Step);
            EngineLoop.Step(Step);
        }

        public static void Wait(float seconds)
        {
            // The 1e-4 margin absorbs float drift: Wait(1) adds 0.02 fifty times to about 1.0, and
            // without the margin a slightly low sum would step a 51st frame. The loop also stops
            // early once the game has quit.
            for (float t = 0; t < seconds - 1e-4f && !Application.HasQuit; t += Step) EngineLoop.Step(Step);
        }

        static GameObject Named(string name)
        {
            // Returns the first object with exactly that name, or null.
            return UnityEngine.Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);
        }

        // A key by its KeyCode name, or by the input button it stands for.
        static KeyCode Key(string name)
        {
            var buttons = new Dictionary<string, KeyCode> { { "Fire1", KeyCode.Mouse0 }, { "Cancel", KeyCode.Escape }, { "Jump", KeyCode.Space } };
            // "Fire1", "Cancel" and "Jump" map to their keys. Any other name is parsed
            // case-insensitively as a KeyCode name, so "return" gives KeyCode.Return, and an
            // unknown name throws.
            return buttons.ContainsKey(name) ? buttons[name] : (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same under any machine locale.
        /// </summary>
        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // Runs one typed command; false once the game should end.
        public static bool Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string arg = words.Length > 1 ? words[1] : null;
            // rest keeps inner spaces, so "click Start Game" gives arg "Start" but rest "Start
            // Game". Name-taking commands use rest.
            string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : null;
            switch (words[0])
            {
                // The key is down for exactly one stepped frame and up in the next.
                case "press": Input.SetKey(Key(arg), true); EngineLoop.Step(Step); Input.SetKey(Key(arg), false); EngineLoop.Step(Step); break;
                // Needs a third word with the seconds, as in "hold Space 0.5"; a missing word
                // throws and Program reports it.
                case "hold": Input.SetKey(Key(arg), true); Wait(Number(words[2])); Input.SetKey(Key(arg), false); break;
                case "mouse": Input.mousePosition = new Vector3(Number(arg), Number(words[2]), 0f); break;
                // Puts the mouse on the screen point of the named object's position, seen through
                // Camera.main.
                case "aim": Input.mousePosition = Camera.main.WorldToScreenPoint(Named(rest).transform.position); break;
                case "click": Click(rest); break;
                // Calls OnPointerEnter on every pointer-enter handler on the object and its
                // children, each with a fresh event.
                case "hover": foreach (var handler in Named(rest).transform.GetComponentsInChildren<MonoBehaviour>().OfType<UnityEngine.EventSystems.IPointerEnterHandler>()) handler.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData()); break;
                case "wait": Wait(Number(arg)); break;
                case "scene": Console.WriteLine("scene: " + Application.loadedLevelName); break;
                case "where": Where(rest); break;
                case "hud": Hud(); break;
                case "sound": Sound(); break;
                // Ends the loop at once, without stepping a frame.
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
            // Every other command keeps the loop going until the game itself has quit.
            return !Application.HasQuit;
        }

        static void Click(string name)
        {
            // Matches a button either by its own name or by the method name of any of its
            // listeners.
            var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name || b.onClick.Any(c => c.method == name));
            if (button == null) { Console.WriteLine("no button " + name); return; }
            if (!button.interactable) { Console.WriteLine("button " + name + " is closed"); return; }
            foreach (var call in button.onClick)
            {
                int number;
                // A listener's argument "3" is sent as the int 3, "abc" as the string, and no
                // argument as null.
                object value = call.argument == null ? null : int.TryParse(call.argument, out number) ? (object)number : call.argument;
                call.target.SendMessage(call.method, value, SendMessageOptions.RequireReceiver);
            }
            // One frame is stepped so the handlers' effects show before the next command.
            EngineLoop.Step(Step);
        }

        static void Where(string name)
        {
            // With no name, reports the object tagged Player.
            var go = name == null ? GameObject.FindGameObjectWithTag("Player") : Named(name);
            Console.WriteLine(go == null ? "where: nothing named " + name : "where: " + go.name + " " + go.transform.position);
        }

        static void Hud()
        {
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine("text " + text.name + ": " + text.text);
            foreach (var slider in UnityEngine.Object.FindObjectsOfType<Slider>()) Console.WriteLine("bar " + slider.name + ": " + slider.value + "/" + slider.maxValue);
            foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>()) Console.WriteLine("button " + button.name + (button.interactable ? "" : " (closed)"));
        }

        static void Sound()
        {
            // Only sources that are playing are listed.
            foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
                Console.WriteLine("sound " + source.name + ": " + (source.clip == null ? "-" : source.clip.name) + " volume " + source.volume + (source.mute ? " muted" : ""));
        }
    }
}
