/*
 * Plays a button click sound whose id comes from global settings, chosen by the button's kind;
 * Press is meant to be wired to the button's click.
 */
using UnityEngine;

namespace RenleTra
{
		public class BtnSound : MonoBehaviour
		{
				public enum BtnType
				{
						NORMAL,
						LEARN_TALENT
				}

				public BtnType btnType;

				public BtnSound() { }

				public void Press()
				{
						int id = -1;

						switch (btnType) {
						case BtnType.NORMAL:
								id = Singleton<GameSettings>.Instance.GlobalParams.normalBtnSoundId;
								break;

						case BtnType.LEARN_TALENT:
								id = Singleton<GameSettings>.Instance.GlobalParams.learnTalentSoundId;
								break;
						}

						// Negative ids mean silence.
						if (id >= 0)
								SoundManager.instance.PlaySelfSound(id);
				}
		}
}
