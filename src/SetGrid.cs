/*
 * Tiles this object's material texture X by Y times when it starts.
 */
using UnityEngine;

public class SetGrid : MonoBehaviour {

	public int X = 1;
	public int Y = 1;

	void Start () {
		gameObject.renderer.material.mainTextureScale = new Vector2(X, Y);
	}
}
