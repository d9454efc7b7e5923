/*
 * Drives the level's signal and decor components frame by frame on bare GameObjects built in code.
 * The components covered are trigger zones matched by tag or name, camera visibility, a switch
 * panel, a sliding physical button, prefab makers, a distance-based area gatherer and decor
 * effects. Each test wires SignalSender lists of ReceiverItem entries to receiver objects by an
 * action string. It then advances time with Run and asserts on activeSelf, positions and object
 * counts. A delay on an item defers that one receiver alone, and Press simulates a full Fire1
 * click.
 */
using System.Linq;
using IXRIRIO;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Signals, switches and world objects as a level designer puts them on a scene's objects.
    public class SignalTests : Frames
    {
        /// <summary>
        /// Builds an intruder for trigger zones: a Rigidbody2D plus a BoxCollider2D. Its isTrigger
        /// flag lets a test make a non-solid body, which the tag/name test expects to be ignored.
        /// </summary>
        static GameObject Body(string name, string tag, Vector3 at, bool trigger = false)
        {
            var go = new GameObject(name);
            go.tag = tag;
            go.transform.position = at;
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<BoxCollider2D>().isTrigger = trigger;
            return go;
        }

        /// <summary>
        /// A static trigger area with no Rigidbody2D of its own. In Unity 2D physics, the rigidbody
        /// on the entering Body is what lets the overlap raise trigger events.
        /// </summary>
        static GameObject Zone(Vector3 at)
        {
            var go = new GameObject("Zone");
            go.transform.position = at;
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            return go;
        }

        /// <summary>
        /// Wraps receivers in a SignalSender. Send() with no arguments gives an empty sender, which
        /// tests assign to the signal lists they do not check.
        /// </summary>
        static SignalSender Send(params ReceiverItem[] receivers) { return new SignalSender { receivers = receivers }; }

        /// <summary>
        /// The default delay of 0 is what lets the speaker below start playing within the first 0.1
        /// s run.
        /// </summary>
        static ReceiverItem To(GameObject receiver, string action, float delay = 0f)
        {
            return new ReceiverItem { receiver = receiver, action = action, delay = delay };
        }

        [Fact]
        public void APlayerEnteringTheTriggerSendsEachReceiverItsActionAfterItsDelay()
        {
            var door = new GameObject("Door");
            door.AddComponent<ActivateObject>();
            var speaker = new GameObject("Speaker");
            speaker.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/Alarm#5");
            speaker.AddComponent<PlaySound>();
            var crate = new GameObject("Crate");
            crate.AddComponent<DestroyObject>().autoDestroy = false;
            var trigger = Zone(Vector3.zero).AddComponent<Trigger2DOnTag>();
            trigger.enterSignals = Send(To(door, "DeActivate", 0.5f), To(speaker, "OnSignal"), To(crate, "OnSignal", 1f));
            trigger.exitSignals = Send();
            var player = Body("Hero", "Player", new Vector3(5, 0, 0));
            // The player starts five units right of the zone, outside it, so nothing has fired
            // yet.
            Run(0.1f);
            Assert.False(speaker.audio.isPlaying);

            // Entering fires the enter signals. The speaker, with no delay, plays at once. The
            // door stays active until its 0.5 s delay passes. The crate, with autoDestroy off, is
            // destroyed only once its 1 s delay has run (0.1 + 0.5 + 0.5 s in total).
            player.transform.position = Vector3.zero;
            Run(0.1f);
            Assert.True(speaker.audio.isPlaying);
            Assert.True(door.activeSelf);
            Run(0.5f);
            Assert.False(door.activeSelf);
            // These null checks use Unity's overloaded equality, which reports a destroyed object
            // as null.
            Assert.True(crate != null);
            Run(0.5f);
            Assert.True(crate == null);
        }

        [Fact]
        public void OnlySolidBodiesOfTheTagOrNameCountAndOnlyOnceSendsOnce()
        {
            GameObject a = new GameObject("A"), b = new GameObject("B"), c = new GameObject("C");
            foreach (var go in new[] { a, b, c }) go.AddComponent<ActivateObject>();
            var zone = Zone(Vector3.zero);
            var byTag = zone.AddComponent<Trigger2DOnTag>();
            byTag.enterSignals = Send(To(a, "DeActivate"));
            byTag.enterSignals.onlyOnce = true;
            byTag.exitSignals = Send(To(b, "DeActivate"));
            var byName = zone.AddComponent<Trigger2DOnName>();
            byName.colliderName = "Truck";
            byName.enterSignals = Send(To(c, "DeActivate"));
            byName.exitSignals = Send();

            // A trigger-collider body named Truck and tagged Player must match neither component,
            // so a and c stay active.
            var ghost = Body("Truck", "Player", Vector3.zero, trigger: true);
            Run(0.1f);
            Assert.True(a.activeSelf && c.activeSelf);
            Object.Destroy(ghost);
            // A solid Truck tagged Untagged matches Trigger2DOnName but not the Player tag, so
            // only c is switched off.
            var truck = Body("Truck", "Untagged", Vector3.zero);
            Run(0.1f);
            Assert.False(c.activeSelf);
            Assert.True(a.activeSelf);

            var player = Body("Hero", "Player", Vector3.zero);
            Run(0.1f);
            Assert.False(a.activeSelf);
            // Leaving the zone fires the exit sender, which switches b off.
            player.transform.position = new Vector3(5, 0, 0);
            Run(0.1f);
            Assert.False(b.activeSelf);
            // a is turned back on by hand, so the re-entry below can show that the onlyOnce enter
            // sender does not fire a second time.
            a.SetActive(true);
            player.transform.position = Vector3.zero;
            Run(0.1f);
            Assert.True(a.activeSelf);
        }

        [Fact]
        public void BecomingVisibleOrInvisibleToTheMainCameraSendsItsSignals()
        {
            var camera = new GameObject("Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            var lamp = new GameObject("Lamp");
            var switcher = new GameObject("Switch");
            // ActivateObject with a target switches that other object: the lamp, not the switch,
            // is what the asserts watch.
            switcher.AddComponent<ActivateObject>().target = lamp;
            var sign = new GameObject("Sign");
            // At x = 20 the sign starts outside the view of the camera at z = -10, so the lamp is
            // on after the first run.
            sign.transform.position = new Vector3(20, 0, 0);
            sign.AddComponent<SpriteRenderer>();
            var visible = sign.AddComponent<BecameVisible>();
            visible.onVisibleSignals = Send(To(switcher, "DeActivate"));
            visible.onInvisibleSignals = Send(To(switcher, "Activate"));
            Run(0.1f);
            Assert.True(lamp.activeSelf);
            // Moving the sign into view sends DeActivate, and moving the camera away afterwards
            // sends Activate again.
            sign.transform.position = new Vector3(3, 2, 0);
            Run(0.1f);
            Assert.False(lamp.activeSelf);
            camera.transform.position = new Vector3(-20, 0, -10);
            Run(0.1f);
            Assert.True(lamp.activeSelf);
        }

        [Fact]
        public void Fire1InTheSwitchPanelTurnsItsObjectOffAndAgainOn()
        {
            GameObject lamp = new GameObject("Lamp"), dark = new GameObject("Dark");
            var panel = Zone(Vector3.zero).AddComponent<SwitchPanel>();
            panel.onObject = lamp;
            panel.offObject = dark;
            // onState true starts the panel on, so the first press inside turns the lamp off and
            // the dark object on.
            panel.onState = true;
            panel.enterSignals = panel.exitSignals = panel.onSignals = panel.offSignals = Send();
            var player = Body("Hero", "Player", new Vector3(5, 0, 0));
            Run(0.1f);
            // A press while the player is outside the panel leaves the lamp as it was.
            Press();
            Assert.True(lamp.activeSelf);

            player.transform.position = Vector3.zero;
            Run(0.1f);
            Press();
            Assert.False(lamp.activeSelf);
            Assert.True(dark.activeSelf);
            Press();
            Assert.True(lamp.activeSelf);
            Assert.False(dark.activeSelf);
        }

        /// <summary>
        /// Holds the left mouse button for one Step, then releases it for one more. Components that
        /// react to the press and those that react to the release each see one frame of it.
        /// </summary>
        internal static void Press()
        {
            Input.SetKey(KeyCode.Mouse0, true);
            Run(Step);
            Input.SetKey(KeyCode.Mouse0, false);
            Run(Step);
        }

        [Fact]
        public void AnyBodyPressesThePhysicalButtonWhichSlidesThenSignalsAndSlidesBackWhenLeft()
        {
            GameObject gate = new GameObject("Gate"), cap = new GameObject("Cap"), bell = new GameObject("Bell");
            bell.AddComponent<ActivateObject>();
            gate.SetActive(false);
            var button = Zone(Vector3.zero).AddComponent<SwitchPhysButton>();
            button.onObject = gate;
            button.offObject = cap;
            // buttonDist (0, -1) is how far the cap slides. The asserts expect about half the
            // distance after 0.5 s and all of it after 1.1 s, so each way takes about a second.
            button.buttonDist = new Vector2(0, -1);
            button.enterSignals = button.exitSignals = button.offSignals = Send();
            button.onSignals = Send(To(bell, "DeActivate"));
            var box = Body("Box", "Untagged", new Vector3(5, 0, 0));
            Run(0.1f);
            // A click while no body rests on the button leaves the cap where it is.
            Press();
            Assert.Equal(Vector3.zero, cap.transform.position);

            // The box is Untagged, so this button is expected to accept any body.
            box.transform.position = Vector3.zero;
            Run(0.5f);
            Assert.InRange(cap.transform.position.y, -0.6f, -0.4f);
            Assert.True(bell.activeSelf);
            // Once the cap has slid the full distance, the on signals fire: the bell is switched
            // off, the gate is shown and the cap is hidden.
            Run(0.6f);
            Assert.InRange(cap.transform.position.y, -1.05f, -0.95f);
            Assert.False(bell.activeSelf);
            Assert.True(gate.activeSelf);
            Assert.False(cap.activeSelf);

            // When the box leaves, the cap is shown, the gate is hidden, and within 1.1 s the cap
            // is back near y = 0.
            box.transform.position = new Vector3(5, 0, 0);
            Run(1.1f);
            Assert.True(cap.activeSelf);
            Assert.False(gate.activeSelf);
            Assert.InRange(cap.transform.position.y, -0.05f, 0.05f);
        }

        /// <summary>
        /// Counts Transforms with an exact name. Clones made by Instantiate carry the "(Clone)"
        /// suffix, so the prefab objects themselves are not counted. Only active objects are found,
        /// since FindObjectsOfType skips inactive ones.
        /// </summary>
        static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

        [Fact]
        public void CreatePrefabMakesItsPrefabOnAwakeOnEachEnableOrFromTheSecondEnable()
        {
            var makers = new[] { CreatePrefab.CreateType.ON_AWAKE, CreatePrefab.CreateType.ON_ENABLE, CreatePrefab.CreateType.ON_SECONDENABLE }.Select(type =>
            {
                var go = new GameObject("Maker");
                // The maker is added while its GameObject is inactive, so createType and prefab
                // are set before Awake and OnEnable run on SetActive(true).
                go.SetActive(false);
                var maker = go.AddComponent<CreatePrefab>();
                maker.createType = type;
                maker.prefab = new GameObject(type.ToString());
                go.SetActive(true);
                return go;
            }).ToArray();
            // The ON_AWAKE clone exists before any frame runs. The ON_ENABLE clone is counted only
            // after a Run, and ON_SECONDENABLE makes none on the first enable.
            Assert.Equal(1, Count("ON_AWAKE(Clone)"));
            Run(0.1f);
            Assert.Equal(1, Count("ON_ENABLE(Clone)"));
            Assert.Equal(0, Count("ON_SECONDENABLE(Clone)"));
            // A second disable/enable cycle leaves ON_AWAKE at one clone, adds a second ON_ENABLE
            // clone and the first ON_SECONDENABLE clone: 1, 2, 1.
            foreach (var go in makers) { go.SetActive(false); go.SetActive(true); }
            Run(0.1f);
            Assert.Equal(new[] { 1, 2, 1 }, new[] { "ON_AWAKE", "ON_ENABLE", "ON_SECONDENABLE" }.Select(n => Count(n + "(Clone)")));
        }

        [Fact]
        public void DistanceTriggerGathersItsAreaAndTurnsItOffWhenTheHeroGoesFar()
        {
            var camera = new GameObject("Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var hero = new GameObject("Hero");
            var manager = new GameObject("GameManager");
            manager.SetActive(false);
            // The GameManager is added on an inactive object, so its Awake does not run, and the
            // test sets instance and hero by hand.
            GameManager.instance = manager.AddComponent<GameManager>();
            GameManager.instance.hero = hero;
            var folder = new GameObject("Houses").transform;
            // Three Houses and three Trees at x = 0, 1 and 30. The trigger's 10 x 10 box around
            // the origin spans x from -5 to 5, so it covers x = 0 and 1 only.
            foreach (var name in new[] { "House", "Tree" })
                foreach (var x in new[] { 0f, 1f, 30f })
                {
                    var child = new GameObject(name + x).transform;
                    child.position = new Vector3(x, 0, 0);
                    child.parent = folder;
                }
            var go = new GameObject("Block");
            // Block and Wall are on layer 8, which matches areaLayerMask 1 << 8 (256).
            go.layer = 8;
            go.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
            var wall = new GameObject("Wall");
            wall.layer = 8;
            wall.transform.position = new Vector3(0, 10, 0);
            wall.AddComponent<BoxCollider2D>();
            go.SetActive(false);
            var trigger = go.AddComponent<DistanceTrigger>();
            trigger.area = new GameObject("Area");
            trigger.folders = new[] { folder };
            trigger.nameKeyWords = new[] { "House" };
            trigger.areaLayerMask = 1 << 8;
            trigger.timeSpace = 0.1f;
            go.SetActive(true);
            Run(0.5f);
            // Only children whose names contain House and that lie in the area move under Area:
            // House0 and House1. The folder keeps the other four (House30 and the three Trees).
            Assert.Equal(new[] { "House0", "House1" }, Enumerable.Range(0, 2).Select(i => trigger.area.transform.GetChild(i).name));
            Assert.Equal(2, trigger.area.transform.childCount);
            Assert.Equal(4, folder.childCount);
            Assert.True(trigger.area.transform.GetChild(0).gameObject.activeSelf);

            // With the hero 100 units up, the gathered objects are switched off; at y = 20 they
            // are on again.
            hero.transform.position = new Vector3(0, 100, 0);
            Run(0.5f);
            Assert.False(trigger.area.transform.GetChild(1).gameObject.activeSelf);
            hero.transform.position = new Vector3(0, 20, 0);
            Run(0.5f);
            Assert.True(trigger.area.transform.GetChild(1).gameObject.activeSelf);
        }

        [Fact]
        public void TheDecorBobsColoursSortsTilesRepivotsAndTurnsAsItsFieldsSay()
        {
            var go = new GameObject("Decor");
            go.SetActive(false);
            go.transform.position = new Vector3(3, 2, 0);
            go.AddComponent<SpriteRenderer>().material = new Material("");
            // ChangePivot is expected to wrap the object in a new parent named Decor at position
            // minus offset, (2, 2, 0). The object keeps its world position (3, 2, 0).
            go.AddComponent<ChangePivot>().offset = new Vector3(1, 0, 0);
            var bob = go.AddComponent<AxisVariation>();
            // The asserts expect local y near -1 after 0.5 s and near +1 one second later, which
            // fits a 2 s period for speed π.
            bob.amplitude = new Vector3(0, 1, 0);
            bob.speed = Mathf.PI;
            go.AddComponent<RandomSpriteColor>().colors = new System.Collections.Generic.List<Color> { Color.red, Color.blue };
            // With no fields set, this is expected to put the renderer on the GUI sorting layer.
            go.AddComponent<ParticleSortingLayer>();
            // SetGrid's mainTextureScale of (X, Y) is checked only after the first Run.
            var grid = go.AddComponent<SetGrid>();
            grid.X = 4;
            grid.Y = 2;
            var target = new GameObject("Target");
            target.transform.position = new Vector3(3, 10, 0);
            // With the target straight above at (3, 10, 0), the decor is expected to turn to about
            // 90° about z.
            go.AddComponent<TurnToTarget>().target = target.transform;
            go.SetActive(true);

            Assert.Equal("Decor", go.transform.parent.name);
            Assert.Equal(new Vector3(2, 2, 0), go.transform.parent.position);
            Assert.Equal(new Vector3(3, 2, 0), go.transform.position);
            Assert.Contains(go.renderer.material.color, new[] { Color.red, Color.blue });
            Assert.Equal("GUI", go.renderer.sortingLayerName);
            Run(0.5f);
            Assert.Equal(new Vector2(4, 2), go.renderer.material.mainTextureScale);
            Assert.InRange(go.transform.localPosition.y, -1.01f, -0.98f);
            Run(1f);
            Assert.InRange(go.transform.localPosition.y, 0.98f, 1.01f);
            Assert.InRange(go.transform.eulerAngles.z, 89f, 91f);
        }
    }
}
