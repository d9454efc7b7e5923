/*
 * Builds a scene in steps. Start prefabs are spawned under this object and sent Init. After 0.2 s
 * the music starts. The remaining prefabs are then spawned the same way, and the listed objects
 * are activated and sent Init.
 */
using UnityEngine;
using System.Collections;

namespace RenleTra
{
	public class Starter : MonoBehaviour {
		public int musicId  = 0;
		public GameObject[] startPrefabs;
		public GameObject[] prefabs;
		public GameObject[] other;
	    public float fadeInMusic = 0.5f;
		void Awake(){
			Debug.Log ("Starter Awake");
			transform.position = Vector3.zero;
		}

	       // Use this for initialization
		IEnumerator Start () {
			foreach (GameObject prefab in startPrefabs) {
				GameObject go = (GameObject)Instantiate(prefab);
				// Passing false keeps each prefab's local layout relative to this object instead
				// of its world position.
				go.transform.SetParent(transform ,false);
				go.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
			}

			yield return new WaitForSeconds(0.2f);
			// A musicId of 0 or less plays no music.
			if (musicId > 0)
			{
					Singleton<GameSettings>.Instance.StartMusic(musicId, fadeInMusic);
			}

			foreach (GameObject prefab in prefabs) {
				GameObject go = (GameObject)Instantiate(prefab);
				go.transform.SetParent(transform ,false);
				go.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
			}

			foreach (GameObject go in other) {
				go.SetActive(true);
				go.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
