/*
 * Plays a list of comic slides one after another, each as a coroutine that finishes before the
 * next starts, then loads startScene. Pressing escape, space or enter skips straight to
 * startScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenleTra
{
    public class ComicsPlayer : MonoBehaviour
    {
        public List<ComicsSlide> slides;
		public string startScene = "StartScene";

        private IEnumerator PlaySlides()
        {
            yield return new WaitForSeconds(0.0f);

            {
                foreach (var slide in slides)
                {
                    yield return StartCoroutine(slide.Play());
                }
            }
			Singleton<GameSettings>.Instance.OnLeaveScene(9);

            Application.LoadLevel(startScene);
        }

        /// <summary>
        /// Returns the clip's length in seconds, or 0 when there is no audio component or no clip.
        /// </summary>
        public float PlaySound(AudioClip clip)
        {
            if (audio != null && clip != null)
            {
                audio.PlayClip(clip);
                return clip.length;
            }
            return 0;
        }

        void Start () 
        {
            StartCoroutine(PlaySlides());
        }
    
        void Update()
        {
			if (Input.GetKeyDown("escape") ||
				Input.GetKeyDown("space") ||
				Input.GetKey(KeyCode.KeypadEnter) ||
				Input.GetKey("enter") ||
				Input.GetKey(KeyCode.Return))
				{
					skip();
				}
        }

		private void skip() 
		{
			// Both exits report leaving the scene to GameSettings, with a different code for
			// finishing and for skipping.
			Singleton<GameSettings>.Instance.OnLeaveScene(10);
			// Skipping loads startScene, as finishing the slides does.
			Application.LoadLevel(startScene);
		}
    }
}
