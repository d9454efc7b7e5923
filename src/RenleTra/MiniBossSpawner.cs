/*
 * Half a second after the scene starts, finds the mini-boss HUD health slider and spawns one
 * mini-boss chosen by how many banks are finished. The spawner then places the mini-boss by scene,
 * binds its health to the slider and points its TurnToTarget at the hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace RenleTra
{
	public class MiniBossSpawner : MonoBehaviour 
	{
		public Vector2 bankScene1Position;
		public Vector2 bankScene2Position;
		public Sprite bankomatRuines;
		public List<BankMiniBoss> spawnTable;
		public int destroyedSoundID = -1;

		private Slider hpBar;

		// Use this for initialization
		IEnumerator Start () 
		{
			yield return new WaitForSeconds(0.5f);
			FindBar(Singleton<GameSettings>.Instance.GlobalParams.miniBossHealthBar);
			DefineMiniBoss();
		}
		// FIND HP
		void FindBar(string b_name)
		{
			if(hpBar == null)
			{
				hpBar = GameManager.instance.FindHudSlider(b_name);
				Debug.Log("FindBar " + b_name + hpBar.name);
			}
		}
		private void DefineMiniBoss()
		{
			{
				var pos = bankScene2Position;
				// finishedBankCount indexes spawnTable directly, so 0 picks the first entry and
				// the table needs an entry for every count reached. The position stays
				// bankScene2Position unless the loaded level's name contains 1.
				var enemy = spawnTable[Singleton<GameSettings>.Instance.finishedBankCount];
				if(Application.loadedLevelName.Contains("1"))
				{
					pos = bankScene1Position;
				}
				SpawnMiniBoss(enemy.gameObject, pos);
			}
		}

		//  SPAWNING
		private void SpawnMiniBoss(GameObject enemyGO, Vector2 XY)
		{
			// Spawned at the origin; initPosition then moves it to XY.
			GameObject miniBoss = TrashMan.SafeSpawn(enemyGO, new Vector3(), new Quaternion());
			var boss = miniBoss.GetComponent<BankMiniBoss>();
			if(boss == null)
			{
				Debug.LogError("TrashMan cannot spawn enemy " + enemyGO.name);
				return;
			}

			boss.initPosition(new float[] {XY.x, XY.y});

			// Set hp bar

			boss.health.SetValueBar(hpBar);

			// Set target on Hero
			var smarter = boss.transform.GetComponent<TurnToTarget>();

			// Find hero GO
			smarter.target = GameManager.instance.hero.transform;
		}
		// Update is called once per frame
		void Update () {
		
		}

		void OnDisable()
		{
		}
	}
}
