/*
 * Keeps the camera on a target, moving an axis only once the target leaves that axis's margin, and
 * clamps the position so the orthographic view stays inside a box collider's extent, which is read
 * once in Start before the collider's object is turned off.
 */
using UnityEngine;

namespace RenleTra {
	public class CameraController_tmp : MonoBehaviour 
	{
		public Transform player;		
		public Vector2 margin;			
		public Vector2 smoothing;		
		public BoxCollider2D bounds;
		
		private Vector3 _min;			// The minimum x and y coordinates the camera can have.
		private Vector3 _max;			// The maximum x and y coordinates the camera can have.
		
		private Transform _tr;
		
		public bool IsFollowing{get;set;}
		
		void Awake() {
			_tr = transform;
		}
		
		void Start () {
			_min = bounds.bounds.min;
			_max = bounds.bounds.max;
			bounds.gameObject.SetActive(false);
		
			IsFollowing = true;
		}
		
		void Update () {
			var x = _tr.position.x;
			var y = _tr.position.y;
			
			if (IsFollowing) {
				if (Mathf.Abs (x - player.position.x) > margin.x) {
					// t is smoothing times frame time, so smoothing 5 at 0.02 s closes 10% of the
					// gap this frame.
					if(smoothing.x > 0f) x = Mathf.Lerp (x, player.position.x, smoothing.x*Time.deltaTime);
					else{
						// Without smoothing the camera snaps so the target sits on the margin
						// edge: margin 2, camera at 0 and target at 5 give x = 3.
						if(player.position.x >= x){
							x = player.position.x-margin.x;
						}else{
							x = player.position.x+margin.x;
						}
					}
				}
				
				if (Mathf.Abs (y - player.position.y) > margin.y) {
					if(smoothing.y > 0f) y = Mathf.Lerp (y, player.position.y, smoothing.y*Time.deltaTime);
					else{
						if(player.position.y >= y){
							y = player.position.y-margin.y;
						}else{
							y = player.position.y+margin.y;
						}
					}
				}
			}
			
			// Half the view width is the orthographic size, which is half the view height, times
			// the screen aspect.
			var cameraHalfWidth = camera.orthographicSize * ((float) Screen.width / Screen.height);
			
			x = Mathf.Clamp (x, _min.x + cameraHalfWidth, _max.x - cameraHalfWidth);
			y = Mathf.Clamp (y, _min.y + camera.orthographicSize, _max.y - camera.orthographicSize);
			
			_tr.position = new Vector3 (x, y, _tr.position.z);
		}
	}
}
