/*
 * Publishes the last-awakened instance statically and checks whether a point can host a spawn.
 */
using UnityEngine;

public class PathAdapter : MonoBehaviour {
	
	private static PathAdapter instance;
	public static PathAdapter Instance
	{
		get { return instance; }
		private set {  }
	}
	public Pathfinder2D pathfinder;
	void Awake () {
		PathAdapter.instance = this;
	}
	void Start () {

	}
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The point must lie in the map rectangle, bounds inclusive, before isWalkable is asked,
	/// because &amp;&amp; short-circuits.
	/// </summary>
	public bool canSpawn(Vector2 position){
		if(position.x>= pathfinder.MapStartPosition.x  && position.x<= pathfinder.MapEndPosition.x && position.y>=pathfinder.MapStartPosition.y  && position.y<=pathfinder.MapEndPosition.y && pathfinder.isWalkable(position))
		   return true;
		return false;
	}
}
