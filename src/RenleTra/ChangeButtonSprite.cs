/*
 * On Start, gives a UI button the shared button sprite from the global parameters. It also sets
 * the button's child "Text" label to the localized string picked by the enum value chosen in the
 * inspector. Both are set once and are not refreshed afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleTra
{
	public class ChangeButtonSprite : MonoBehaviour {

		/// <summary>
		/// Unity serializes enum fields by their integer value, so inserting a member in the middle
		/// shifts which text buttons already placed in scenes select.
		/// </summary>
		public enum ButonTxtType
		{
			TXT_START_GAME,
			TXT_EXIT_GAME,
			TXT_CONTINUE_GAME,
			TXT_RESTART_GAME,
			TXT_REVIVE_HERO,
			TXT_POWER_0,
			TXT_POWER_1,
			TXT_ENDLEVEL_CONTINUE,
			TXT_STAGES_BACK,
			TXT_LEARN_TALENT,
			TXT_RESET_TALENTS,
			TXT_CONFIRM_TALENTS,
			TXT_RESET_SAVE
		}

		/// <summary>
		/// Chosen per button in the inspector; it decides which localization field the label
		/// receives.
		/// </summary>
		public ButonTxtType txType;

		// Use this for initialization
		void Start () {

			// Requires an Image component on the same GameObject; every button using this script
			// gets the same sprite from the global parameters.
			Image buttonImage = base.gameObject.GetComponent<Image> ();
			buttonImage.sprite = GameSettings.Instance.GlobalParams.button_image;


			//Text button text
			Text buttonText = transform.FindChild("Text").GetComponent<Text>();
			// Every enum value has a case here, each mapped to one field of the localization
			// object; a value without a case would leave the label's existing text in place.
			switch (txType)
			{
			case ButonTxtType.TXT_START_GAME:
					buttonText.text = GameSettings.Instance.local.btxt_start_game;
					break;
			case ButonTxtType.TXT_CONTINUE_GAME:
					buttonText.text = GameSettings.Instance.local.btxt_continue_game;
					break;
			case ButonTxtType.TXT_RESTART_GAME:
					buttonText.text = GameSettings.Instance.local.btxt_restart_game;
					break;
			case ButonTxtType.TXT_REVIVE_HERO:
					buttonText.text = GameSettings.Instance.local.btxt_revive_hero;
					break;
			case ButonTxtType.TXT_EXIT_GAME:
					buttonText.text = GameSettings.Instance.local.btxt_exit_game;
					break;
			case ButonTxtType.TXT_POWER_0:
					buttonText.text = GameSettings.Instance.local.btxt_power_0;
					break;
			case ButonTxtType.TXT_POWER_1:
					buttonText.text = GameSettings.Instance.local.btxt_power_1;
					break;
			case ButonTxtType.TXT_ENDLEVEL_CONTINUE:
					buttonText.text = GameSettings.Instance.local.btxt_le_continue;
					break;
			case ButonTxtType.TXT_STAGES_BACK:
					buttonText.text = GameSettings.Instance.local.btxs_stages_back;
					break;
			case ButonTxtType.TXT_RESET_TALENTS:
				buttonText.text = GameSettings.Instance.local.btxs_talentsResetTxt;
				break;
			case ButonTxtType.TXT_CONFIRM_TALENTS:
				buttonText.text = GameSettings.Instance.local.btxs_talentsConfirmTxt;
				break;
			case ButonTxtType.TXT_LEARN_TALENT:
				buttonText.text = GameSettings.Instance.local.btxs_talentLearnTxt;
				break;
			case ButonTxtType.TXT_RESET_SAVE:
				buttonText.text = GameSettings.Instance.local.btxs_resetProgressTxt;
				break;
			}//Text button text
		}
	}
}
