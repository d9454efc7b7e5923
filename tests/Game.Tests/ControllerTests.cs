/*
 * Builds scenes from plain GameObjects and drives them with held keys, the mouse position and Run.
 * It covers Hero_Controller with its two motors and Car2DV5, CarController, CarMovement and
 * CarVersion6, GridPlayer2D pathfinding, TestPlayer with TestCamersControl, the test sound and use
 * actions, and CommonHelper. MainCamera makes the camera that Camera.main and WorldToScreenPoint
 * use. Hold presses keys, runs for the given time and releases them. Motor gives the hero a child
 * motor with its own sprite object and music source.
 */
using System;
using System.IO;
using CommonTests;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Controllers and test components that a scene can hold, each built here with what it looks up.
    public class ControllerTests : Frames
    {
        static Camera MainCamera(Vector3 at, float size = 5f)
        {
            var go = new GameObject("Camera");
            // The tag is what lets Camera.main find this camera.
            go.tag = "MainCamera";
            go.transform.position = at;
            var camera = go.AddComponent<Camera>();
            camera.orthographicSize = size;
            return camera;
        }

        static void Hold(string keys, float seconds)
        {
            // Keys are KeyCode names joined by '+', so "W+D" holds both. An unknown name makes
            // Enum.Parse throw an ArgumentException after any earlier keys in the string are
            // already held.
            foreach (var key in keys.Split('+')) Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), key), true);
            Run(seconds);
            foreach (var key in keys.Split('+')) Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), key), false);
        }

        static T Motor<T>(GameObject hero, float speed) where T : Motor
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.parent = hero.transform;
            var motor = go.AddComponent<T>();
            motor.speed = speed;
            motor.sprite = new GameObject(typeof(T).Name + "Sprite");
            motor.musicSource = go.AddComponent<AudioSource>();
            motor.musicSound = Resources.Load<AudioClip>("Sounds/Music#30");
            return motor;
        }

        [Fact]
        public void WithWHeldTheHeroControllerAndTheCar2DV5CarMoveByAboutTheirSpeeds()
        {
            var camera = MainCamera(new Vector3(0, 0, -10));
            var hero = new GameObject("Hero");
            hero.AddComponent<Rigidbody2D>();
            new GameObject("Gun").AddComponent<GunObject>().transform.parent = hero.transform;
            var controller = hero.AddComponent<Hero_Controller>();
            controller.heroMotor = Motor<HeroMotor>(hero, 3f);
            controller.carMotor = Motor<CarMotor>(hero, 8f);
            var manager = new GameObject("GameManager");
            // The manager object is never activated, so Unity runs none of its components' Awake,
            // Start or Update. GameManager.instance and its fields are set by hand instead.
            manager.SetActive(false);
            GameManager.instance = manager.AddComponent<GameManager>();
            GameManager.instance.hero = hero;
            GameManager.instance.heroWeaponUpgradeManager = manager.AddComponent<HeroWeaponUpgradeManager>();

            var car = new GameObject("Car");
            // The car stays inactive until its engine and steering are set, so its Awake and
            // OnEnable see them.
            car.SetActive(false);
            var body = car.AddComponent<Rigidbody2D>();
            body.drag = 10f;
            var drive = car.AddComponent<Car2DV5>();
            drive.selfRun = true;
            drive.engine = new EngineV5 { maxSpeed = 5f, maxReverseSpeed = 5f, force = new SpeedValue { maxValue = 50f, speed = 1000f, speedDown = 100f } };
            drive.steeringGear = new SteeringGear5 { l_fwdWheel = new GameObject("L"), r_fwdWheel = new GameObject("R"), turn = new SpeedValue { maxValue = 30f, speed = 90f } };
            car.SetActive(true);
            Run(0.2f);
            Assert.True(controller.heroMotor.sprite.activeSelf && controller.heroMotor.musicSource.isPlaying);
            Assert.False(controller.carMotor.sprite.activeSelf);

            Hold("W", 1f);
            // The hero motor's speed is 3, so one second of W should move it about 3 units, within
            // 5 percent.
            Assert.InRange(hero.transform.position.y, 0.95f * 3f, 1.05f * 3f);
            hero.AddComponent<BoxCollider2D>();
            var parked = new GameObject("Parked");
            parked.tag = "EmptyCar";
            parked.AddComponent<BoxCollider2D>();
            // A car tagged EmptyCar is placed half a unit ahead, against the hero's new collider.
            // Two steps later that object is destroyed, which Unity's == reports as null, and the
            // car motor's sprite replaces the hero's.
            parked.transform.position = hero.transform.position + new Vector3(0f, 0.5f, 0f);
            Run(Step * 2);
            Assert.True(parked == null && controller.carMotor.sprite.activeSelf && !controller.heroMotor.sprite.activeSelf);
            // Space leaves the car: the hero sprite returns and an object tagged EmptyCar exists
            // again.
            Hold("Space", Step);
            Assert.True(controller.heroMotor.sprite.activeSelf);
            Assert.NotNull(GameObject.FindGameObjectWithTag("EmptyCar"));
            Input.mousePosition = camera.WorldToScreenPoint(hero.transform.position + new Vector3(5, 0, 0));
            Run(Step);
            // With the mouse 5 units to the hero's right, the hero is expected to turn to about 90
            // degrees on z.
            Assert.InRange(hero.transform.eulerAngles.z, 89f, 91f);
            // The self-running Car2DV5 took the held W as well. With a maxSpeed of 5 it is
            // expected between 4 and 5.25 units up.
            Assert.InRange(car.transform.position.y, 0.8f * 5f, 1.05f * 5f);

            Hold("W+D", 0.5f);
            // Holding W and D turns the car to between 300 and 345 degrees, with the left front
            // wheel turned. One step after release, the spin is zero and the right wheel is back
            // at 0.
            Assert.InRange(car.transform.eulerAngles.z, 300f, 345f);
            Assert.InRange(drive.steeringGear.l_fwdWheel.transform.localEulerAngles.z, 300f, 359f);
            Run(Step);
            Assert.Equal(0f, body.angularVelocity);
            Assert.Equal(0f, drive.steeringGear.r_fwdWheel.transform.localEulerAngles.z);
            Hold("S", 1f);
            // Holding S reverses, giving a velocity in the car's own frame of below −3 on y.
            Assert.True(car.transform.InverseTransformDirection(body.velocity).y < -3f);
        }

        [Fact]
        public void CarControllerStartsAtTheSpawnPointAndDrivesDiagonallyAtItsSpeed()
        {
            var car = new GameObject("Car");
            car.AddComponent<Rigidbody2D>();
            car.AddComponent<CarController>().speed = 4f;
            Run(Step);
            var spawn = GameSettings.Instance.GlobalMapSpawnPosition;
            Assert.Equal(spawn, car.transform.position);
            Hold("W+D", 1f);
            // At speed 4, one second of W+D covers about 4 units along a diagonal with a heading
            // near 135 degrees. Another second with no keys adds 4 more, for about 8.
            Assert.InRange(Vector3.Distance(spawn, car.transform.position), 3.8f, 4.2f);
            Assert.InRange(car.transform.eulerAngles.z, 134f, 136f);
            Run(1f);
            Assert.InRange(Vector3.Distance(spawn, car.transform.position), 7.8f, 8.2f);
        }

        // A self-running car drives on the held keys from StartCar until StopCar: after it neither
        // the keys nor the engine sound come back until StartCar.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ASelfRunningCarStopsAtStopCarAndDrivesAgainAtStartCar(bool version6)
        {
            MainCamera(new Vector3(0, 0, -10));
            UnityEngine.Object.Instantiate(Singleton<GameSettings>.Instance.GlobalParams.soundManagerPrefab);
            var car = new GameObject("Car");
            car.SetActive(false);
            car.AddComponent<Rigidbody2D>().drag = 2f;
            // dynamic lets one test drive two unrelated types through members of the same names. A
            // missing member throws only at run time, from the runtime binder.
            dynamic drive = version6 ? (MonoBehaviour)car.AddComponent<CarVersion6>() : car.AddComponent<CarMovement>();
            drive.selfRun = true;
            drive.engineSound_Id = 3;
            drive.l_wheel = new GameObject("L");
            drive.r_wheel = new GameObject("R");
            car.SetActive(true);
            Hold("W", 1f);
            Assert.True(drive.CurSpeed > 3f);
            drive.StopCar();
            Hold("W", 1f);
            // After StopCar, a second of W leaves the speed below 1, with drag at 2. No
            // AudioSource may be playing a clip whose name starts with Engine.
            Assert.True(drive.CurSpeed < 1f);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name.StartsWith("Engine"));
            drive.StartCar();
            Hold("W", 1f);
            Assert.True(drive.CurSpeed > 3f);
        }

        [Fact]
        public void AClickSendsGridPlayer2DAlongAPathAroundTheWallButNotOffTheGround()
        {
            var camera = MainCamera(new Vector3(5, 3, -10), 3f);
            var grid = new GameObject("Grid").AddComponent<Pathfinder2D>();
            grid.MapStartPosition = new Vector2(0, 0);
            grid.MapEndPosition = new Vector2(10, 6);
            // Five walls at x 5.5 fill y 0 to 5 and leave y 5 to 6 open, so a path from (1.5, 0.5)
            // to (8.5, 0.5) must pass (5.5, 5.5).
            for (int y = 0; y < 5; y++)
            {
                var wall = new GameObject("Wall" + y);
                wall.tag = "Wall";
                wall.transform.position = new Vector3(5.5f, y + 0.5f, 0);
                wall.AddComponent<BoxCollider2D>();
            }
            var ground = new GameObject("Ground");
            ground.transform.position = new Vector3(4, 3, 0);
            ground.transform.localScale = new Vector3(8, 6, 1);
            ground.AddComponent<Collider>();
            var player = new GameObject("Player").AddComponent<GridPlayer2D>();
            player.transform.position = new Vector3(1.5f, 0.5f, 0);
            Run(Step);

            Input.mousePosition = camera.WorldToScreenPoint(new Vector3(8.5f, 0.5f, 0));
            SignalTests.Press();
            // Ground 8 wide centred on x 4 spans 0 to 8, so the click at x 8.5 is off the ground
            // and gives an empty path. Widening it to 10 spans −1 to 9 and the path is found.
            Assert.Empty(player.Path);
            ground.transform.localScale = new Vector3(10, 6, 1);
            SignalTests.Press();
            Assert.Contains(new Vector3(5.5f, 5.5f, 0), player.Path);
            Run(4f);
            // After 4 seconds the player is expected within 0.01 of the clicked point.
            Assert.True(Vector2.Distance(player.transform.position, new Vector2(8.5f, 0.5f)) < 0.01f);
        }

        [Fact]
        public void TestPlayerTurnsToTheMouseAndPushesWhileTheTestCameraPans()
        {
            var camera = MainCamera(new Vector3(0, 0, -10));
            var pan = new GameObject("Pan").AddComponent<TestCamersControl>();
            pan.MainCamera = camera.transform;
            pan.speedX = 2f;
            pan.speedY = 0f;
            var player = new GameObject("Player");
            var body = player.AddComponent<Rigidbody2D>();
            player.AddComponent<TestPlayer>().speed = 10f;
            // The mouse is set in eight directions 45 degrees apart, three units from the origin.
            // After each step, transform.up must be within one degree of that direction.
            for (int k = 0; k < 8; k++)
            {
                var dir = Quaternion.Euler(0, 0, 45f * k) * Vector3.up;
                Input.mousePosition = camera.WorldToScreenPoint(3f * dir);
                Run(Step);
                Assert.True(Vector3.Angle(player.transform.up, dir) < 1f);
            }
            Input.mousePosition = camera.WorldToScreenPoint(new Vector3(3, 0, 0));
            Hold("W", 0.5f);
            Assert.InRange(player.transform.eulerAngles.z, 269f, 271f);
            // With the mouse to the right, the player faces 270 degrees on z. Holding W for half a
            // second at speed 10 gives an x velocity between 4.5 and 5.5 and almost none on y.
            Assert.InRange(body.velocity.x, 4.5f, 5.5f);
            Assert.InRange(Mathf.Abs(body.velocity.y), 0f, 0.01f);
            Hold("D", 1f);
            // Holding D for one second at speedX 2 pans the camera about 2 units on x. speedY is
            // 0, so y does not change.
            Assert.InRange(camera.transform.position.x, 1.95f, 2.05f);
        }

        [Fact]
        public void TheTestSoundManagerClicksAfterTwoSecondsAndUseActionsAnswersSpaceAfterItsDelay()
        {
            MainCamera(new Vector3(0, 0, -10));
            UnityEngine.Object.Instantiate(Singleton<GameSettings>.Instance.GlobalParams.soundManagerPrefab);
            new GameObject("SoundTest").AddComponent<TestSoundManager>();
            var actions = new GameObject("Actions");
            actions.AddComponent<TestActions>();
            new GameObject("Use").AddComponent<UseActions>().testActionsObject = actions;
            var log = new StringWriter();
            var stdout = Console.Out;
            // Console output is captured and put back in finally, so a failing assert does not
            // leave Console writing to the StringWriter.
            Console.SetOut(log);
            try
            {
                Run(Step);
                Hold("Space", Step);
                // The first Space press, one step in, writes nothing. After 0.2 seconds more, a
                // second press makes the log end with "Hello from use" and then "UseTest".
                Assert.DoesNotContain("UseTest", log.ToString());
                Run(0.2f);
                Hold("Space", Step);
            }
            finally { Console.SetOut(stdout); }
            Assert.EndsWith("Hello from use" + Environment.NewLine + "UseTest" + Environment.NewLine, log.ToString());

            Run(1.5f);
            // Counting from the first Run, about 1.7 seconds plus three steps have passed with no
            // ButtonClick clip playing. After 0.3 seconds more, just past 2 seconds, one is
            // playing.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name.StartsWith("ButtonClick"));
            Run(0.3f);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name.StartsWith("ButtonClick"));
        }

        [Fact]
        public void CommonHelperCountsFramesPerSecondAndRunsADelayedActionUnlessDisabled()
        {
            var helper = new GameObject("Helper").AddComponent<CommonHelper>();
            Run(0.6f);
            // After 0.6 seconds the FPS text is 1 / Step to two decimals. For example, a Step of
            // 0.02 gives "50.00".
            Assert.Equal((1f / Step).ToString("f2"), helper.fpsString);
            int calls = 0;
            helper.DelayHelper(() => calls++, 0.5f);
            Run(0.4f);
            Assert.Equal(0, calls);
            Run(0.2f);
            // The action set 0.5 seconds ahead has not run at 0.4 seconds and has run once at 0.6
            // seconds.
            Assert.Equal(1, calls);
            helper.DelayHelper(() => calls++, 0.5f);
            helper.gameObject.SetActive(false);
            helper.gameObject.SetActive(true);
            Run(1f);
            // Deactivating and reactivating the object drops the second pending action, so the
            // count stays at 1 even after a full second.
            Assert.Equal(1, calls);
        }
    }
}
