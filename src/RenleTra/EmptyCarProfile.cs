using UnityEngine;

namespace RenleTra
{
	/// <summary>
	/// The car of one appearance level: its hp, its press damage and the sprites of its damage
	/// states (above 66%, above 33%, below).
	/// </summary>
	[System.Serializable]
	public class EmptyCarProfile
	{
		public float hp;
		public float pressCarDamage;
		public Sprite state60;
		public Sprite state30;
		public Sprite state10;
	}
}
