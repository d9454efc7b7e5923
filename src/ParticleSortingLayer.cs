/*
 * Puts this object's renderer on sorting layer layerName at Awake, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleSortingLayer : MonoBehaviour {
	public string layerName = "GUI";
	// Use this for initialization
	void Awake () {
		Renderer r = GetComponent<Renderer> ();
		r.sortingLayerName = layerName;
	}
}
