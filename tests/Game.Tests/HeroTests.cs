/*
 * Drives the hero in the global map with scripted input and checks walking speed, taking and
 * leaving a car, each car motor, wrecks, slow zones, pickups and event handlers. StartBesideACar
 * boots the game, can set the motor type on the player prefab, pins the start point and runs the
 * menu commands. Walked holds keys for a span of game time and returns the straight-line distance
 * covered. Most assertions compare that distance with the SPEED attribute or with an earlier walk.
 * Forward reads the car's speed along its facing for the braking and coasting checks.
 */
using System.Linq;
using Example;
using RenleTra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HeroTests : Frames
    {
        /// <summary>
        /// Reads the HeroController from Hero on every access rather than caching it, so after a
        /// level reload it gives the new hero's controller.
        /// </summary>
        static HeroController Controller { get { return Hero.GetComponent<HeroController>(); } }

        // Starts in the global map at the first start point, beside the first parked car.
        static void StartBesideACar(HeroController.CarMotorType? motor = null)
        {
            Host.Boot();
            // The motor type is written onto the loaded prefab before the menu commands spawn the
            // hero; with null the prefab is left as it is.
            if (motor != null) Resources.Load<GameObject>("Prefabs/PlayerCombined").GetComponent<HeroController>().carMotorType = motor.Value;
            // Index 0 picks the first start point, which the tests rely on to stand beside
            // ParkedCar1.
            Resources.Load<GameObject>("Prefabs/HeroStartPositions").GetComponent<HeroStartPositions>().debugIndex = 0;
            // Menu clicks, then Space, then a two-second wait before the test takes over.
            foreach (var command in new[] { "click Begin", "click Power01", "press Space", "wait 2" }) Host.Execute(command);
        }

        /// <summary>
        /// Holds every key named in keys, split on '+', so "S+D" presses S and D together. It
        /// returns the distance between start and end points, not the length of the path walked.
        /// Each name must parse as a KeyCode member or Enum.Parse throws.
        /// </summary>
        static float Walked(string keys, float seconds)
        {
            var from = Hero.transform.position;
            foreach (var key in keys.Split('+')) Input.SetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), key), true);
            Host.Wait(seconds);
            // Releases the same keys so the next walk starts with no input held.
            foreach (var key in keys.Split('+')) Input.SetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), key), false);
            return Vector3.Distance(from, Hero.transform.position);
        }

        [Fact]
        public void TheHeroWalksTakesACarDrivesAndLeavesItParked()
        {
            StartBesideACar();
            // A one-second walk should roughly equal SPEED in units; with speed 5 the range is 4
            // to 5.25.
            float speed = GamerController.Session.AttributeByType(ERPGAttributeType.SPEED).CurValue;
            float walked = Walked("W", 1f);
            Assert.InRange(walked, 0.8f * speed, 1.05f * speed);
            // Walking back south for a second returns the hero beside the parked car, so Space can
            // take it.
            Walked("S", 1f);
            Host.Execute("press Space");
            Assert.True(Controller.IsInCar);
            // Taking the car removes the parked car object from the scene.
            Assert.Null(GameObject.Find("ParkedCar1"));
            // Three seconds of driving must cover more than three one-second walks, so the car
            // beats walking speed.
            Assert.True(Walked("W", 3f) > 3f * walked);
            Assert.Contains(Object.FindObjectsOfType<GameObject>(), g => g.name == "Tire(Clone)");
            // Leaving straight after entering is refused (see the cooldown test), so the test
            // waits before pressing Space.
            Host.Wait(3f);
            Host.Execute("press Space");
            Assert.False(Controller.IsInCar);
            // Leaving spawns exactly one EmptyCar(Clone); Single fails on none or several.
            var left = Object.FindObjectsOfType<EmptyCar>().Single(c => c.name == "EmptyCar(Clone)");
            Assert.Equal(GamerController.Session.AttributeByType(ERPGAttributeType.CAR_HP).CurValue, left.hp);
            Assert.Equal("EmptyCar", left.tag);
        }

        /// <summary>
        /// Runs once per motor version; each must carry the car more than three units in two
        /// seconds of throttle.
        /// </summary>
        [Theory]
        [InlineData(HeroController.CarMotorType.VERSION_1)]
        [InlineData(HeroController.CarMotorType.VERSION_2)]
        [InlineData(HeroController.CarMotorType.VERSION_3)]
        [InlineData(HeroController.CarMotorType.VERSION_4)]
        [InlineData(HeroController.CarMotorType.VERSION_5)]
        [InlineData(HeroController.CarMotorType.VERSION_6)]
        public void EachCarMotorDrives(HeroController.CarMotorType motor)
        {
            StartBesideACar(motor);
            Host.Execute("press Space");
            Assert.True(Controller.IsInCar);
            Assert.True(Walked("W", 2f) > 3f);
            // Only the second motor keeps the controller's speed, which the tire marks follow.
            Assert.Equal(motor == HeroController.CarMotorType.VERSION_2, Object.FindObjectsOfType<GameObject>().Any(g => g.name == "Tire(Clone)"));
        }

        /// <summary>
        /// Turns world velocity into the hero's local frame and keeps y, the speed along the car's
        /// facing; negative means it moves backwards.
        /// </summary>
        static float Forward() { return Hero.transform.InverseTransformDirection(Hero.rigidbody2D.velocity).y; }

        // Reverse held at a speed above the reverse cap brakes: the car slows faster than its drag alone.
        [Fact]
        public void TheThirdMotorBrakesAboveItsReverseSpeed()
        {
            StartBesideACar(HeroController.CarMotorType.VERSION_3);
            Host.Execute("press Space");
            Walked("W", 2f);
            float speed = Forward(), drag = Hero.rigidbody2D.drag;
            // Being more than 2 above maxBackSpeed makes holding S a brake rather than a switch to
            // reverse.
            Assert.True(speed > Hero.GetComponent<HeroCarMotor>().carParams.maxBackSpeed + 2f);
            Walked("S", 0.2f);
            // The bound is what drag alone leaves after ten steps, each scaling velocity by 1/(1 +
            // drag*Step), less 0.3. With drag 1 and Step 0.02 that is 1/1.02^10, about 0.82 of
            // speed.
            Assert.True(Forward() < speed * Mathf.Pow(1f / (1f + drag * Step), 10) - 0.3f);
        }

        // With the throttle let go, the fifth and sixth motors' idle resistance slows the car
        // faster than its drag alone.
        [Theory]
        [InlineData(HeroController.CarMotorType.VERSION_5)]
        [InlineData(HeroController.CarMotorType.VERSION_6)]
        public void ACoastingCarSlowsFasterThanItsDragAlone(HeroController.CarMotorType motor)
        {
            StartBesideACar(motor);
            Host.Execute("press Space");
            Walked("W", 2f);
            float speed = Forward(), drag = Hero.rigidbody2D.drag;
            // No key is held for 0.2 seconds, so the car coasts; it must end 0.5 below the
            // ten-step drag-only decay used in the braking test.
            Host.Wait(0.2f);
            Assert.True(Forward() < speed * Mathf.Pow(1f / (1f + drag * Step), 10) - 0.5f);
        }

        [Fact]
        public void DiagonalWalkingIsNoFasterThanStraight()
        {
            StartBesideACar();
            float straight = Walked("W", 1f);
            // S+D must cover within 10% of the straight walk. If the two axes were added at full
            // speed, the diagonal would give about 1.41 times the distance.
            Assert.InRange(Walked("S+D", 1f), 0.9f * straight, 1.1f * straight);
        }

        [Fact]
        public void TheCarCanNotBeLeftDuringTheCooldownNorTakenAboveTheHerosLevel()
        {
            StartBesideACar();
            // A levelAppearence of 5 makes the car refuse the hero; setting it back to 0 lets the
            // next Space take it.
            GameObject.Find("ParkedCar1").GetComponent<EmptyCar>().levelAppearence = 5;
            Host.Wait(1f);
            Host.Execute("press Space");
            Assert.False(Controller.IsInCar);
            GameObject.Find("ParkedCar1").GetComponent<EmptyCar>().levelAppearence = 0;
            Host.Wait(1f);
            Host.Execute("press Space");
            Assert.True(Controller.IsInCar);
            // A second Space straight after entering is refused by the cooldown, so the hero stays
            // in the car.
            Host.Execute("press Space");
            Assert.True(Controller.IsInCar);
        }

        [Fact]
        public void AWreckedCarThrowsTheHeroOutWithDamage()
        {
            StartBesideACar();
            Host.Execute("press Space");
            var hp = GamerController.Session.AttributeByType(ERPGAttributeType.HP);
            float before = hp.CurValue;
            // 10000 damage is meant to wreck the car. One Step later the hero is out, a
            // DCar1(Clone) wreck exists, and HP has dropped by exactly dmgFromDestroyedCar.
            Hero.GetComponent<HeroCar>().MakeDamage(10000f);
            Host.Wait(Step);
            Assert.False(Controller.IsInCar);
            Assert.NotNull(GameObject.Find("DCar1(Clone)"));
            Assert.Equal(before - Singleton<GameSettings>.Instance.GlobalParams.dmgFromDestroyedCar, hp.CurValue);
        }

        [Fact]
        public void ASlowZoneSlowsWalkingAndMoneyPickupsRaiseTheHudsMoney()
        {
            StartBesideACar();
            // The first 0.7 seconds south collects pickups worth 50 in all, shown on the HUD
            // dollar counter.
            Walked("S", 0.7f);
            Assert.Equal("50", GameManager.instance.hud.dollarCount.text);
            float normal = Walked("S", 0.5f);
            // A further 1.2 seconds south puts the hero in the slow zone; the next half-second
            // walk must be 40% to 60% of the normal one.
            Walked("S", 1.2f);
            float slow = Walked("S", 0.5f);
            Assert.InRange(slow / normal, 0.4f, 0.6f);
        }
    
        [Fact]
        public void AReloadedLevelLeavesOnlyTheNewHerosHandlers()
        {
            StartBesideACar();
            // Reloading creates a new hero. onHeroShoot is a non-public static field read by
            // reflection. It must then hold a single handler whose target is the new
            // HeroController, so the old hero's subscription is gone.
            Application.LoadLevel("GlobalMap");
            Host.Wait(1f);
            var field = typeof(GameEvents).GetField("onHeroShoot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var handlers = ((System.Delegate)field.GetValue(null)).GetInvocationList();
            Assert.Equal(new object[] { Controller }, handlers.Select(h => h.Target).ToArray());
        }
    
        /// <summary>
        /// Puts a trigger Pickup on the hero with a fixed value (min equals max) and 7 bonus XP,
        /// then waits two Steps. It asserts the object is destroyed, which Unity's overloaded ==
        /// reports as null.
        /// </summary>
        static void DropAtHero(Pickup.AttributeType type, float value, string tag = "Untagged")
        {
            var go = new GameObject("Drop");
            go.tag = tag;
            go.transform.position = Hero.transform.position;
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            var pickup = go.AddComponent<Pickup>();
            pickup.attributeType = type;
            pickup.minValue = pickup.maxValue = value;
            pickup.bonus_exp = 7;
            Host.Wait(Step * 2);
            Assert.True(go == null);
        }

        [Fact]
        public void PickupsGiveRoublesHealthWithXpWhenFullAndTheUniqueDropIsAnnounced()
        {
            StartBesideACar();
            var settings = Singleton<GameSettings>.Instance;
            var session = GamerController.Session;
            float roubles = settings.heroRubles;
            // CURRENCY_2 adds its value to heroRubles.
            DropAtHero(Pickup.AttributeType.CURRENCY_2, 100f);
            Assert.Equal(roubles + 100f, settings.heroRubles);
            int exp = session.Exp;
            // At full HP a health pickup gives its 7 bonus XP instead of healing.
            DropAtHero(Pickup.AttributeType.HEALTH, 10f);
            Assert.Equal(exp + 7, session.Exp);
            var hp = session.AttributeByType(ERPGAttributeType.HP);
            // After 30 damage the pickup heals 10, leaving BaseValue minus 20, and gives no
            // further XP.
            hp.ApplyDamage(30f);
            DropAtHero(Pickup.AttributeType.HEALTH, 10f);
            Assert.Equal(exp + 7, session.Exp);
            Assert.Equal(hp.BaseValue - 20f, hp.CurValue);
            bool announced = false;
            // A pickup tagged UniqueDrop raises onPickupWeapon; the test swaps the handler for a
            // flag.
            GameEvents.onPickupWeapon = () => announced = true;
            DropAtHero(Pickup.AttributeType.CURRENCY_2, 1f, "UniqueDrop");
            Assert.True(announced);
        }
    }
}
