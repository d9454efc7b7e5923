/*
 * Keeps hero progress in PlayerPrefs: level, XP, the highest count of finished banks, and the ids
 * of opened talents. The talents are stored as a count plus keys TALENT_ID0, TALENT_ID1 and so on.
 * Load applies this data to a session and the talent manager only once, until Reset or SoftReset
 * clears the _loaded guard.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RenleTra
{
	public static class SavesManager
	{

		const string HERO_LEVEL = "HERO_LEVEL";
		const string HERO_XP = "HERO_XP";
		const string OPEN_STAGES = "OPEN_STAGES";
		const string OPEN_TALENTS = "OPEN_TALENTS";
		const string TALENT_ID = "TALENT_ID";
		const string VERSION = "VERSION";		
		const string version_id = "2.0";

		static bool _loaded = false;

		/// <summary>
		/// Talent id keys are left in place, but a count of 0 makes Load ignore them.
		/// </summary>
		public static void Reset()
		{
			PlayerPrefs.SetString (VERSION, version_id);
			PlayerPrefs.SetInt (HERO_LEVEL, 0);
			PlayerPrefs.SetInt (HERO_XP, 0);
			PlayerPrefs.SetInt (OPEN_STAGES, 0);
			PlayerPrefs.SetInt (OPEN_TALENTS, 0);
			_loaded = false;
		}

		public static void SoftReset()
		{
			_loaded = false;
		}

		public static void Save(GamerSession session)
		{
			if (session == null) {
				return;
			}
			Debug.Log ("** SAVE **");
			PlayerPrefs.SetString (VERSION, version_id);
			PlayerPrefs.SetInt (HERO_LEVEL, session.Level);
			PlayerPrefs.SetInt (HERO_XP, session.Exp);

			// Only greater then loaded value
			if (Singleton<GameSettings>.Instance.finishedBankCount > GetOpenStages()) {
				PlayerPrefs.SetInt (OPEN_STAGES, Singleton<GameSettings>.Instance.finishedBankCount);
			}

			List<Talent> info = TalentsManager.Instance ().GetOnlyOpened ();
			PlayerPrefs.SetInt (OPEN_TALENTS, info.Count);

			// Higher indices left over from an earlier, longer save stay stored, but Load reads
			// only count entries.
			for (int i = 0; i < info.Count; i++) 
			{
				Talent t = info [i];
				PlayerPrefs.SetInt (TALENT_ID + i.ToString (), t.id);
			}
			Debug.Log ("SavesManager.Save: done");
		}

		public static int GetHeroLevel()
		{
			return PlayerPrefs.GetInt (HERO_LEVEL, 0);
		}

		public static int GetOpenStages()
		{
			return PlayerPrefs.GetInt (OPEN_STAGES, 0);
		}

		public static void Load(GamerSession session)
		{
			if (_loaded) {
				return;
			}
			if (session == null) {
				return;
			}
			Debug.Log ("** LOAD **");

			string savedVersion = PlayerPrefs.GetString (VERSION, "0");
			// On a mismatch, level and XP are still read, but talents are skipped below.
			if(savedVersion != version_id)
			{
				Debug.LogWarning("version error");
			}
			int level = PlayerPrefs.GetInt (HERO_LEVEL, 0);
			int heroXp = PlayerPrefs.GetInt (HERO_XP, 0);
			// Level is only restored together with positive XP. A saved level of 3 with 0 XP
			// starts at level 0.
			if (heroXp > 0) {
				session.SetLevelAndExp (level, heroXp);
			
				// Full HP Heal
				RPGAttribute att = GameManager.instance.GetHeroAttribute (ERPGAttributeType.HP);
				att.HealFull ();
			} else {
				session.SetLevelAndExp (0);
			}

			// Reset Talent ManagerData
			TalentsManager.Instance ().ResetData ();

			int count = PlayerPrefs.GetInt (OPEN_TALENTS, 0);

			if (savedVersion == version_id) {
				for (int i = 0; i < count; i++) {
					int id = PlayerPrefs.GetInt (TALENT_ID + i.ToString (), 0);
					TalentsManager.Instance ().BuyTalent (id);
				}
			}

			// Set only after a full load. The early returns for null leave it false so a later
			// call can retry.
			_loaded = true;
		}


	}
}
