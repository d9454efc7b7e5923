/*
 * Spawns patrol enemies along patrol routes. Init starts a coroutine that waits 1s and picks the
 * normal or hardcore RouteMap by difficulty. Every 5s it then checks each route in that map, and a
 * route with no live enemy gets a new group. FindInfo picks the enemy set for the current life
 * level. SpawnEnemies instantiates the enemies on the route's points and records them in
 * _spawnedEnemies by routeId, which the next check reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenleTra
{
	[System.Serializable]
	public class PatrolEnemyInfo
	{
		public int anarchyLevel; //все не четные, это когда полицию побили
		public EnemySpawnInfo[] spawnInfo;
	}

	[System.Serializable]
	public class RouteData
	{
		public int routeId;
		public PatrolEnemyInfo[] patrolEnemyInfo;
	}

	public class RouteMap : ScriptableObject
	{
		public RouteData[] maps;
	}

	public class Router : MonoBehaviour
	{
		[Header("Routs")]
		public RouteMap normalRouteMap;
		public RouteMap hardcoreRouteMap;

		public PatrolRoute[] routs;

		private RouteMap _curRouteMap;
		private bool _canSpawn;
		private Dictionary<int, List<BaseEnemy>> _spawnedEnemies = new Dictionary<int, List<BaseEnemy>>();

		IEnumerator DelayedInit()
		{
			_canSpawn = false;

			yield return new WaitForSeconds(1);

			Debug.Log("Router DelayedInit", this);
			
			_curRouteMap = normalRouteMap;
				
			if (GamerController.Session.Difficulty == GameSettings.EGameDifficulty.HARDCORE)
			{ 
				_curRouteMap = hardcoreRouteMap;
			}

			if (_curRouteMap == null)
			{
				Debug.LogError("Route Map is null");
				yield break;
			}

			_canSpawn = true;

			bool ok = true;
			// Loops for the life of the component. A missing RouteMap stops the coroutine before
			// this point.
			while (ok)
			{
				if (_canSpawn)
				{
					CheckSpawn();
				}
				
				yield return new WaitForSeconds(5);
			}
			
			
		}

		/// <summary>
		/// A route counts as occupied only if some recorded enemy is non-null and active. Destroyed
		/// or deactivated enemies count as gone.
		/// </summary>
		private bool CheckSpawnRoute(int routeId)
		{
			List<BaseEnemy> rdata;

			if (_spawnedEnemies.TryGetValue(routeId, out rdata))
			{
				if (rdata == null)
					return false;

				if (rdata.Count == 0)
					return false;

				foreach (BaseEnemy be in rdata)
				{
					if (be != null && be.gameObject.activeSelf)
						return true; 
				}
			}

			return false;
		}

		private void CheckSpawn()
		{
			
			foreach (RouteData v in _curRouteMap.maps)
			{
				if (!CheckSpawnRoute(v.routeId))
				{
					SpawnMap(v);
				}
			}
		} 

		/// <summary>
		/// The list for a route is created on its first spawn and then only appended to.
		/// </summary>
		void AddSpawn(int routeId, BaseEnemy enemy)
		{
			List<BaseEnemy> rdata;

			if (!_spawnedEnemies.TryGetValue(routeId, out rdata))
			{
				rdata = new List<BaseEnemy>();
				_spawnedEnemies.Add(routeId, rdata);
			}

			rdata.Add(enemy);

		}

		public void Init()
		{
			StartCoroutine(DelayedInit());
		}

		/// <summary>
		/// Returns the first route with a matching id, or null when none matches.
		/// </summary>
		private PatrolRoute FindPatrolRoute(int id)
		{
			foreach (var route in routs)
			{
				if (route.routeId == id)
				{
					return route;
				}
			}
			return null;
		}

		/// <summary>
		/// Reads entries in order and keeps the last one whose anarchyLevel is at or below the
		/// current life level, stopping at the first higher one. With levels 0, 2, 4 and life level
		/// 3 it returns the entry for 2. Below the first entry it returns null, and SpawnMap logs
		/// an error.
		/// </summary>
		private PatrolEnemyInfo FindInfo(RouteData map)
		{
			LifeLevel level = GamerController.Session.LifeLevels.GetCurrentLevelData();
			
			int iLifeLevel = level.level;

			PatrolEnemyInfo patrolEnemyInfo = null;

			foreach (var vi in map.patrolEnemyInfo)
			{
				if (iLifeLevel >= vi.anarchyLevel)
				{
					patrolEnemyInfo = vi;
				}
				if (iLifeLevel < vi.anarchyLevel)
				{
					return patrolEnemyInfo;
				}
			}

			return patrolEnemyInfo;
		}

		void SpawnEnemies(PatrolEnemyInfo info, PatrolRoute route)
		{
			// Enemies go on consecutive points starting at a random one. Spawns past the last
			// point, or closer than minSpawnDist to the hero, are skipped. With 5 points, start 3
			// and 4 enemies, at most 2 spawn, at points 3 and 4.
			int rnd = UnityEngine.Random.Range(0, route.patrolPoints.Count); 
			
			Transform pos = route.patrolPoints[rnd];
		
			foreach (var v in info.spawnInfo)
			{
				// Checked before indexing, so consecutive points never run past the end of the
				// list.
				if (rnd >=route.patrolPoints.Count)
					break;
				
				pos = route.patrolPoints[rnd];

				rnd++;
				
				if (Vector3.Distance(pos.position, GameManager.instance.hero.transform.position) < Singleton<GameSettings>.Instance.GlobalParams.minSpawnDist)
					continue;

				// The prefab must carry PatrolCar and BaseEnemy components, as both are used
				// without null checks.
				GameObject go = (GameObject)Object.Instantiate (v.enemyPrefab,pos.position,Quaternion.identity);
				
				PatrolCar pc = go.GetComponent<PatrolCar>();
				// As every spawner does, so that an Enemy starts at its full health.
				pc.GetComponent<BaseEnemy>().initPosition(new float[] { pos.position.x, pos.position.y });

				pc.Init(route);
				
				AddSpawn(route.routeId, pc.GetComponent<BaseEnemy>());
			}
		}

		void SpawnMap(RouteData map)
		{
			Debug.Log("SpawnMap routeId " + map.routeId); 
			
			PatrolRoute route = FindPatrolRoute(map.routeId);
			if (route == null)
			{
				Debug.LogError("route " + map.routeId + " cant find");
				return;
			}


			PatrolEnemyInfo info = FindInfo(map); 
			if (info == null)
			{
				Debug.LogError("info " + map.routeId + " cant find");
				return;
			}

			SpawnEnemies(info, route);

		}

		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}
