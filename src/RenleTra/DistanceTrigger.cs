/*
 * Enables or disables a group of scene objects depending on where the hero is. At start, children
 * of the listed folders that match a name keyword and lie inside this object's 2D collider are
 * moved under the area object. After that, the area is checked every timeSpace seconds. The area's
 * children are enabled when the hero is inside the collider, or when a ray from the hero toward
 * this object hits another collider on areaLayerMask within triggerdist. Otherwise they are
 * disabled. Filling and toggling both yield across frames.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace RenleTra{
public class DistanceTrigger : MonoBehaviour {
		public GameObject area;
		public float timeSpace;
		public LayerMask areaLayerMask;
		public string[] areaObjectsTags;
		public string[] nameKeyWords;
		public string[] parentNames;
		public Transform[] folders;

		private GameObject hero;		
		private float triggerdist;
		private Transform _tr;
		private List<Transform> sortArray;
		private bool _activate;
		public float distScreenWidths = 2.0f;

		private bool _areaActive = true;

		void Awake(){
			_tr = transform;
			sortArray = new List<Transform> ();
		}

		/// <summary>
		/// Parent names must match exactly, while keywords match as substrings; an empty array
		/// matches nothing.
		/// </summary>
		bool InFolders(string objName){
			foreach (string name in parentNames) {
				if(name == objName)
					return true;
			}
			return false;
		}
		bool InKeyWords(string objName){
			foreach (string name in nameKeyWords) {
				if(objName.Contains(name))
					return true;
			}
			return false;
		}

		IEnumerator FillArea(){
			float startTime = Time.time;
			GameObject[] objects = FindObjectsOfType<GameObject>();
			float time = 0;
			int count = 0;
			foreach (GameObject go in objects) {
				time += Time.deltaTime;
				if(go.transform.parent != null && InFolders(go.transform.parent.name) && InKeyWords(go.name) && this.collider2D.OverlapPoint (go.transform.position)){
					go.transform.parent = area.transform;
					count++;
				}
				if(time>0.2f){
					time = 0;
					yield return null;
				}
			}
			Debug.Log ("in area " + count + " time " + (Time.time - startTime).ToString ());
		}
		IEnumerator FillArea2(){
			float startTime = Time.time;
			float time = 0;
			int count = 0;
			foreach (Transform folder in folders) {
				for (int i = 0; i < folder.childCount; i++) {
					time += Time.deltaTime;
					Transform go = folder.GetChild(i);
					if(InKeyWords(go.name) && this.collider2D.OverlapPoint (go.position)){
						go.parent = area.transform;
						// Reparenting removes the child from the folder and shifts later children
						// down by one, so the index steps back to avoid skipping the next child.
						i--;
						count++;
					}
					if(time>0.2f){
						time = 0;
						yield return null;
					}
				}
			}
			Debug.Log ("in area " + count + " time " + (Time.time - startTime).ToString ());
		}
		IEnumerator SetAreaActive(bool active){
			_areaActive = active;
			// A call made while another run is still in progress only records the wanted state and
			// returns, leaving the children alone.
			if (_activate)
				yield break;
			_activate = true;
			Debug.Log ("SetAreaActive " + active );
			for (int i = 0; i < area.transform.childCount; i++) {
				// Waits a frame before every tenth child, starting at index 0, so 25 children take
				// three frames.
				if(i % 10 == 0)
					yield return null;
				Transform go = area.transform.GetChild(i);
				go.gameObject.SetActive(active);
			}
			_activate = false;
		}

		IEnumerator Start () {
			
			sortArray.Clear ();

			hero = GameManager.instance.hero;

			float cameraHalfWidth = Camera.main.orthographicSize * ((float)Screen.width / (float)Screen.height);
			// The screen width in world units times distScreenWidths. For example, size 5 on a
			// 16:9 screen gives half width 8.89, full width 17.78 and, at the default 2, a
			// distance of 35.56.
			triggerdist = (cameraHalfWidth + cameraHalfWidth) * distScreenWidths;
			Debug.Log ("triggerdist " + triggerdist);
			yield return StartCoroutine(FillArea2 ());

			_areaActive = false;
			yield return StartCoroutine(SetAreaActive (true));
			while(true){
				if(this.collider2D.OverlapPoint (hero.transform.position)){
					if(_areaActive==false)
						yield return StartCoroutine(SetAreaActive (true));
				}
				else{

					Vector2 dir = (Vector2)(_tr.position - hero.transform.position);
					float dist = dir.magnitude;

						// Only the first hit that is not this object's own collider counts.
						RaycastHit2D[] hits = Physics2D.RaycastAll (hero.transform.position, dir.normalized, triggerdist,areaLayerMask );
						float hdist = 0;
						if ((hits != null) && (hits.Length > 0)) {
							foreach (RaycastHit2D hit in hits) {
								if (hit.collider != collider2D) {
									hdist = hit.distance;
									break;
								}
							}
						}
						// A hit at distance 0, such as a ray starting inside a collider, counts as
						// no hit.
						if (hdist > 0) {
							Debug.Log ("hit distance " + hdist);
							if (_areaActive == false)
								yield return StartCoroutine (SetAreaActive (true));
						} else if (_areaActive == true) {
							yield return StartCoroutine (SetAreaActive (false));
						}
				}
				yield return new WaitForSeconds(timeSpace);
			}
		}

		public void OnDrawGizmos(){
			if (hero != null) {
				Gizmos.color = Color.green;
				Vector2 dir = (Vector2)(_tr.position - hero.transform.position);
				// The editor gizmo draws the probe ray once the hero has been assigned.
				Gizmos.DrawRay (hero.transform.position, dir.normalized * triggerdist);
			}
		}
	}
}
