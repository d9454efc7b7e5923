using System;

namespace RenleTra
{
	/// <summary>
	/// Options that differ between the normal and the hardcore game (GlobalParams holds one of each).
	/// </summary>
	[Serializable]
	public class DifficultyOptions
	{
		// The hero starts on the global map at GlobalMapSpawnPosition when any of these holds.
		public GameRules[] nearBankPosRules;
		// Save when the bank's mini-boss dies (TutorState03).
		public bool autoSaveOnMidbosDead;
		// Save when the step after the mini-boss's death begins (TutorState03a).
		public bool autoSaveAfterMidibosDead;
	}
}
