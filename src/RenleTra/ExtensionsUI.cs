using UnityEngine;

namespace RenleTra
{
	public class ExtensionsUI : MonoBehaviour
	{
		public AudioClip clip;
		
		// Use this for initialization
		void Start ()
		{
		  
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}


		/// <summary>
		/// Runs PlayClip as a coroutine. Its callback only logs.
		/// </summary>
		public void Click()
		{
			StartCoroutine(audio.PlayClip(clip,
				() =>
				{
					Debug.Log("click");
				}));
		}
		
	}
}
