/*
 * Runs the configured waves one after another once the game manager reports it is initialised,
 * polling every 0.05 s until then. Each wave waits its delay, then for modifyDuration seconds
 * checks the session's current LifeLevel once a second. Whenever the level index rises above the
 * last one the wave saw, the wave rescales or restores that level's enemy cap. A wave ends early
 * if no current level exists, and the next wave then starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra
{
	[System.Serializable]
	public class Wafe
	{
		public float delay;

		public enum ModifyCountType {APPLY_COEFFICIENT, RESTORE_NORMAL};
		public ModifyCountType modifyType;

		public int id;
		public float coeff = 1f;
		public float modifyDuration = 100f;
	}

	public class LevelWaves : MonoBehaviour
	{
		public List<Wafe> waves;

		LifeLevels levels;

		/// <summary>
		/// Restoring before scaling makes the coefficient apply to the level's original cap rather
		/// than stack on an earlier change. For example, an original cap of 20 with coeff 1.5 gives
		/// 30, even if an earlier wave had set it to 10.
		/// </summary>
		void ModifyLevel (LifeLevel l, Wafe w)
		{
			switch (w.modifyType) {
			case Wafe.ModifyCountType.APPLY_COEFFICIENT:
				l.RestoreMaxEnemies ();
				l.TempModifyMaxEnemies (Mathf.RoundToInt (l.maxEnemies * w.coeff));
				break;
			case Wafe.ModifyCountType.RESTORE_NORMAL:
				l.RestoreMaxEnemies ();
				break;
			}
		}

		IEnumerator ProcessWave (Wafe w)
		{
			if (Singleton<GameSettings>.Instance.GlobalParams.showDebugPanel) {
				GameManager.instance.debugInfo.ShowDebugLine (DebugInfo.DebugInfoType.WAVE_INFO, "WAVE: " + w.id + ", coef: " + w.coeff + ", delay: " + w.delay);
			}

			yield return new WaitForSeconds (w.delay);

			levels = GamerController.Session.LifeLevels;

			float startTime = Time.time;

			LifeLevel levelData = null;
			int lastLevel = -1;
			// A duration of zero would skip the loop entirely. The 0.1 floor guarantees at least
			// one pass, so the level is modified at least once. The clamped value is written back
			// into the wave object.
			if (w.modifyDuration < 0.1f) {
				w.modifyDuration = 0.1f;
			}
			while (Time.time - startTime < w.modifyDuration) 
			{
				levelData = levels.GetCurrentLevelData ();
				if (Singleton<GameSettings>.Instance.GlobalParams.showDebugPanel) {				
					GameManager.instance.debugInfo.ShowDebugLine (DebugInfo.DebugInfoType.WAVE_INFO, "WAVE: " + w.id + ", coef: " + w.coeff + " " + (Time.time - startTime).ToString ("F2") + "\\" + w.modifyDuration);
				}

				if (levelData == null) {
					yield break;
				}

				// Starting lastLevel at -1 makes the first level seen always qualify. Later passes
				// only act when the level has advanced, so the modification is not reapplied every
				// second.
				if (levelData.level > lastLevel) {
					lastLevel = levelData.level;
					ModifyLevel (levelData, w);
				}
				yield return new WaitForSeconds (1f);
			}
			Debug.Log ("end wave");
		}

		IEnumerator WaitGameManager ()
		{
			while (!GameManager.instance.Inited) {
				yield return new WaitForSeconds (0.05f);
			}
		}

		IEnumerator Start ()
		{
			yield return StartCoroutine (WaitGameManager ());

			foreach (Wafe w in waves) {
				yield return StartCoroutine (ProcessWave (w));
			}
		}	

	}
}
