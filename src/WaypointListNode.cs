/*
 * A plain node record for a path search. It holds a position, an ID, a parent node, WaypointNode
 * neighbors, and F, G and H scores. sortedIndex starts at -1 and active starts false.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointListNode{

	public Vector3 position;
	public int ID;
	public WaypointListNode parent;
	
	// F = G + H
	public float F;
	public float H;
	public float G;
	
	public int sortedIndex = -1;
	public List<WaypointNode> neighbors;

	public bool active = false;

	public WaypointListNode(){

	}

	public WaypointListNode(Vector3 p, int id, WaypointListNode wpParent=null, List<WaypointNode> n=null, float f=0, float g=0, float h=0){
		position = p;
		ID = id;
		parent = wpParent;
		neighbors = n;
		F = f;
		G = g;
		H = h;
	}

	void Start () {
	
	}

}
