/*
 * Wraps this object in a new parent with the same name, placed offset away, so that parent acts as
 * a pivot while the object's world position stays put.
 */
using UnityEngine;

namespace RenleTra
{
	public class ChangePivot : MonoBehaviour {
		public Vector3 offset;

		void Awake () {
			GameObject pivot = new GameObject(gameObject.name);
			pivot.transform.position = transform.position - offset;
			pivot.transform.parent = transform.parent;
			transform.parent =  pivot.transform;
			transform.localPosition = offset;
		}
	}
}
