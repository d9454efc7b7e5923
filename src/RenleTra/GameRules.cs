using System;

namespace RenleTra
{
	/// <summary>
	/// A rule that holds while the game is in the given status, e.g. EXIT_FROM_BANK when the hero
	/// comes back to the global map from a bank. A list of rules holds when any one of them does.
	/// </summary>
	[Serializable]
	public class GameRules
	{
		public GameStatus gameStatus;

		public bool IsTrueRules()
		{
			return Singleton<GameSettings>.Instance.gameStatus == gameStatus;
		}
	}
}
