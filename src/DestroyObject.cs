/*
 * Destroys a target object after delay seconds, at Start when autoDestroy is set or whenever
 * OnSignal is called; the default target is its own GameObject.
 */
using UnityEngine;

[AddComponentMenu("Small Actions/Destroy Object")]
public class DestroyObject : MonoBehaviour {
	public GameObject objectToDestroy;
	
	public float delay;
	public bool autoDestroy = true;
	
	void Awake() {
		if(objectToDestroy == null){
			objectToDestroy = gameObject;
		}
	}
	
	void Start() {
		if(autoDestroy){
			OnSignal();
		}
	}
	
	public void OnSignal(){
		Destroy(objectToDestroy, delay);
	}
}
