using System.Collections.Generic;
using System.Linq;
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The global map's Router with its two routes: route 1 three points along the lower road,
    // route 2 a square of four points north of the first bank.
    public class PoliceTests : MapFrames
    {
        public PoliceTests()
        {
            // No enemies: the hero stands still while the patrols drive.
            GamerController.Session.LifeLevels.StopTimer();
        }

        static PatrolRoute Route(int id) { return Object.FindObjectsOfType<PatrolRoute>().Single(r => r.routeId == id); }
        static PatrolCar[] Cars(int id) { return Object.FindObjectsOfType<PatrolCar>().Where(c => c.patrolRoute.routeId == id).ToArray(); }

        static int Nearest(PatrolRoute route, Vector3 pos)
        {
            return Enumerable.Range(0, route.patrolPoints.Count).OrderBy(i => Vector3.Distance(route.patrolPoints[i].position, pos)).First();
        }

        // The points that the object comes within a unit of over the given time, in turn.
        static List<int> Visits(Transform car, PatrolRoute route, float seconds)
        {
            var visits = new List<int>();
            for (float t = 0; t < seconds; t += Step)
            {
                Host.Wait(Step);
                int i = Nearest(route, car.position);
                if (Vector3.Distance(route.patrolPoints[i].position, car.position) < 1f && (visits.Count == 0 || visits.Last() != i))
                    visits.Add(i);
            }
            return visits;
        }

        [Fact]
        public void APatrolDrivesEachRouteFromPointToPointAndANewOneComesAfterItIsDestroyed()
        {
            Host.Execute("wait 6");
            Assert.Single(Cars(1));
            var car = Cars(2).Single();
            var route = Route(2);
            // Sampled each second, the nearest point goes round the square in order.
            var nearest = new List<int>();
            for (int s = 0; s < 12; s++)
            {
                Host.Execute("wait 1");
                int i = Nearest(route, car.transform.position);
                if (nearest.Count == 0 || nearest.Last() != i) nearest.Add(i);
            }
            Assert.True(nearest.Count >= 4);
            for (int k = 1; k < nearest.Count; k++) Assert.Equal((nearest[k - 1] + 1) % 4, nearest[k]);
            // A live patrol keeps its route from another spawn.
            Assert.Single(Cars(2));
            Assert.Single(Cars(1));

            Object.Destroy(car.gameObject);
            Host.Execute("wait 1");
            Assert.Empty(Cars(2));
            Host.Execute("wait 4.1");
            Assert.Single(Cars(2));
            Assert.Single(Cars(1));
        }

        // On route 1's road past its first point, the hero shoots its patrol car, which comes at
        // its full health, as it drives to and from him; its death leaves a wreck and counts as a
        // kill, and once the hero has gone the next check sends a new one.
        [Fact]
        public void AShotPatrolCarDiesToAWreckAndAKillAndTheRouterSendsANewOne()
        {
            Host.Wait(5f);
            var car = Cars(1).Single().GetComponent<EnemyCar>();
            car.name = "Patrol";
            Assert.Equal(car.health, (float)typeof(Enemy).GetField("_health", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(car));
            Hero.transform.position = new Vector3(-46f, -10f, 0f);
            for (int i = 0; i < 200 && car != null; i++) Host.Execute(i % 2 == 0 ? "aim Patrol" : "hold Fire1 0.1");
            Assert.True(car == null);
            Assert.NotNull(GameObject.Find("CarEnemyWreck(Clone)"));
            Assert.Equal(1, GamerController.Statistics.GetTotalKills());
            Hero.transform.position = new Vector3(6f, -3f, 0f);
            Host.Wait(5.1f);
            Assert.Single(Cars(1));
        }

        // With the hero amid route 2's points, within minSpawnDist of each, the route gets no
        // patrol; once the hero has left, the next check spawns one.
        [Fact]
        public void NoPatrolSpawnsWithinMinSpawnDistOfTheHero()
        {
            Host.Wait(6f);
            Object.Destroy(Cars(2).Single().gameObject);
            Hero.transform.position = new Vector3(15f, 25f, 0f);
            Host.Wait(6f);
            Assert.Empty(Cars(2));
            Assert.Single(Cars(1));
            Hero.transform.position = new Vector3(15f, 5f, 0f);
            Host.Wait(5f);
            Assert.Single(Cars(2));
        }

        // Set down beside route 2's third point, a patrol car starts there and drives on in order,
        // from the last point to the first.
        [Fact]
        public void APatrolCarStartsAtTheClosestPointAndWrapsAfterTheLast()
        {
            var route = Route(2);
            var car = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Police/PatrolCar"), new Vector3(21f, 28f, 0f), Quaternion.identity);
            car.GetComponent<PatrolCar>().Init(route);
            Assert.Equal(new[] { 2, 3, 0 }, Visits(car.transform, route, 10f).Take(3));
        }

        // A PatrolCarAI on a pingPong route whose first leg crosses the wall's left end, points on
        // the grid's cell centres: it starts at the closest point, goes round the wall on the A*
        // path, and turns back at each end.
        [Fact]
        public void APatrolCarAIFollowsTheAStarPathAndGoesBackAndForthOnAPingPongRoute()
        {
            var wall = GameObject.Find("Wall1").collider2D.bounds;
            var route = new GameObject("Route3").AddComponent<PatrolRoute>();
            route.pingPong = true;
            foreach (var p in new[] { new Vector3(-7.5f, 1.5f, 0f), new Vector3(-7.5f, 4.5f, 0f), new Vector3(-11.5f, 4.5f, 0f) })
            {
                var point = new GameObject("Point");
                point.transform.position = p;
                route.patrolPoints.Add(point.transform);
            }
            var car = new GameObject("PatrolCarAI");
            car.transform.position = new Vector3(-6.5f, 0.5f, 0f);
            car.AddComponent<Rigidbody2D>().drag = 5f;
            var ai = car.AddComponent<PatrolCarAI>();
            ai.Speed = 16f;
            ai.rotateDamping = 10f;
            ai.Init(route);

            bool crossed = false;
            var visits = new List<int>();
            for (float t = 0; t < 20f && visits.Count < 5; t += Step)
            {
                Host.Wait(Step);
                var pos = car.transform.position;
                crossed |= pos.y > wall.min.y && pos.y < wall.max.y && pos.x > wall.min.x && pos.x < wall.max.x;
                int i = Nearest(route, pos);
                if (Vector3.Distance(route.patrolPoints[i].position, pos) < 1f && (visits.Count == 0 || visits.Last() != i))
                    visits.Add(i);
            }
            Assert.Equal(new[] { 0, 1, 2, 1, 0 }, visits);
            Assert.False(crossed);
        }

        // A PatrolCarAI heading a little right of north toward a point due north: heading and
        // bearing lie either side of 0/360 degrees, and it still drives on at its thrust.
        [Fact]
        public void APatrolCarAIHeadingJustRightOfNorthDrivesOnAtItsSpeed()
        {
            var route = new GameObject("Route3").AddComponent<PatrolRoute>();
            var point = new GameObject("Point");
            point.transform.position = new Vector3(30.5f, 30.5f, 0f);
            route.patrolPoints.Add(point.transform);
            var car = new GameObject("PatrolCarAI");
            car.transform.position = new Vector3(30.5f, 20.5f, 0f);
            car.transform.rotation = Quaternion.Euler(0f, 0f, -5f);
            car.AddComponent<Rigidbody2D>().drag = 5f;
            var ai = car.AddComponent<PatrolCarAI>();
            ai.Speed = 16f;
            ai.Init(route);
            Host.Wait(2f);
            Assert.True(car.transform.position.y > 23f);
        }
    }
}
