using UnityEngine;
using System.Collections;

public class SimpleAI : Pathfinding {

	public GameObject player;  // make sure this is set to your player in the scene

	void Start () {

		// We call this coroutine that will find the player. We only need to call this once
		// since it keeps calling itself.

		StartCoroutine(FindPlayer());
	}

	void Update () {

		// Move the fish
		Move();

	}

	IEnumerator FindPlayer () {

		// Don't do anything if the player isn't set in the inspector
		if (player != null)
		{
			FindPath (transform.position, player.transform.position);
		}

		// Check again in 1 second
		// You don't have to check that often, or you might want to have the search time be dependent on distance
		// You'll have to experiment a bit and find out what works.

		yield return new WaitForSeconds (1);  

		// Each run starts the next one after its wait, so the single call in Start keeps a path
		// search going about once a second.
		StartCoroutine (FindPlayer()); // Check again

	}
	
}
