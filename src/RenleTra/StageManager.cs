/*
 * Applies a selected stage's weapon, level and miniboss count to the running game once, until
 * Reset clears the loaded flag.
 */
using UnityEngine;


namespace RenleTra
{
	public static class StageManager
	{
		static bool _loaded = false;
		public static void Reset()
		{
			_loaded = false;
		}
		public static void LoadStageData(int selectedStage)
		{
			if (_loaded)
			{
				return;
			}
			Debug.Log("StageManager.LoadSelectedStage: " + selectedStage);
			StagesData.Stage stage = GetStageByIndex(selectedStage);
			LoadStageData(stage);
			// Only this overload sets the flag; calling the Stage overload directly lets later
			// loads apply again.
			_loaded = true;
		}

		public static void LoadStageData(StagesData.Stage stage)
		{
			if (_loaded)
			{
				return;
			}
			if (stage == null)
			{
				return;
			}
			GameManager.instance.heroWeaponUpgradeManager.SilenceCheckUpgradeWeapon(stage.weaponIndex,0);
			GamerController.Session.LifeLevels.SetNewCurrentLevel(stage.anarchyLevel);
			Singleton<GameSettings>.Instance.finishedBankCount = stage.minibossCount;
			Debug.Log("StageManager.LoadStageData: " + stage);
		}
		
		public static StagesData.Stage GetStageByIndex(int idx)
		{
			// Throws for an index outside the stages list.
			return Singleton<GameSettings>.Instance.GlobalParams.stagesData.stages[idx];
		}
	}
}
