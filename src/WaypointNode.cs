using UnityEngine;
using System.Collections.Generic;

// this component goes on the waypoint objects
// the Gizmos will only show when the waypoint object is selected in the hierarchy
[ExecuteInEditMode]
public class WaypointNode : MonoBehaviour {

	public Vector3 position;
	public int ID;
	public WaypointNode parent;
	
	// F = G + H
	public float F;
	public float H;
	public float G;
	
	public List<WaypointNode> neighbors;
	
	public bool isActive;

	public WaypointNode(){

	}

	public WaypointNode(Vector3 p, int id, WaypointNode wpParent=null, List<WaypointNode> n=null, float f=0, float g=0, float h=0){
		position = p;
		ID = id;
		parent = wpParent;
		neighbors = n;
		F = f;
		G = g;
		H = h;
	}

	// Use this for initialization
	void Start () {
		// ExecuteInEditMode also runs this in the editor. The collider is only turned off once
		// play starts.
		if (Application.isPlaying)
			gameObject.collider.enabled = false;
	}

	void OnDrawGizmosSelected(){
		Gizmos.color = isActive ? Color.yellow : Color.red;
		Gizmos.DrawCube(position,new Vector3(1,1,1));
		// neighbors must be assigned. Null entries inside it are skipped.
		foreach(WaypointNode node in neighbors){
			if (node != null) {
				Gizmos.color = isActive ? Color.yellow : Color.red;
				// The lift of 0.5 puts the lines on the top face of the unit cube drawn at
				// position.
				Gizmos.DrawLine(position + Vector3.up*0.5f, node.position + Vector3.up*0.5f);
			}
		}

	}
}
