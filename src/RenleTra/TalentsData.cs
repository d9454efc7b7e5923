using System.Collections.Generic;
using UnityEngine;

namespace RenleTra
{
	/// <summary>
	/// The talents that can be bought (GlobalParams.talentsData).
	/// </summary>
	public class TalentsData : ScriptableObject
	{
		public List<Talent> talents = new List<Talent>();
	}
}
