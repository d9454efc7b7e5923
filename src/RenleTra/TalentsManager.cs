using System.Collections.Generic;
using UnityEngine;

namespace RenleTra
{
	/// <summary>
	/// Keeps which talents of GlobalParams.talentsData are opened. The first one created stays across
	/// scene loads, since SavesManager.Load reads the saved talents only once; later copies remove
	/// themselves.
	/// </summary>
	public class TalentsManager : MonoBehaviour
	{
		private static TalentsManager instance;

		private readonly List<Talent> opened = new List<Talent>();

		public static TalentsManager Instance()
		{
			return instance;
		}

		void Awake()
		{
			if (instance != null && instance != this) {
				Destroy(gameObject);
				return;
			}
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy()
		{
			if (instance == this) {
				instance = null;
			}
		}

		public List<Talent> GetOnlyOpened()
		{
			return new List<Talent>(opened);
		}

		public void ResetData()
		{
			opened.Clear();
		}

		/// <summary>
		/// Opens the talent with this id; an opened or unknown id changes nothing.
		/// </summary>
		public void BuyTalent(int id)
		{
			if (opened.Exists(t => t.id == id)) {
				return;
			}
			Talent talent = Singleton<GameSettings>.Instance.GlobalParams.talentsData.talents.Find(t => t.id == id);
			if (talent == null) {
				Debug.LogWarning("TalentsManager.BuyTalent: no talent " + id);
				return;
			}
			opened.Add(talent);
		}
	}
}
