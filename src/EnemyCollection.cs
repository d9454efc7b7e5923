/*
 * A component with empty Start and Update; it holds no state.
 */
using UnityEngine;

public class EnemyCollection : MonoBehaviour
{
    void Start() {
	}
	
	void Update() {
	}
}
