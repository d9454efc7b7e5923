/*
 * Exercises the enemies on the global map: spawning near the hero, kill rewards, walking round
 * walls, smooth rigidbody movement, the anarchy-level cap and its waves, despawning, cars and
 * ramming, the EnemyAI state machine and the hardcore weapon. Most tests boot the game through
 * Start, which pins the hero's start point and clicks through the menus. They then place enemies
 * with Place, which takes one from the TrashMan pool, sets its position and adds it to the
 * generator's availableEnemies, the list the assertions count. Tests that check movement or damage
 * stop the life-level timer first, so the anarchy level stays fixed while they run.
 */
using System.Linq;
using System.Reflection;
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EnemyTests : Frames
    {
        static EnemyGenerator Generator { get { return GameManager.instance.enemyGenerator; } }
        static HeroController Controller { get { return Hero.GetComponent<HeroController>(); } }

        // Starts in the global map at the first start point, beside the first parked car.
        static void Start(string power = "Power01")
        {
            Host.Boot();
            // The index is written on the prefab asset before the menu clicks, so it is already in
            // place when the run begins.
            Resources.Load<GameObject>("Prefabs/HeroStartPositions").GetComponent<HeroStartPositions>().debugIndex = 0;
            // The commands run in order: Begin, the chosen power button, Space and a one-second
            // wait. The hardcore test passes Power02 here.
            foreach (var command in new[] { "click Begin", "click " + power, "press Space", "wait 1" }) Host.Execute(command);
        }

        static Enemy Place(string name, Vector3 position)
        {
            var enemy = TrashMan.spawn(name).GetComponent<Enemy>();
            // initPosition takes x and y as a two-element array; z is not passed.
            enemy.initPosition(new[] { position.x, position.y });
            Generator.availableEnemies.Add(enemy);
            return enemy;
        }

        [Fact]
        public void EnemiesSpawnNearTheHeroShootAndAKillPaysItsRewards()
        {
            Start();
            var hp = GamerController.Session.AttributeByType(ERPGAttributeType.HP);
            // Twenty seconds is long enough for enemies to appear and wound the hero.
            Host.Execute("wait 20");
            Assert.NotEmpty(Generator.availableEnemies);
            Assert.True(hp.CurValue < hp.BaseValue);
            float rubles = GameSettings.Instance.heroRubles;
            int exp = GamerController.Session.Exp;
            int kills = GamerController.Statistics.GetTotalKills();
            // Aims and fires 0.1-second bursts until the kill count rises, with at most 40 tries.
            for (int i = 0; i < 40 && GamerController.Statistics.GetTotalKills() == kills; i++)
            {
                Host.Execute("aim Enemy(Clone)");
                Host.Execute("hold Mouse0 0.1");
            }
            // One burst may kill several enemies, so rewards are checked per kill. Rubles grow by
            // exactly rewardForEnemy each, for example 2 kills at 5 gives 10 more, and experience
            // grows by at least 10 each.
            int killed = GamerController.Statistics.GetTotalKills() - kills;
            Assert.True(killed > 0);
            Assert.Equal(rubles + killed * GameSettings.Instance.rewardForEnemy, GameSettings.Instance.heroRubles);
            Assert.True(GamerController.Session.Exp >= exp + killed * 10);
            Assert.NotNull(GameObject.Find("EnemyDeadBody(Clone)"));
        }

        // Straight below the hero behind the wall: after its rush the enemy takes the A* path round
        // the wall's end instead of straight up.
        [Fact]
        public void AnEnemyOnFootWalksAroundTheWallToTheHero()
        {
            Start();
            GamerController.Session.LifeLevels.StopTimer();
            var wall = GameObject.Find("Wall1").collider2D.bounds;
            // Placed at the hero's x, 8.5 units below the wall's bottom edge, so the straight way
            // up is blocked.
            var enemy = Place("Enemy", new Vector3(Hero.transform.position.x, wall.min.y - 8.5f, 0f));
            float leftmost = enemy.transform.position.x;
            float stop = enemy.GetComponent<SimpleAI2D>().stopDist;
            // Steps one frame at a time, at most 600 times, until the enemy is within stopDist
            // plus 0.1, while recording the smallest x it reaches.
            for (int i = 0; i < 600 && Vector3.Distance(enemy.transform.position, Hero.transform.position) > stop + 0.1f; i++)
            {
                Host.Wait(Host.Step);
                leftmost = Mathf.Min(leftmost, enemy.transform.position.x);
            }
            // Having come within one unit of the wall's left end shows it went round rather than
            // pressing straight up.
            Assert.True(leftmost < wall.min.x + 1f);
            // It stops at its distance instead of walking onto the hero.
            Host.Wait(1f);
            Assert.InRange(Vector3.Distance(enemy.transform.position, Hero.transform.position), stop - 0.5f, stop + 0.2f);
        }

        // With smoothMoving the enemy walks by its rigidbody's velocity: once it stops searching,
        // or its path runs out between two searches, it stands still instead of drifting on.
        [Fact]
        public void ASmoothMovingEnemyStopsWhenItStopsSearching()
        {
            Start();
            GamerController.Session.LifeLevels.StopTimer();
            var enemy = Place("Enemy", Hero.transform.position + new Vector3(12f, 0f, 0f));
            var ai = enemy.GetComponent<SimpleAI2D>();
            // smoothMoving is switched on after placement, before the enemy starts chasing.
            ai.smoothMoving = true;
            Host.Wait(3.5f);
            // After 3.5 seconds the enemy 12 units away is moving at more than 0.5 units per
            // second.
            Assert.True(enemy.rigidbody2D.velocity.magnitude > 0.5f);
            ai.DisableSearching();
            var at = enemy.transform.position;
            Host.Wait(0.5f);
            // Moving less than 0.01 in half a second counts as standing still.
            Assert.True(Vector3.Distance(at, enemy.transform.position) < 0.01f);
            ai.EnableSearching();
            Host.Wait(1f);
            Assert.True(enemy.rigidbody2D.velocity.magnitude > 0.5f);
            // Zeroing searchTimer and clearing Path reproduces a path that has run out; the
            // velocity must then be exactly zero after one step, not merely small.
            ai.searchTimer = 0f;
            ai.Path.Clear();
            Host.Wait(Host.Step);
            Assert.Equal(Vector2.zero, enemy.rigidbody2D.velocity);
        }

        [Fact]
        public void TheAnarchyLevelRisesWithTimeAndCapsTheEnemies()
        {
            Start();
            // Stopping the LevelWaves coroutines keeps the waves from scaling the cap, so the
            // counts compare against the raw maxEnemies.
            Generator.GetComponent<LevelWaves>().StopAllCoroutines();
            var levels = GamerController.Session.LifeLevels;
            Assert.Equal(0, levels.GetCurrentLevelData().level);
            Host.Execute("wait 30");
            // After 30 seconds at level 0 the enemies exactly fill level 0's cap.
            Assert.Equal(levels.levels[0].maxEnemies, Generator.availableEnemies.Count);
            Host.Execute("wait 40");
            Assert.Equal(1, levels.GetCurrentLevelData().level);
            Host.Execute("wait 20");
            // At level 1 the count has grown past level 0's cap but stays within level 1's.
            Assert.InRange(Generator.availableEnemies.Count, levels.levels[0].maxEnemies + 1, levels.levels[1].maxEnemies);
        }

        // The first wave raises the cap of each level it finds by its coefficient, the second
        // restores the cap of the level it finds.
        [Fact]
        public void WavesScaleTheEnemyCap()
        {
            Start();
            var level = GamerController.Session.LifeLevels.GetCurrentLevelData();
            var waves = GameManager.instance.enemyGenerator.GetComponent<LevelWaves>().waves;
            // The cap is read before the first wave so its scaling can be checked; with 8 and a
            // coeff of 1.5 it becomes RoundToInt(12) = 12.
            int cap = level.maxEnemies;
            Host.Wait(waves[0].delay + 1f);
            Assert.Equal(Mathf.RoundToInt(cap * waves[0].coeff), level.maxEnemies);
            Host.Wait(waves[0].modifyDuration + waves[1].delay + 1f);
            var levels = GamerController.Session.LifeLevels;
            // The prefab serves as the reference: the cap of the current level, found by its
            // index, must be back to the prefab's value.
            var data = Resources.Load<GameObject>("Prefabs/LifeLevels/GlobalMapEasy").GetComponent<LifeLevels>();
            Assert.Equal(data.levels[levels.levels.IndexOf(levels.GetCurrentLevelData())].maxEnemies, levels.GetCurrentLevelData().maxEnemies);
        }

        // An enemy left beyond the despawn distance goes back to the pool and one comes back in
        // its place within the spawn distances.
        [Fact]
        public void AnEnemyLeftFarBehindIsReplacedNearTheHero()
        {
            Start();
            Host.Wait(4f);
            // Placed two units beyond enemyDespawnHorDist on x, so it is due for despawning at
            // once.
            var far = Place("Enemy", Hero.transform.position + new Vector3(Generator.enemyDespawnHorDist + 2f, 0f, 0f));
            int count = Generator.availableEnemies.Count;
            Host.Wait(0.2f);
            // An unchanged count after 0.2 seconds means the far enemy left and a replacement took
            // its place.
            Assert.Equal(count, Generator.availableEnemies.Count);
            foreach (var e in Generator.availableEnemies)
                Assert.True(Mathf.Abs(e.transform.position.x - Hero.transform.position.x) < Generator.enemyDespawnHorDist);
        }

        // Cars spawn on roads within the car distances of the hero, farther out than those on foot,
        // and drive off from there.
        [Fact]
        public void EnemyCarsSpawnAtTheCarDistances()
        {
            Start();
            // A 120 by 120 trigger tagged Road gives the spawner a large road area to place cars
            // on.
            var road = new GameObject("Road");
            road.tag = "Road";
            var box = road.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(120f, 120f);
            var infos = GamerController.Session.LifeLevels.GetCurrentLevelData().enemyInfos;
            // Only CarEnemy is left in the level's spawn infos, so every new enemy has to be a
            // car.
            infos.Clear();
            infos.Add(new EnemySpawnInfo { enemyPrefab = Resources.Load<GameObject>("Prefabs/Enemies/CarEnemy") });
            float coef = (float)Screen.height / Screen.width;
            for (int n = 0; n < 6; n++)
            {
                var before = Generator.availableEnemies.ToList();
                // Waits frame by frame, up to 500 steps, for the next enemy to appear; Single then
                // requires exactly one new one.
                for (int i = 0; i < 500 && Generator.availableEnemies.Count == before.Count; i++) Host.Wait(Host.Step);
                var car = Generator.availableEnemies.Except(before).Single();
                Assert.IsType<EnemyCar>(car);
                var d = car.transform.position - Hero.transform.position;
                // The distance is measured on an ellipse, with y divided by height over width. At
                // 800 by 600 the coef is 0.75, so a car 6 units above the hero counts as 8.
                float r = Mathf.Sqrt(d.x * d.x + d.y / coef * (d.y / coef));
                Assert.InRange(r, Generator.enemyCarSpawnHorDistMin - 1f, Generator.enemyCarSpawnHorDistMax + 1f);
                var at = car.transform.position;
                Host.Wait(0.1f);
                // Moving less than half a unit in 0.1 seconds shows the car starts from rest at
                // its spawn point.
                Assert.True(Vector3.Distance(at, car.transform.position) < 0.5f);
                // Releasing the car back to the pool keeps the next round's count clean.
                Generator.releaseEnemy(car, car.transform.position);
            }
        }

        // A saved anarchy level that the bank's life levels do not have leaves them unstarted, and
        // the bank still starts.
        [Fact]
        public void ABankWithFewerAnarchyLevelsThanTheSavedOneStillStarts()
        {
            Start();
            var cheats = GameSettings.Instance.cheat_codes;
            // The cheat is set twice with a wait in between; each setting raises the anarchy level
            // by one, giving 2.
            cheats.next_anarchy_level = true;
            Host.Wait(0.1f);
            cheats.next_anarchy_level = true;
            Host.Wait(0.1f);
            Assert.Equal(2, GamerController.Session.LifeLevels.GetCurrentLevelData().level);
            GameManager.instance.StartCoroutine(GameManager.instance.LoadLevel("Bank01"));
            Host.Wait(3f);
            Assert.Equal("Bank01", Application.loadedLevelName);
            Assert.True(GameManager.instance.Inited);
            // The bank loads and GameManager is inited, but its life levels stay unstarted because
            // level 2 does not exist there.
            Assert.False(GamerController.Session.LifeLevels.IsInited());
        }

        [Fact]
        public void TheHeroInAFastCarRamsAnEnemyDead()
        {
            Start();
            GamerController.Session.LifeLevels.StopTimer();
            // Space gets the hero into the parked car beside the start point.
            Host.Execute("press Space");
            Assert.True(Controller.IsInCar);
            var enemy = Place("Enemy", Hero.transform.position + new Vector3(0f, 3f, 0f));
            // With its AI disabled, the enemy stays in the car's path.
            enemy.GetComponent<SimpleAI2D>().enabled = false;
            int kills = GamerController.Statistics.GetTotalKills();
            // Holding W for 1.5 seconds builds enough speed for the ram to kill.
            Host.Execute("hold W 1.5");
            Assert.Equal(kills + 1, GamerController.Statistics.GetTotalKills());
        }

        [Fact]
        public void AnEnemyCarRamsTheHeroOnFoot()
        {
            Start();
            GamerController.Session.LifeLevels.StopTimer();
            var hp = GamerController.Session.AttributeByType(ERPGAttributeType.HP);
            float before = hp.CurValue;
            // With attackRange 0 the car cannot shoot, so any HP loss comes from ramming.
            Place("CarEnemy", Hero.transform.position + new Vector3(4f, 0f, 0f)).attackRange = 0f;
            Host.Wait(4f);
            // The hero must have lost at least enemyCarDamage.
            Assert.True(hp.CurValue <= before - GameSettings.Instance.GlobalParams.enemyCarDamage);
        }

        // EnemyAI on its own: each state clears exitState as it starts and sets it as it ends, so
        // the FSM enters one state after another, and again once the object is enabled anew.
        [Fact]
        public void EnemyAIEntersStateAfterState()
        {
            var ai = new GameObject("AI").AddComponent<EnemyAI>();
            // exitState is private, so it is read by reflection.
            var exit = typeof(EnemyAI).GetField("exitState", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int pass = 0; pass < 2; pass++)
            {
                int entered = 0;
                bool last = (bool)exit.GetValue(ai);
                for (int i = 0; i < 20; i++)
                {
                    EngineLoop.Step(Step);
                    bool now = (bool)exit.GetValue(ai);
                    // Each change of exitState from true to false, seen once per Step, counts as
                    // one state entered.
                    if (last && !now) entered++;
                    last = now;
                }
                // At least three entries within 20 steps show the FSM moves on by itself.
                Assert.True(entered >= 3);
                // Deactivating and reactivating the object checks that the FSM starts over for the
                // second pass.
                ai.gameObject.SetActive(false);
                ai.gameObject.SetActive(true);
            }
        }

        [Fact]
        public void HardcoreEnemiesCarryTheHardcoreWeapon()
        {
            Start("Power02");
            var enemy = Place("Enemy", Hero.transform.position + new Vector3(0f, -8f, 0f));
            Host.Wait(0.2f);
            // In a Power02 run a fresh enemy is carrying EnemyRifle within 0.2 seconds.
            Assert.Equal("EnemyRifle", enemy.GetComponent<EnemyWeapon>().CurrentWeapon.w_name);
        }
    }
}
