using UnityEngine;

namespace RenleTra
{
	/// <summary>
	/// A parked car (tagged EmptyCar) that the hero may take once his level reaches
	/// levelAppearence; hp and pressCarDamage carry over into the hero's car.
	/// </summary>
	public class EmptyCar : MonoBehaviour
	{
		public int levelAppearence;
		public float pressCarDamage;
		public float hp;

		public static bool IsCheckLevel(int levelAppearence)
		{
			return GamerController.Session.Level >= levelAppearence;
		}

		/// <summary>
		/// Turns a car the hero has just left into a parked one that keeps his car's state.
		/// </summary>
		public void MakeExitngEmptyCar(float hp, int levelAppearance, float pressDamage)
		{
			this.hp = hp;
			levelAppearence = levelAppearance;
			pressCarDamage = pressDamage;
		}
	}
}
