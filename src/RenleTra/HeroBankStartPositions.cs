/*
 * Moves the hero to a start point whose enterType equals GameSettings.bankEnter, choosing at
 * random when several match. Start waits one frame before choosing. If no point matches, it logs
 * an error and leaves the hero where it is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RenleTra
{
	[System.Serializable]
	public class BankStartPoint
	{
		public BankEnterType	enterType;
		public Transform		heroPosition;
	}

	public class HeroBankStartPositions : MonoBehaviour
	{

		public List<BankStartPoint> bankStartPoints;
		public Transform hero;

		public Transform GetHeroPoint()
		{

			List<BankStartPoint> useBankPints = new List<BankStartPoint>();

			foreach (BankStartPoint bankStartPoint in bankStartPoints)
			{

				if (Singleton<GameSettings>.Instance.bankEnter == bankStartPoint.enterType)
				{
					Debug.Log("bankEnter " + Singleton<GameSettings>.Instance.bankEnter + " point: " +bankStartPoint);
					useBankPints.Add(bankStartPoint);
				}
			}

			if (useBankPints.Count == 0)
				return null;

			// The integer Random.Range excludes its upper bound, so with 3 matching points r is 0,
			// 1 or 2.
			int r = Random.Range(0, useBankPints.Count);

			BankStartPoint useBankPoint = useBankPints[r];

			return useBankPoint.heroPosition;
		}

		
		
		private IEnumerator WaitGameManager()
		{
			while (!GameManager.instance.Inited)
			{
				yield return new WaitForSeconds(0.05f);
			}
		}



		IEnumerator Start ()
		{
			yield return 0;
		
			Transform heroPoint = GetHeroPoint();

			Debug.Log("start bank " + heroPoint);

			if (heroPoint == null)
			{
				Debug.LogError("Position for her is not founded");
				yield break;
			}

			// Only x and y are taken from the point, and the hero keeps its own z.
			hero.position = new Vector3(heroPoint.position.x, heroPoint.position.y, hero.transform.position.z);

			yield return new WaitForSeconds(0);
		}

		// Update is called once per frame
		void Update () {
		
		}
	}
}
