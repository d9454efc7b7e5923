/*
 * In Awake, replaces this object's sprite with a localized one picked by the inspector enum.
 */
using UnityEngine;

namespace RenleTra
{
	public class ChangeLocalSprite : MonoBehaviour {

		public enum SpriteType
		{
			TOWN_FOOD,
			TOWN_GASTRONOM,
			BANK_LONG,
			BANK_TALL
		}

		public SpriteType spriteType;

		void Awake()
		{
			// The cast requires the object's renderer to be a SpriteRenderer.
			SpriteRenderer sr = (SpriteRenderer)this.renderer;
			switch (spriteType)
			{
			case SpriteType.BANK_LONG:
				sr.sprite = GameSettings.Instance.local.bank_long;break;
			case SpriteType.BANK_TALL:
				sr.sprite = GameSettings.Instance.local.bank_tall;break;
			case SpriteType.TOWN_FOOD:
				sr.sprite = GameSettings.Instance.local.town_food;break;
			case SpriteType.TOWN_GASTRONOM:
				sr.sprite = GameSettings.Instance.local.town_gastronom;break;
			}
		}
	}
}
