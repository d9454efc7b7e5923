using UnityEngine;
using System.Collections.Generic;

namespace RenleTra
{
	/// <summary>
	/// A police patrol route: its points in order and the cars that drive it.
	/// </summary>
	public class PatrolRoute : MonoBehaviour
	{
		public int routeId;
		public bool pingPong;
		public List<Transform> patrolPoints = new List<Transform>();

		private List<GameObject> _cars = new List<GameObject>();

		public void Register(GameObject car)
		{
			if (!_cars.Contains(car))
				_cars.Add(car);
		}

		public void UnRegister(GameObject car)
		{
			_cars.Remove(car);
		}

		/// <summary>
		/// Index of the patrol point nearest to pos, 0 when the route has none.
		/// </summary>
		public int GetClosestPatrolPoint(Vector3 pos)
		{
			int closest = 0;
			float closestSqr = Mathf.Infinity;
			for (int i = 0; i < patrolPoints.Count; i++)
			{
				float sqr = (patrolPoints[i].position - pos).sqrMagnitude;
				if (sqr < closestSqr)
				{
					closestSqr = sqr;
					closest = i;
				}
			}
			return closest;
		}
	}
}
