using System;
using UnityEngine;
using UnityEngine.UI;

namespace RenleTra
{
	/// <summary>
	/// The talents popup. Its confirm button appears delay seconds after Init and hands the press
	/// to onPressConfirm.
	/// </summary>
	public class TalentsPanelUI : MonoBehaviour
	{
		public Button confirmButton;

		public Action onPressConfirm;

		public void Init(float delay)
		{
			confirmButton.gameObject.SetActive(false);
			Invoke("ShowConfirmButton", delay);
		}

		void ShowConfirmButton()
		{
			confirmButton.gameObject.SetActive(true);
		}

		public void PressConfirmButton()
		{
			if (onPressConfirm != null) {
				onPressConfirm();
			}
		}
	}
}
