using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The grid of the 2D A*: square cells of Tilesize laid from MapStartPosition (the lower left
/// corner) to MapEndPosition (the upper right), in world x/y. A 10 by 6 rectangle with Tilesize 1
/// gives 10 by 6 cells, the first one centred on MapStartPosition + (0.5, 0.5).
/// A cell is blocked when its centre lies in an enabled, non-trigger Collider2D whose tag is one of
/// DisallowedTags. That is decided once, when the grid is built: in Start, or by the first call
/// that needs it before then. Nodes keep the cell centre in xCoord (world x) and yCoord (world y).
/// </summary>
public class Pathfinder2D : MonoBehaviour {

	/// <summary>
	/// The most recently awakened grid.
	/// </summary>
	public static Pathfinder2D Instance;

	public Vector2 MapStartPosition;
	public Vector2 MapEndPosition;
	/// <summary>
	/// The side of a cell in world units.
	/// </summary>
	public float Tilesize = 1;
	/// <summary>
	/// Tags of the colliders that block the cells they cover.
	/// </summary>
	public List<string> DisallowedTags = new List<string> { "Wall" };

	// A straight step costs 10 and a diagonal one 14, so the integer F of NodeSearch orders them.
	const int StraightCost = 10;
	const int DiagonalCost = 14;

	private Node[,] Map;
	private int width, height;

	void Awake () {
		Instance = this;
	}

	void Start () {
		if (Map == null)
			CreateMap();
	}

	void CreateMap () {
		width = Mathf.Max(1, Mathf.CeilToInt((MapEndPosition.x - MapStartPosition.x) / Tilesize - 0.001f));
		height = Mathf.Max(1, Mathf.CeilToInt((MapEndPosition.y - MapStartPosition.y) / Tilesize - 0.001f));
		Map = new Node[width, height];
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				Vector2 centre = CellCentre(x, y);
				Map[x, y] = new Node(x, y, centre.y, y * width + x, centre.x, 0, true);
			}
		}

		// Each blocking collider is tested only against the cell centres under its bounds.
		foreach (Collider2D c in FindObjectsOfType<Collider2D>()) {
			if (!c.enabled || c.isTrigger || !DisallowedTags.Contains(c.tag))
				continue;
			Bounds b = c.bounds;
			int x0 = Mathf.Max(0, CellX(b.min.x)), x1 = Mathf.Min(width - 1, CellX(b.max.x));
			int y0 = Mathf.Max(0, CellY(b.min.y)), y1 = Mathf.Min(height - 1, CellY(b.max.y));
			for (int x = x0; x <= x1; x++) {
				for (int y = y0; y <= y1; y++) {
					Node n = Map[x, y];
					if (n.walkable && c.OverlapPoint(new Vector2(n.xCoord, n.yCoord)))
						n.walkable = false;
				}
			}
		}
	}

	int CellX (float worldX) {
		return Mathf.FloorToInt((worldX - MapStartPosition.x) / Tilesize);
	}

	int CellY (float worldY) {
		return Mathf.FloorToInt((worldY - MapStartPosition.y) / Tilesize);
	}

	Vector2 CellCentre (int x, int y) {
		return new Vector2(MapStartPosition.x + (x + 0.5f) * Tilesize, MapStartPosition.y + (y + 0.5f) * Tilesize);
	}

	Node NodeAt (Vector2 position) {
		if (Map == null)
			CreateMap();
		int x = CellX(position.x), y = CellY(position.y);
		if (x < 0 || y < 0 || x >= width || y >= height)
			return null;
		return Map[x, y];
	}

	/// <summary>
	/// True when the point is on the map and its cell is not blocked.
	/// </summary>
	public bool isWalkable (Vector2 position) {
		Node n = NodeAt(position);
		return n != null && n.walkable;
	}

	/// <summary>
	/// The centre of the cell that holds the point. Points off the map snap to the centre of the
	/// cell they would fall in if the grid went on, so they stay off the map.
	/// </summary>
	public Vector2 NormalizeXY (Vector2 position) {
		return CellCentre(CellX(position.x), CellY(position.y));
	}

	/// <summary>
	/// The point's own cell when it is on the map and walkable, otherwise the walkable node whose
	/// centre is nearest to the point; null when no cell is walkable.
	/// </summary>
	public Node FindClosestNode (Vector3 position) {
		Node own = NodeAt(position);
		if (own != null && own.walkable)
			return own;

		Node best = null;
		float bestDist = float.MaxValue;
		foreach (Node n in Map) {
			if (!n.walkable)
				continue;
			float dx = n.xCoord - position.x, dy = n.yCoord - position.y;
			float d = dx * dx + dy * dy;
			if (d < bestDist) {
				bestDist = d;
				best = n;
			}
		}
		return best;
	}

	/// <summary>
	/// A* from the node closest to startPosition to the node closest to endPosition, over the eight
	/// neighbours of a cell; a diagonal step needs both cells beside it free, so a path never cuts
	/// a blocked corner. Returns the cell centres to walk, at startPosition's z, ending with the
	/// goal cell's centre; the start cell is left out when startPosition is in it. Empty when the
	/// goal cannot be reached.
	/// </summary>
	public List<Vector3> FindPath (Vector3 startPosition, Vector3 endPosition) {
		List<Vector3> path = new List<Vector3>();
		Node start = FindClosestNode(startPosition);
		Node end = FindClosestNode(endPosition);
		if (start == null || end == null)
			return path;

		foreach (Node n in Map) {
			n.parent = null;
			n.F = n.G = n.H = 0;
			n.sortedIndex = -1;
		}
		bool[] closed = new bool[width * height];
		List<NodeSearch> open = new List<NodeSearch>();
		SortOnFvalue order = new SortOnFvalue();

		start.H = Heuristic(start, end);
		start.F = start.H;
		Push(open, order, start);

		bool found = false;
		while (open.Count > 0) {
			Node current = Pop(open, order);
			if (current == end) {
				found = true;
				break;
			}
			closed[current.ID] = true;

			for (int dx = -1; dx <= 1; dx++) {
				for (int dy = -1; dy <= 1; dy++) {
					if (dx == 0 && dy == 0)
						continue;
					int x = current.x + dx, y = current.y + dy;
					if (x < 0 || y < 0 || x >= width || y >= height)
						continue;
					Node next = Map[x, y];
					if (!next.walkable || closed[next.ID])
						continue;
					bool diagonal = dx != 0 && dy != 0;
					if (diagonal && (!Map[current.x + dx, current.y].walkable || !Map[current.x, current.y + dy].walkable))
						continue;

					int g = current.G + (diagonal ? DiagonalCost : StraightCost);
					if (next.sortedIndex >= 0 && g >= next.G)
						continue;
					next.parent = current;
					next.G = g;
					next.H = Heuristic(next, end);
					next.F = g + next.H;
					if (next.sortedIndex >= 0) {
						open[next.sortedIndex].F = next.F;
						SiftUp(open, order, next.sortedIndex);
					} else {
						Push(open, order, next);
					}
				}
			}
		}
		if (!found)
			return path;

		for (Node n = end; n != null; n = n.parent) {
			if (n == start && n != end && NodeAt(startPosition) == start)
				break;
			path.Insert(0, new Vector3(n.xCoord, n.yCoord, startPosition.z));
		}
		return path;
	}

	// Octile distance: the cheapest cost over free cells, so the search stays admissible.
	static int Heuristic (Node a, Node b) {
		int dx = Mathf.Abs(a.x - b.x), dy = Mathf.Abs(a.y - b.y);
		return StraightCost * (dx + dy) + (DiagonalCost - 2 * StraightCost) * Mathf.Min(dx, dy);
	}

	// The open list is a binary heap of NodeSearch ordered by SortOnFvalue; a node's sortedIndex
	// is its place in the heap, -1 while it is not there.
	Node NodeOf (NodeSearch s) {
		return Map[s.ID % width, s.ID / width];
	}

	void Push (List<NodeSearch> open, SortOnFvalue order, Node n) {
		open.Add(new NodeSearch(n.ID, n.F));
		n.sortedIndex = open.Count - 1;
		SiftUp(open, order, n.sortedIndex);
	}

	Node Pop (List<NodeSearch> open, SortOnFvalue order) {
		Node top = NodeOf(open[0]);
		top.sortedIndex = -1;
		int last = open.Count - 1;
		if (last > 0) {
			open[0] = open[last];
			NodeOf(open[0]).sortedIndex = 0;
		}
		open.RemoveAt(last);
		int i = 0;
		while (true) {
			int child = 2 * i + 1;
			if (child >= open.Count)
				break;
			if (child + 1 < open.Count && order.Compare(open[child + 1], open[child]) < 0)
				child++;
			if (order.Compare(open[child], open[i]) >= 0)
				break;
			Swap(open, i, child);
			i = child;
		}
		return top;
	}

	void SiftUp (List<NodeSearch> open, SortOnFvalue order, int i) {
		while (i > 0) {
			int parent = (i - 1) / 2;
			if (order.Compare(open[i], open[parent]) >= 0)
				break;
			Swap(open, i, parent);
			i = parent;
		}
	}

	void Swap (List<NodeSearch> open, int a, int b) {
		NodeSearch t = open[a];
		open[a] = open[b];
		open[b] = t;
		NodeOf(open[a]).sortedIndex = a;
		NodeOf(open[b]).sortedIndex = b;
	}
}
