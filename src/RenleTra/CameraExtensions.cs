/*
 * Gives the world rectangle an orthographic camera sees, centred on the camera with zero depth,
 * using the screen's aspect: size 5 at 1920x1080 spans 17.78 by 10.
 */
using UnityEngine;

namespace RenleTra
{
	public static class CameraExtensions
	{
		public static Bounds OrthographicBounds(this Camera camera) 
		{
			float aspect = (float)Screen.width / (float)Screen.height;
			float height = camera.orthographicSize * 2;
			var bounds = new Bounds (camera.transform.position, new Vector3 (height * aspect, height, 0));
			return bounds;
		}
	}
}
