/*
 * An editable asset that holds the game's UI strings, hint sound ids, town and bank sprites, and
 * per-weapon popup messages. The field initialisers are only defaults, and values saved in the
 * asset take their place. Strings containing {n} placeholders are composite-format templates for
 * callers to fill in.
 */
using UnityEngine;

namespace RenleTra
{
	public class Localization : ScriptableObject
	{
		[System.Serializable]
		public class NewWeaponPopup
		{
			[Multiline ()]
			public string msg;
			public int sound_id;
		}
		[Header ("New Weapon")]
		public NewWeaponPopup[] newWeaponPopups;

		[Header ("Sprites")]
		public Sprite town_food;
		public Sprite town_gastronom;
		public Sprite bank_long;
		public Sprite bank_tall;

		public string heroHp = "Жизнь:";
		public string shortHeroHp = "ХП:";

		public string heroLevel = "Уровень:";
		public string shortheroLevel = "УР:";

		public string heroKills = "Жертвы кризиса";
		public string shortheroKills = "ЖК:";

		public string anarchyLevel = "Уровень анархии";
		public string shortAnarchyLevel = "УА:";

		public string heroNewLevel = "Новый уровень {0}";

		// For STAGES window 
		public string stagesHeader = "ТЕЛЕПОРТАЦИЯ";

		// For TALENTS window 
		public string headerTalents = "TALENTS";

		/// <summary>
		/// {0} receives the number of points.
		/// </summary>
		public string pointsTalents = "You have {0} Talent Points";

		public string nextTalentPointsLevel = "Next Talent Point on Level {0}";

		[Header ("Hints")]
		public string hintPressSpace = "Жми пробел";
		public string hintNeedCar = "Нужна машина";
		public string hintGoToBank = "Погнали в банк";
		public string hintVictoryCray = "Вот тебе!";

		public int soundNeedCar_id = -1;
		public int soundGoToBank_id = -1;
		public int soundVictoryCray_id = -1;

		[Header ("GUI Text")]
		public string selectPower = "ВЫБЕРИТЕ МОЩНОСТЬ КРИЗИСА";
		public string sp_heroLevel = "Уровень: {0}";

		[Header ("WeaponNames")]
		public string[] w_names = new string[20];

		/// <summary>
		/// Takes three arguments: the info text, the anarchy level and the weapon. It uses
		/// rich-text color tags, which need a text component with rich text enabled.
		/// </summary>
		[Multiline ()]
		public string st_btn_tooltip = "INFO {0}\n\n" +
		"<color=grey>Anarchy level</color>\t <color=green>{1}</color>\n" +
		"<color=grey>Weapon </color>\t <color=green>{2}</color>";
                [Multiline ()]
                public string hardcoreCongratultations =
                "<size=24>Congratulations!</size>\nHey, you beat the hardcore mode! You are awesome gamer! I hope you really enjoyed this little adventure. See you in our next game!";

		[Header ("Buttons")]
		public string btxt_start_game = "НАЧАТЬ КРИЗИС";
		public string btxt_exit_game = "ВЫХОД";
		public string btxt_continue_game = "ПРОДОЛЖИТЬ";
		public string btxt_restart_game = "НАЧАТЬ ЗАНОВО";
		public string btxt_revive_hero = "ВОСКРЕСНУТЬ";

		// just the two Levels.
		public string btxt_power_0 = "Шо, опять?";
		public string btxt_power_1 = "Полный писец";

		// When LEVEL END and GAME OVER
		public string btxt_le_continue = "ПРОДОЛЖИТЬ";

		// When Select Stage
		public string btxs_stages_back = "НАЗАД";

		public string btxs_resetProgressTxt = "RESET PROGRESS";

		// Learn and Confirm Talents
		public string btxs_talentLearnTxt = "Learn";
		public string btxs_talentsConfirmTxt = "CONFIRM";
		public string btxs_talentsResetTxt = "RESET";


		[Header ("Level End")]
		public string le_headerTxt = "Уровень {0} пройден";

		/// <summary>
		/// {0,6} right-aligns the value in six characters; for example, 42 becomes four spaces
		/// followed by 42.
		/// </summary>
		public string le_txt02 = "Жертвы кризиса: \t\t\t{0,6}";

		public string le_txt03 = "Деньги: \t\t\t{0,6}";
	}
}
