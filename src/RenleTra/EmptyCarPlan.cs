using UnityEngine;

namespace RenleTra
{
	/// <summary>
	/// The car profiles by appearance level: profiles[level].
	/// </summary>
	public class EmptyCarPlan : ScriptableObject
	{
		public EmptyCarProfile[] profiles;
	}
}
