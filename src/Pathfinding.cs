using UnityEngine;

/// <summary>
/// The 3D mover of SimpleAI: the same path finding and walking as Pathfinding2D, on the x/y grid of
/// Pathfinder2D.Instance.
/// </summary>
public class Pathfinding : Pathfinding2D {
}
