using System;

namespace RenleTra
{
	[Serializable]
	public class Talent
	{
		// Saved by SavesManager for each opened talent.
		public int id;
	}
}
