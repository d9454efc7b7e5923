/*
 * Builds a small map from Pathfinder2D and a column of wall colliders, then checks that SimpleAI,
 * Pathfinding2D and PathAdapter agree on it. A path runs through the gap, no path exists when the
 * column is whole, and moving along it reaches the goal. Each test calls BuildMap first, then
 * places the movers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A 10 by 6 grid of unit cells with a wall in column 5. SimpleAI chases its player on it and
    // PathAdapter answers whether a point is free, as the game joins them.
    public class PathfindingTests : Frames
    {
        /// <summary>
        /// Both points are cell centres on the bottom row, either side of the wall column at x 5.5.
        /// </summary>
        static readonly Vector3 From = new Vector3(1.5f, 0.5f, 0), To = new Vector3(8.5f, 0.5f, 0);

        PathAdapter adapter;

        void BuildMap(bool opening)
        {
            var grid = new GameObject("Grid").AddComponent<Pathfinder2D>();
            grid.MapStartPosition = new Vector2(0, 0);
            grid.MapEndPosition = new Vector2(10, 6);
            adapter = new GameObject("PathAdapter").AddComponent<PathAdapter>();
            adapter.pathfinder = grid;
            // With opening true the wall fills rows 0 to 4 and leaves the top row, y 5.5, free;
            // false fills all six rows.
            for (int y = 0; y < (opening ? 5 : 6); y++)
            {
                var wall = new GameObject("Wall" + y);
                wall.tag = "Wall";
                wall.transform.position = new Vector3(5.5f, y + 0.5f, 0);
                wall.AddComponent<BoxCollider2D>();
            }
        }

        static SimpleAI Chaser()
        {
            var player = new GameObject("Player");
            player.transform.position = To;
            var ai = new GameObject("Fish").AddComponent<SimpleAI>();
            ai.transform.position = From;
            ai.player = player;
            return ai;
        }

        [Fact]
        public void PathGoesAroundTheWallThroughTheOpening()
        {
            BuildMap(true);
            var ai = Chaser();
            Run(Step);

            // (5.5, 2.5) is a wall cell and (5.5, 5.5) the gap. The path must pass the gap, stay
            // on free cells and move at most one cell in x and y per step.
            Assert.False(adapter.canSpawn(new Vector2(5.5f, 2.5f)));
            Assert.True(adapter.canSpawn(new Vector2(5.5f, 5.5f)));
            Assert.NotEmpty(ai.Path);
            Assert.Equal(To, ai.Path.Last());
            Assert.Contains(new Vector3(5.5f, 5.5f, 0), ai.Path);
            Assert.All(ai.Path, p => Assert.True(adapter.canSpawn(p)));
            for (int i = 1; i < ai.Path.Count; i++)
                Assert.True(Mathf.Abs(ai.Path[i].x - ai.Path[i - 1].x) <= 1.01f && Mathf.Abs(ai.Path[i].y - ai.Path[i - 1].y) <= 1.01f);

            // Pathfinding2D on the same grid must find a path of the same length, ending at To.
            var mover = new GameObject("Car").AddComponent<Pathfinding2D>();
            mover.FindPath(From, To);
            Assert.Equal(ai.Path.Count, mover.Path.Count);
            Assert.Equal(To, mover.Path.Last());
        }

        [Fact]
        public void NoPathWhenTheWallClosesTheWay()
        {
            BuildMap(false);
            var ai = Chaser();
            Run(Step);
            // Every row is walled, so both searches come back empty.
            Assert.Empty(ai.Path);

            var mover = new GameObject("Car").AddComponent<Pathfinding2D>();
            mover.FindPath(From, To);
            Assert.Empty(mover.Path);
        }

        [Fact]
        public void MoveBringsTheMoverToTheGoal()
        {
            BuildMap(true);
            var ai = Chaser();
            var car = new GameObject("Car").AddComponent<Pathfinding2D>();
            car.transform.position = From;
            car.FindPath(From, To);
            // Six seconds of steps, with Move called after each; chaser and car must stay on
            // walkable cells, end within 0.01 of To, and leave the car's path used up.
            for (float t = 0; t < 6; t += Step)
            {
                EngineLoop.Step(Step);
                car.Move();
                Assert.True(Pathfinder2D.Instance.isWalkable(ai.transform.position));
                Assert.True(Pathfinder2D.Instance.isWalkable(car.transform.position));
            }
            Assert.True(Vector3.Distance(ai.transform.position, To) < 0.01f);
            Assert.True(Vector3.Distance(car.transform.position, To) < 0.01f);
            Assert.Empty(car.Path);
        }
    }
}
