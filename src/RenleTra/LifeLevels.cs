/*
 * Drives enemy spawning through an ordered list of stages. LifeLevels picks the starting stage
 * from saved state or the stage data, initialises every LifeLevel, and moves to the next one each
 * frame once the current one's duration runs out. The last stage never advances. Each LifeLevel
 * paces spawns in one of two ways: fixed bursts of maxEnemies spawns followed by an idle pause,
 * or, when autoIntensity is enabled, a SpawnIntensity ramp that keeps raising the cap and
 * shortening the interval. It also picks which prefab to spawn by weighted chance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenleTra
{
	[Serializable]
	public class SpawnIntensity
	{
		public bool enabled;
		public float changeInterval = 5f;
		public int incrementMobCount = 1;
		public float decrementSpawnTime = 0.5f;

		public int maxEnemies = 100;
		public float minSpawnInterval = 0.5f;

		public int startMaxEnemies = 1;
		public float startSpawnInterval = 10f;

		[HideInInspector]
		public int curMaxEnemies = 1;
		[HideInInspector]
		public float curSpawnInterval = 10f;

		float timeIntensity;
		float timeSpawn;

		public void Init ()
		{
			timeIntensity = 0;
			timeSpawn = 0;
			curMaxEnemies = startMaxEnemies;
			curSpawnInterval = startSpawnInterval;
		}

		/// <summary>
		/// The bound is checked before the step is added, so a value can pass its bound by up to
		/// one step. For example, an interval of 10 with a decrement of 0.5 and a minimum of 0.5
		/// reaches 0.5 after 19 changes and then stops.
		/// </summary>
		void ChangeIntensity ()
		{
			if (curMaxEnemies < maxEnemies) {
				curMaxEnemies += incrementMobCount;
			}
			if (curSpawnInterval > minSpawnInterval) {
				curSpawnInterval -= decrementSpawnTime;
			}
			Debug.Log ("ChangeIntensity curMaxEnemies: " + curMaxEnemies + " curSpawnInterval: " + curSpawnInterval);
		}

		/// <summary>
		/// Must be called once per frame, because it accumulates Time.deltaTime. Returns true only
		/// on the frame when the intensity changed.
		/// </summary>
		public bool CheckTime ()
		{
			if (!enabled) {
				return false;
			}
			timeIntensity += Time.deltaTime;
			if (timeIntensity > changeInterval) {
				timeIntensity = 0;	
				ChangeIntensity ();
				return true;
			} 
			return false;
		}

		public bool CheckTimeSpawn ()
		{
			timeSpawn += Time.deltaTime;

			if (timeSpawn > curSpawnInterval) {
				timeSpawn = 0;
				return true;
			} else {
				return false;
			}
		}
	}

	[Serializable]
	public class EnemySpawnInfo
	{		
		public GameObject enemyPrefab;
		public float spawnChance = 100;
	}

	[Serializable]
	public class LifeLevel
	{
		public float TimeIdle
		{
			get
			{ 
				return GetTimeIdle ();
			}
		}

		/// <summary>
		/// Once the idle counter has passed idle_time, this reports 0. TimeIdle therefore shows
		/// elapsed time only while a pause is in progress.
		/// </summary>
		private float GetTimeIdle()
		{
			float result = _timeIdle;
			if (_timeIdle > idle_time) {
				result = 0;
			}

			return result;
		}		

		public int maxEnemies;
		public float respawn_time;
		public float idle_time;
		public float duration;

		public SpawnIntensity autoIntensity;

		[HideInInspector]
		public float levelTime;
		[HideInInspector]
		public int level;

		public List<EnemySpawnInfo> enemyInfos;

		float _timeIdle = 100;
		float _respawn_timer;

		// For tutorial 
		int origMax;

		bool _lastLevel;

		int respawn_count;

		// For tutorial level
		public void TempModifyMaxEnemies (int newMax)
		{
			maxEnemies = newMax;
		}

		// For tutorial level
		public void RestoreMaxEnemies ()
		{
			maxEnemies = origMax;
		}

		void CheckInfos ()
		{
			foreach (var info in enemyInfos) {
				if (info.enemyPrefab == null) {
					Debug.LogError ("LiveLevel error in level:" + level + " prefab cannot be null");
					continue;					
				}

				if (info.spawnChance <= 0 || info.spawnChance > 100) {
					Debug.LogError ("LiveLevel error in level:" + level + " spawnChance is out range: [0..100]");
					continue;										
				}

				if (info.enemyPrefab.GetComponent<BaseEnemy> () == null) {
					Debug.LogError ("LiveLevel error in level:" + level + " prefab " + info.enemyPrefab.name + " is not enemy");
					continue;					
				}
			}
		}

		/// <summary>
		/// Setting _timeIdle to idle_time means the first IsRespawnTime call is already past the
		/// pause, so spawning starts without an initial wait. origMax is captured here, so
		/// RestoreMaxEnemies returns to the inspector value only after this call. A missing
		/// duration becomes respawn_time * maxEnemies + 2; for example, 2 s * 5 + 2 = 12 s.
		/// </summary>
		public void InitLevel (int l, bool last)
		{
			_timeIdle = idle_time;
			level = l;
			_lastLevel = last;
			CheckInfos ();
			origMax = maxEnemies;

			if (duration <= 0) {
				duration = respawn_time * maxEnemies + 2;
			}
		}

		public bool IsLastLevel ()
		{
			return _lastLevel;
		}

		/// <summary>
		/// The cheat cap uses integer division. A cap of 25 allows 2 enemies, and any cap below 10
		/// allows none.
		/// </summary>
		public bool CheckMaxEnemies (int total)
		{			
			if (Singleton<GameSettings>.Instance.cheat_codes.easy_enemies == GameSettings.CheatCodes.EasyEnemyType.FEW) {
				return (total < maxEnemies / 10);
			}

			if (autoIntensity.enabled) {
				return (total < autoIntensity.curMaxEnemies);
			}

			return (total < maxEnemies);
		}

		/// <summary>
		/// Adds the frame time on every call, so it must be called exactly once per frame for
		/// levelTime to match real time.
		/// </summary>
		public bool IsEndDuration ()
		{
			levelTime += Time.deltaTime;

			return (levelTime >= duration);		
		}

		/// <summary>
		/// In burst mode, one spawn happens every respawn_time until maxEnemies spawns have
		/// occurred. Then _timeIdle is zeroed to pause for idle_time. For example, with 5 spawns, 2
		/// s and 10 s: five spawns about 2 s apart, then a 10 s gap. _respawn_timer keeps counting
		/// during the pause, so the first spawn afterwards fires at once.
		/// </summary>
		public bool IsRespawnTime ()
		{

			if (autoIntensity.enabled) {
				autoIntensity.CheckTime ();
				return autoIntensity.CheckTimeSpawn ();
			}

			_respawn_timer += Time.deltaTime;

			_timeIdle += Time.deltaTime;
			if (_timeIdle < idle_time) {


				return false;
			}

			if (_respawn_timer > respawn_time) {				
				_respawn_timer = 0;
				respawn_count++;
				if (respawn_count >= maxEnemies) {
					respawn_count = 0;
					_timeIdle = 0;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Walks the list in order and rolls 0 to 99 for each entry. The first entry whose chance
		/// beats its roll wins, so earlier entries take priority, and a chance of 100 always wins.
		/// For example, chances [30, 100] pick the first entry about 30% of the time. If every roll
		/// fails, the entry with the highest chance is returned, the earliest one on ties.
		/// </summary>
		int SearchRandomIndex2 ()
		{
			int rand;

			float maxChance = -1;
			int maxIndex = -1;
			for (int i = 0; i < enemyInfos.Count; i++) {
				EnemySpawnInfo info = enemyInfos [i];

				rand = UnityEngine.Random.Range (0, 100);

				if (info.spawnChance > maxChance) {
					maxChance = info.spawnChance;
					maxIndex = i;
				}

				if (rand < info.spawnChance) {
					return i;
				}
			}
			return maxIndex;
		}

		/// <summary>
		/// Picks random entries up to maxIterations times, each accepted with its own chance.
		/// Returns -1 if none is accepted.
		/// </summary>
		int SearchRandomIndex (int maxIterations)
		{
			int rand;
			int index = 100;

			for (int i = 0; i < maxIterations; i++) {

				index = UnityEngine.Random.Range (0, enemyInfos.Count);

				EnemySpawnInfo info = enemyInfos [index];

				rand = UnityEngine.Random.Range (0, 100);

				if (rand < info.spawnChance) {
					return index;
				}
			}
			return -1;
		}

		public string RandomedEnemyName ()
		{	
			if (enemyInfos == null || enemyInfos.Count <= 0) {
				Debug.LogError ("LifeLevels:enemyInfos cannot be empty. level: " + level);
				return null;
			}

			// A negative index falls back to the first entry.
			int index = SearchRandomIndex2 ();
			if (index < 0) {
				Debug.LogWarning("SearchRandomIndex not founded index");
				index = 0;
			}				

			return enemyInfos [index].enemyPrefab.name;
		}
	}

	public class LifeLevels : MonoBehaviour
	{

		public List<LifeLevel> levels;

		int currentLevel;		

		float currentTime;

		bool _inited;

		bool _stop;

		public bool Stopped
		{
			get
			{
				return _stop;
			}
		}

		public void StopTimer ()
		{
			_stop = true;
		}

		public void ResumeTimer ()
		{
			_stop = false;
		}

		public bool IsInited ()
		{
			return _inited;
		}

		public void SaveData ()
		{			
			if (levels == null || currentLevel >= levels.Count) {
				return;
			}
			Debug.Log ("SaveData");
			Singleton<GameSettings>.Instance.currentLevel = currentLevel;
			Singleton<GameSettings>.Instance.currentTotalTime = currentTime;

			Singleton<GameSettings>.Instance.currentLevelTime = levels [currentLevel].levelTime;
		}

		/// <summary>
		/// _inited is cleared first so Update does nothing until loading completes. A null stage or
		/// an out-of-range index leaves it cleared. A started session resumes the saved index,
		/// otherwise the stage's anarchyLevel is used. Only the current level gets its saved
		/// levelTime back.
		/// </summary>
		public void LoadData (StagesData.Stage stageData, bool isSessionStarted)
		{
			_inited = false;

			if (stageData == null)
				return;

			currentLevel = isSessionStarted ? Singleton<GameSettings>.Instance.currentLevel : stageData.anarchyLevel;

			if (levels == null || currentLevel >= levels.Count) {
				return;
			}
									
			currentTime = Singleton<GameSettings>.Instance.currentTotalTime;

			levels [currentLevel].levelTime = Singleton<GameSettings>.Instance.currentLevelTime;

			if (levels == null) {
				Debug.LogError ("levels cant be null");
				return;
			}

			for (int i = 0; i < levels.Count; i++) {
				levels [i].InitLevel (i, (i + 1) == levels.Count);
			}

			_inited = true;
		}

		public LifeLevel GetCurrentLevelData ()
		{
			if (levels == null || currentLevel >= levels.Count) {
				return null;
			}
			return levels [currentLevel];
		}

		/// <summary>
		/// There is no bounds check. An index at or past the end makes GetCurrentLevelData return
		/// null and makes Update skip.
		/// </summary>
		public void SetNewCurrentLevel (int newLevel)
		{
			currentLevel = newLevel;
		}		

		void Update ()
		{
			if (!IsInited ()) {
				return;
			}

			if (levels == null || currentLevel >= levels.Count) {
				return;
			}		

			if (_stop) {
				return;
			}

			currentTime += Time.deltaTime;

			// Each cheat flag is cleared after use, so every request moves exactly one level,
			// clamped to the list.
			if (Singleton<GameSettings>.Instance.cheat_codes.next_anarchy_level) {
				currentLevel++;
				if (currentLevel >= levels.Count) {
					currentLevel = levels.Count - 1;
				}
				Singleton<GameSettings>.Instance.cheat_codes.next_anarchy_level = false;
			}

			if (Singleton<GameSettings>.Instance.cheat_codes.prev_anarchy_level) {
				currentLevel--;
				if (currentLevel < 0) {
					currentLevel = 0;
				}
				Singleton<GameSettings>.Instance.cheat_codes.prev_anarchy_level = false;
			}

			// Returning here means the last level's levelTime stops growing. currentLevel
			// therefore never moves past Count - 1 by duration.
			if (levels [currentLevel].IsLastLevel ()) {
				return;
			}

			if (levels [currentLevel].IsEndDuration ()) {
				currentLevel++;
			}
		}
	}
}
