/*
 * Each frame after GameManager is ready, tints the foreground renderer between two colours by the
 * hero's HP fraction. Color.Lerp clamps t, so 0 gives maxHealthColor and 1 gives minHealthColor.
 */
using UnityEngine;

namespace RenleTra
{
	public class HeroHealthBar : MonoBehaviour {
		
		public GameObject player;
       	public Transform foregroundSprite;
		
        public SpriteRenderer foregroundRenderer;

		public Color maxHealthColor = new Color(255/255f, 63/255f, 63/255f);
		public Color minHealthColor = new Color(64/255f, 137/255f, 255/255f);

		// Use this for initialization
		void Start () 
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
			if (!GameManager.instance.Inited)
				return;

			
			RPGAttribute hp = GameManager.instance.GetHeroAttribute(ERPGAttributeType.HP);

            foregroundRenderer.color = Color.Lerp(maxHealthColor, minHealthColor, hp.Percent01); 
		}
	}
}
