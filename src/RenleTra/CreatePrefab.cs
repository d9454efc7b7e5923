/*
 * Spawns prefab at this object's position with no rotation, either once in Awake or on enables, as
 * createType selects.
 */
using UnityEngine;

namespace RenleTra
{
	public class CreatePrefab : MonoBehaviour
	{
		public GameObject prefab;

		public enum CreateType
		{
			ON_SECONDENABLE = 0,
			ON_ENABLE,
			ON_AWAKE 
		}

		public CreatePrefab.CreateType createType;

		private int _cntEnabled;

		public CreatePrefab ()
		{
			
		}

		void Awake()
		{
			_cntEnabled = 0;
			if (createType == CreateType.ON_AWAKE)
			{
				Instantiate (prefab, transform.position, Quaternion.identity);
			}
		}

		void Creating ()
		{
			Instantiate (prefab, transform.position, Quaternion.identity);
		}

		void OnEnable ()
		{
			_cntEnabled++;
			// ON_SECONDENABLE skips only the first enable, so it spawns on the second and each
			// later enable; ON_ENABLE spawns on every enable, always after 0.05 seconds.
			if (createType == CreateType.ON_SECONDENABLE &&  _cntEnabled <= 1) {
				return;
			}
			if (createType == CreateType.ON_ENABLE || createType == CreateType.ON_SECONDENABLE) {
				Invoke ("Creating", 0.05f);
			}

		}
	}
}
