/*
 * Fills the Text component on this object with a localized label or header, picked by an inspector
 * enum. The text is chosen again on every OnEnable, so a panel that is hidden and shown again
 * re-reads values such as the saved hero level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleTra
{
	public class ChangeGUIText : MonoBehaviour {

		public enum TxtType
		{
			TXT_SELECT_POWER,
			TXT_NORMALMODE_HEROLEVEL,
			TXT_HARDMODE_HEROLEVEL,
			TXT_STAGES_HEADER,
			TXT_TALENTS,
			TXT_HARCOREGAME_CONGRATULATIONS
		}

		public TxtType txType;

		void OnEnable()
		{
			SelectText ();
		}

		void SelectText()
		{
			Text textField  = transform.GetComponent<Text>();
			switch (txType)
			{
			case TxtType.TXT_SELECT_POWER:
				textField.text = GameSettings.Instance.local.selectPower;
					break;
			case TxtType.TXT_NORMALMODE_HEROLEVEL:
				int heroLevel = SavesManager.GetHeroLevel();
				// Shows the saved level plus one in the format's first placeholder, e.g. a stored
				// 2 is displayed as 3.
				textField.text = string.Format(GameSettings.Instance.local.sp_heroLevel, (heroLevel+1));
					break;
			case TxtType.TXT_HARDMODE_HEROLEVEL:
				// Hard mode always shows level 1, whatever the saves hold.
				textField.text = string.Format(GameSettings.Instance.local.sp_heroLevel, 1);
					break;
			case TxtType.TXT_STAGES_HEADER:
				textField.text = GameSettings.Instance.local.stagesHeader;
				break;
			case TxtType.TXT_TALENTS:
				textField.text = GameSettings.Instance.local.headerTalents;
				break;
			case TxtType.TXT_HARCOREGAME_CONGRATULATIONS:
				textField.text = GameSettings.Instance.local.hardcoreCongratultations;
				break;
			}
		}

		// Use this for initialization
		void Start () {
			// Start runs after the first OnEnable, so on first activation the same text is set
			// twice.
			SelectText ();
		}
	}
}
