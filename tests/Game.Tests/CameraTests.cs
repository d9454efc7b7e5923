/*
 * Checks the cameras. APCamera follows the hero within its margin and swaps to the car's camera
 * data and back. Zoom scales with the car's speed, and AimCamera snaps to the hero and then leans
 * toward the mouse. CameraController_tmp and FollowCamera are tested in a hand-built scene. Most
 * tests start with StartBesideACar, which boots the host, changes the start position prefab and
 * then runs a fixed command sequence.
 */
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CameraTests : Frames
    {
        static void StartBesideACar()
        {
            Host.Boot();
            // debugIndex is changed on the loaded prefab itself before the commands below start
            // the game.
            Resources.Load<GameObject>("Prefabs/HeroStartPositions").GetComponent<HeroStartPositions>().debugIndex = 0;
            // The commands run in order: click Begin, click Power01, press Space, then wait 2
            // seconds.
            foreach (var command in new[] { "click Begin", "click Power01", "press Space", "wait 2" }) Host.Execute(command);
        }

        [Fact]
        public void TheCameraFollowsTheHeroWithinItsMargin()
        {
            StartBesideACar();
            var camera = Camera.main;
            float start = camera.transform.position.x;
            Host.Execute("hold D 2");
            Host.Wait(3f);
            float margin = camera.GetComponent<APCamera>().m_marginX;
            // The hero may lead the camera on x by up to m_marginX, with 0.05 of slack.
            Assert.InRange(Hero.transform.position.x - camera.transform.position.x, 0f, margin + 0.05f);
            Assert.True(camera.transform.position.x > start + 5f);
        }

        [Fact]
        public void TheCarTakesItsCameraDataAndGivesTheHerosBack()
        {
            StartBesideACar();
            var camera = Camera.main;
            var ap = camera.GetComponent<APCamera>();
            float heroSize = camera.orthographicSize;
            var controller = Hero.GetComponent<HeroController>();
            Host.Execute("press Space");
            Host.Wait(0.5f);
            // In the car the camera takes carCamera.size and follows the car's cameraPivot. The
            // second Space leaves the car and restores the hero's size and transform.
            Assert.Equal(controller.carCamera.size, camera.orthographicSize);
            Assert.Same(controller.cameraPivot.transform, ap.player);
            Host.Wait(3f);
            Host.Execute("press Space");
            Assert.False(controller.IsInCar);
            Assert.Equal(heroSize, camera.orthographicSize);
            Assert.Same(Hero.transform, ap.player);
        }

        [Fact]
        public void ZoomScalesWithTheCarsSpeed()
        {
            StartBesideACar();
            var zoomed = new GameObject("Zoomed").AddComponent<Zoom>();
            zoomed.HeroObgj = Hero;
            zoomed.Near = 1f;
            zoomed.Far = 0.5f;
            Host.Execute("press Space");
            Host.Wait(0.5f);
            Assert.Equal(1f, zoomed.transform.localScale.x, 2);
            Input.SetKey(KeyCode.W, true);
            Host.Wait(2f);
            Input.SetKey(KeyCode.W, false);
            float factor = Hero.GetComponent<HeroController>().GetSpeedFactor();
            Assert.True(factor > 0.5f);
            // The expected scale is Near − (Near − Far) × factor = 1 − 0.5 × factor. For example,
            // a factor of 0.8 gives 0.6.
            Assert.Equal(1f - 0.5f * factor, zoomed.transform.localScale.x, 2);
        }

        [Fact]
        public void AimCameraStartsOnTheHeroAndLeansTowardTheAim()
        {
            StartBesideACar();
            var aim = new GameObject("Aim").AddComponent<AimCamera>();
            aim.inRadius = 3f;
            aim.outRadius = 10f;
            aim.moveSpeed = 4f;
            aim.transform.position = new Vector3(0f, 0f, -10f);
            Host.Wait(0.5f);
            // Until PublishHeroStartPosition fires, the camera stays where it was placed. The
            // event then snaps it to the hero's x and y, keeping z at −10.
            Assert.Equal(new Vector3(0f, 0f, -10f), aim.transform.position);
            Input.mousePosition = Camera.main.WorldToScreenPoint(Hero.transform.position);
            GameEvents.PublishHeroStartPosition();
            Host.Wait(0.3f);
            var hero = Hero.transform.position;
            Assert.Equal(new Vector3(hero.x, hero.y, -10f), aim.transform.position);
            Input.mousePosition = Camera.main.WorldToScreenPoint(hero + new Vector3(5f, 0f, 0f));
            Host.Wait(0.25f);
            // With the mouse 5 units right and moveSpeed 4, 0.25 seconds gives 4 × 0.25 = 1 unit
            // of lean, hence the 0.9 to 1.1 range.
            Assert.InRange(aim.transform.position.x - hero.x, 0.9f, 1.1f);
            var visible = Camera.main.OrthographicBounds();
            // The visible height is twice orthographicSize, and the width is that height times the
            // screen's aspect.
            Assert.Equal(2f * Camera.main.orthographicSize, visible.size.y);
            Assert.Equal(visible.size.y * Screen.width / Screen.height, visible.size.x, 3);
        }
    
        [Fact]
        public void SceneCamerasFollowTheirTargetsInsideTheLevel()
        {
            var player = new GameObject("Player").transform;
            var area = new GameObject("Bounds").AddComponent<BoxCollider2D>();
            area.size = new Vector2(40f, 20f);
            var cam = new GameObject("Cam");
            cam.AddComponent<Camera>().orthographicSize = 5f;
            var controller = cam.AddComponent<CameraController_tmp>();
            controller.player = player;
            controller.margin = new Vector2(2f, 2f);
            controller.bounds = area;
            var follow = new GameObject("Follow").AddComponent<FollowCamera>();
            follow.target = player;
            Run(Step);
            player.position = new Vector3(5f, 1f, 0f);
            Run(Step);
            // With a margin of 2, the player at x 5 pulls the camera to 5 − 2 = 3, while y 1 is
            // within the margin and leaves it at 0. FollowCamera matches the player exactly.
            Assert.Equal(new Vector3(3f, 0f, 0f), cam.transform.position);
            Assert.Equal(new Vector3(5f, 1f, 0f), follow.transform.position);
            player.position = new Vector3(30f, 30f, 0f);
            Run(Step);
            // The 40 × 20 bounds end at x 20 and y 10. A size 5 camera on an 800 × 600 screen is
            // half 6.67 wide and half 5 high, so it stops at (13.33, 5). The approximate ==
            // absorbs float error.
            Assert.True(new Vector3(20f - 5f * 800f / 600f, 5f, 0f) == cam.transform.position);
        }
    }
}
