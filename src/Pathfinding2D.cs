using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A mover on the grid of Pathfinder2D.Instance. FindPath fills Path with the cell centres to walk,
/// Move walks them one after another at MoveSpeed world units a second.
/// </summary>
public class Pathfinding2D : MonoBehaviour {

	/// <summary>
	/// The cell centres still to reach, the next one first; empty when there is no path.
	/// </summary>
	public List<Vector3> Path = new List<Vector3>();
	/// <summary>
	/// World units a second for Move.
	/// </summary>
	public float MoveSpeed = 5;

	/// <summary>
	/// Replaces Path with the way from startPosition to endPosition around the blocked cells,
	/// or with an empty list when there is no grid or no way.
	/// </summary>
	public void FindPath (Vector3 startPosition, Vector3 endPosition) {
		if (Pathfinder2D.Instance == null) {
			Path = new List<Vector3>();
			return;
		}
		Path = Pathfinder2D.Instance.FindPath(startPosition, endPosition);
	}

	/// <summary>
	/// One frame of walking: moves toward Path[0] in x/y, keeping the transform's z, and drops
	/// that point once it is reached.
	/// </summary>
	public void Move () {
		if (Path == null || Path.Count == 0)
			return;
		Vector3 target = new Vector3(Path[0].x, Path[0].y, transform.position.z);
		transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * MoveSpeed);
		if (Vector3.Distance(transform.position, target) < 0.01f)
			Path.RemoveAt(0);
	}
}
