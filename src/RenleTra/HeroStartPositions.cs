/*
 * One frame after start, places the hero. On GlobalMap, if any nearBankPosRules of the current
 * difficulty holds, the hero goes to GameSettings.GlobalMapSpawnPosition. Otherwise it goes to a
 * random entry of points, or to debugIndex, keeping its z. Both paths set the HERO_SPAWN status
 * and publish the start-position event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenleTra
{
	public class HeroStartPositions : MonoBehaviour
	{
		public List<Transform> points;

		/// <summary>
		/// A negative value leaves the choice random.
		/// </summary>
		public int debugIndex = -1;

		private IEnumerator WaitGameManager()
		{
			while (!GameManager.instance.Inited)
			{
				yield return new WaitForSeconds(0.5f);
			}
		}

		IEnumerator Start ()
		{
			yield return 0;

			GameObject hero = GameManager.instance.hero;

			Debug.Log("HeroStartPositions Start difficulty: " + GamerController.Session.Difficulty);
			
			
			bool useBankPos = false;
			
		    DifficultyOptions DiffOpt = GamerController.Session.GetDifficultyOptions();
			foreach (GameRules gr in DiffOpt.nearBankPosRules)
			{
			    if (gr.IsTrueRules())
			    {
			        useBankPos = true;
			        break;
			    }
			}

		    // On GlobalMap, if any nearBankPosRules entry holds, the hero goes to
		    // GlobalMapSpawnPosition instead of a random point.
		    if (Application.loadedLevelName == "GlobalMap" && useBankPos)
			{
				Singleton<GameSettings>.Instance.SetGameStatus(GameStatus.HERO_SPAWN);
				hero.transform.position = Singleton<GameSettings>.Instance.GlobalMapSpawnPosition;
				GameEvents.PublishHeroStartPosition();
				yield break;
			}

			// Integer Random.Range excludes points.Count, so with 4 points the index is 0 to 3.
			int index = Random.Range(0, points.Count);
			
			if (debugIndex >= 0)
			{
				index = debugIndex;
			}

			Debug.Log("Hero spawn index " + index);

			Vector3 pos = points[index].position;
			
			
			GameManager.instance.SetGameStatus(GameStatus.HERO_SPAWN);
			hero.transform.position = new Vector3(pos.x, pos.y, hero.transform.position.z);

			GameEvents.PublishHeroStartPosition();
		}

		// Update is called once per frame
		void Update () {
		
		}
	}
}
