/*
 * Tutorial step that ends when the hero leaves the room. Start waits for the game manager, finds
 * the Exit1 and Exit2 objects and hooks their exit triggers to OnExit. OnExit marks the tutorial
 * finished, unhooks both triggers and finishes the state. Once a second, SelectArrow picks
 * whichever exit is within range, or ends the state if the hero is dead or has no health
 * component, and Update points the arrow at that exit every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra 
{
	public class TutorState04 : GameState 
	{
		public GameObject arrow;
		public float arrowAppearDistToExit = 5f;
		public float arrowToExitDistance = 1.5f;
		public bool casualExitArrow = true;
		private HeroController hero;
		private Vector3 arrowPos;
		private GameObject exit1;
		private GameObject exit2;
		private GameObject exit;
		private ExitRoomTrigger trig1;
		private ExitRoomTrigger trig2;

		void Awake() 
		{
			// The arrow stays hidden until SelectArrow finds an exit within range.
			arrow.SetActive(false);
		}

		IEnumerator WaitGameManager() 
		{
			// Polls every 0.05 s until the game manager reports it is initialised.
			while(!GameManager.instance.Inited) 
			{
				yield return new WaitForSeconds(0.05f);
			}
		}

		IEnumerator Start() 
		{
			yield return StartCoroutine(WaitGameManager());

			hero = GameManager.instance.GetHeroController();
			exit1 = GameObject.Find("Exit1");
			if (exit1 == null) 
			{
				Debug.LogWarning ("Exit is not founded");
			}
			exit2 = GameObject.Find("Exit2");
			if (exit2 == null) 
			{
				Debug.LogWarning ("Exit2 is not founded");
			}

			// Both exits are used from here on; the warnings above only log.
			trig1 = exit1.GetComponent<ExitRoomTrigger>();
			trig2 = exit2.GetComponent<ExitRoomTrigger>();

			trig1.OnExit = () =>
			{
				this.OnExit();
			};

			trig2.OnExit = () =>
			{
				this.OnExit();
			};

			while (true)
			{
				// The once-a-second polling ends when this object is deactivated.
				if(!this.gameObject.activeSelf)
					yield break;
				
				this.SelectArrow();
				yield return new WaitForSeconds(1);
			}
		}
		
		void OnExit() 
		{
			Debug.Log("OnExit");
			Singleton<GameSettings>.Instance.tutorialFinished = true;
			// Clearing both callbacks keeps a second trigger from finishing the state again.
			trig1.OnExit = null;
			trig2.OnExit = null;
			StateFinish(0, string.Empty);
		}

		void SelectArrow() 
		{
			HeroHealth hh = GameManager.instance.GetHeroHealth();
			if (hh == null || hh.IsDead) 
			{
				this.OnExit();
				return;
			}
			// Measured in the x-y plane only, since converting to Vector2 drops z.
			float dist = Mathf.Abs(Vector2.Distance(exit1.transform.position, GameManager.instance.hero.transform.position));

			// Exit1 wins when both are within range; once exit becomes null the arrow is left
			// visible where it was, and Update simply stops moving it.
			if (dist < arrowAppearDistToExit) 
			{
				exit = exit1;
				arrow.SetActive(true);
			} 
			else 
			{
				dist = Mathf.Abs(Vector2.Distance(exit2.transform.position, GameManager.instance.hero.transform.position));
				if (dist < arrowAppearDistToExit) 
				{
					exit = exit2;
					arrow.SetActive(true);
				} 
				else 
				{
					exit = null;
				}
			}
		}

		void DrawCasualArrow(Transform target) 
		{
			float dist = arrowToExitDistance;
			if (arrow != null && hero != null && target != null)
			{
				Bounds cameraBounds = Camera.main.OrthographicBounds();
				cameraBounds.center = new Vector3(cameraBounds.center.x, cameraBounds.center.y, 0f);
				// Bounds.SqrDistance is zero for a point inside the bounds, so an exit already
				// within them adds nothing; with arrowToExitDistance 1.5 and an exit 2 units
				// outside, dist is 1.5 + 2 + 1.44 = 4.94.
				float dist2 = Mathf.Sqrt(cameraBounds.SqrDistance(target.position));
				dist = arrowToExitDistance + dist2 + 1.44f;
				CommonFuncs.DrawArrow(arrow.transform, hero.transform, target, dist);
			}
		}

		void Update()
		{
			if (arrow != null && hero != null && exit != null) 
			{
				if(casualExitArrow)
					DrawCasualArrow(exit.transform);
				else
					CommonFuncs.DrawArrow(arrow.transform, hero.transform, exit.transform, arrowToExitDistance);
			}
		}
		
	}
}
