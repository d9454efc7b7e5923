using UnityEngine;

public class GridPlayer2D : Pathfinding2D {

	// Update is called once per frame
	void Update () {
		FindPath ();
		// Movement happens only while the inherited Path has nodes.
		if (Path.Count > 0) {
			//usual movement istead of navMesh
			Move ();
		}
	}


	void FindPath(){
		
		//if the left button was pressed:
		if (Input.GetButtonDown ("Fire1")) {
			
			//ray will be the same as in 2DRaycasting
			Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0));
			RaycastHit hit;
			
			//if the ray hits something
			if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
				
				//Set target to hit point and start searching for a path
				FindPath(transform.position, hit.point);
			}
		}
		
	}
}
