/*
 * Routes damage to the hero. In a car it goes to HeroCar. On foot it reduces HP and opens a window
 * of invulnerability, the good time, during which the hero and legs sprites blink. Every hit also
 * activates a screen overlay that Update flashes and then fades out. Start waits for GameManager
 * and caches the overlay image and sprites, which Update needs. When HP drops below 0.01, HeroDie
 * runs the death sequence once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RenleTra
{
	public class HeroHealth : MonoBehaviour
	{
		public int heroDeadSound_id;
		public int heroHitSound_id;
		public int heroHit30Sound_id;
		
		public int heroCarHitSound_id;

	    public Image damageImage;           // An image to overlay on the screen when the player gets damaged.

	     public float flashSpeed = 5f;                               // The speed the damageImage will fade at.
	     public Color flashColour = new Color(1f, 0f, 0f, 0.25f);    // The colour the damageImage is set to, to flash.
		public Color carFlashColour = new Color(0.25f, 0.25f, 0.25f, 0.25f);    // The colour the damageImage is set to, to flash.

		public float goodtimeAfterGetHit = 0;
		public float goodtimeBlinkSpeed = 5;
		public Color goodtimeEndBlinkColor = new Color(1, 1, 1, 0);
		public float goodtimeAfterResurrect = 0;

		/// <summary>
		/// Good time is active while _goodTime &lt; _maxGoodTime. EndGoodTime sets the max to -1 so
		/// it reads false, and StartGoodTime(0) also gives false (0 &lt; 0), so goodtimeAfterGetHit
		/// of 0 gives no invulnerability.
		/// </summary>
		private float _goodTime;
		private float _maxGoodTime;

		private bool _isDead;
		private bool _damaged;

		public float percentForHitSound2 = 40f;


		public bool debugBlink = false;

		public GameObject deadHeroPrefab;

		private Color clearColour = new Color (1, 1, 1, 0);	

		private GameObject _heroSprite;
		private GameObject _legsSprite;

		public bool IsDead
		{
			get
			{
				return _isDead;
			}
		}

		public bool IsGoodTime
		{
			get
			{
				return _goodTime < _maxGoodTime;
			}
		}

		private IEnumerator WaitGameManager()
		{
			while(!GameManager.instance.Inited)
			{
				yield return new WaitForSeconds(0.05f);
			}
		}

		// Use this for initialization
		IEnumerator Start ()
		{
			EndGoodTime();

			yield return StartCoroutine(WaitGameManager());

			if (damageImage == null)
			{
				damageImage = GameManager.instance.FindHudImage(Singleton<GameSettings>.Instance.GlobalParams.heroDamageImage);
			}

			_heroSprite = GameManager.instance.GetHeroController().HeroSprite;
			// The hero sprite must have a child named "Legs", or this line throws.
			_legsSprite = _heroSprite.transform.FindChild("Legs").gameObject;

		}
		
		void OnEnable ()
		{
			EndGoodTime();
		}

		void OnDisable ()
		{
			// This also stops a running HeroDie sequence started by this component.
			StopAllCoroutines ();
		}

		public void Revive()
		{
	        RPGAttribute a = GameManager.instance.GetHeroAttribute(ERPGAttributeType.HP);
			a.HealFull();
			_isDead = false;
			GameEvents.PublishHeroRevive();
		}

	    public bool IsInCar()
		{
			return GameManager.instance.GetHeroController().IsInCar;
		}
		
		public void PlaySound(AudioClip clip)
		{
			if (audio != null && clip != null)
			{
				audio.PlayClip(clip);
			}
		}

		private void DeadHeroSpawn()
		{
			if (deadHeroPrefab == null)
				return;
			
			Vector2 pos = transform.position;
			// Integer Random.Range gives a z angle from 0 to 358.
			Quaternion rot = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 359)));
			
			GameObject t = TrashMan.SafeSpawn(deadHeroPrefab, pos, rot);
			if (t == null)
			{
				Debug.LogError("TrashMan cannot spawn deadHero  of " + gameObject.name);
				return;
			}
		}


		/// <summary>
		/// The _isDead guard makes repeated calls return early. The order is: publish death, hide
		/// the HP bar and sprite, spawn the corpse, wait a frame, play the death sound, wait its
		/// length plus 0.1s, then hand over to GameManager.DieHero.
		/// </summary>
		public IEnumerator HeroDie()
		{
			if (_isDead)
				yield break;
			
			GameEvents.PublishHeroDeath();

			_isDead = true;

			GameObject heroSprite = GameManager.instance.GetHeroController().HeroSprite;
			GameManager.instance.GetHeroAttribute(ERPGAttributeType.HP).ShowBar(false);
			heroSprite.SetActive(false);

			Debug.Log("heroSprite " + heroSprite.name);

			DeadHeroSpawn();

			yield return new WaitForSeconds(0);

			float len = SoundManager.instance.PlaySelfSound(heroDeadSound_id, 0, 0, this.gameObject);


			yield return new WaitForSeconds(len + 0.1f);

			yield return StartCoroutine(GameManager.instance.DieHero());
		}

		public void MakeHeroDmg(float dmg)
		{

	        RPGAttribute p = GameManager.instance.GetHeroAttribute(ERPGAttributeType.HP);

			int sid = heroHitSound_id;
			// The hit sound is chosen from HP before this hit's damage is applied.
			if (p.PercentValue <= percentForHitSound2)
			{
				sid = heroHit30Sound_id;
			}

			SoundManager.instance.PlaySelfSound(sid, 0, 0, this.gameObject);

			p.ApplyDamage(dmg);

			// Below 0.01 counts as dead, so tiny float remainders still kill.
			if (p.CurValue < 0.01f)
			{
				StartCoroutine(HeroDie());
			}
		}

		public void makeDamage (float damage)
		{
	        //это для тестов
			if (Singleton<GameSettings>.Instance.cheat_codes.god_mode && Singleton<GameSettings>.Instance.cheat_codes.god_modeType == GameSettings.CheatCodes.GodModeType.POLICE_NEVER_SEES_YOU)
				return;

	        //тут все норм, тут если герой убит
			if (_isDead)
				return;

	        // тут и герой и машина
			_damaged = true;

	        //включается текстура кроаи на героине
			damageImage.gameObject.SetActive(true);

	        //если в машине
			if (IsInCar())
			{
	            //это ерунда для тестов
				if (Singleton<GameSettings>.Instance.cheat_codes.god_mode && (Singleton<GameSettings>.Instance.cheat_codes.god_modeType ==  GameSettings.CheatCodes.GodModeType.CAR || Singleton<GameSettings>.Instance.cheat_codes.god_modeType == GameSettings.CheatCodes.GodModeType.ALL))
					return;

	          //получаем урон для машины
				HeroCar hc = GetComponent<HeroCar>();
				// Car damage skips the good-time check. Only damage on foot is gated by it.
				hc.MakeDamage(damage);
			}
			else
			{
				if (Singleton<GameSettings>.Instance.cheat_codes.god_mode && (Singleton<GameSettings>.Instance.cheat_codes.god_modeType ==  GameSettings.CheatCodes.GodModeType.HERO || Singleton<GameSettings>.Instance.cheat_codes.god_modeType == GameSettings.CheatCodes.GodModeType.ALL))
					return;

				if (IsGoodTime)
				{
					return;
				}
				

				// The window opens before the damage is applied, so a hit that starts a death
				// still opens one.
				StartGoodTime(goodtimeAfterGetHit);

		        MakeHeroDmg(damage);
			}




		}

		/// <summary>
		/// Restarts the window from zero even if one is already running.
		/// </summary>
		public void StartGoodTime(float duration)
		{
			_goodTime = 0;
			_maxGoodTime = duration;
		}

		private void EndGoodTime()
		{
			_goodTime = 0;
			_maxGoodTime = -1;
		}

		/// <summary>
		/// Each frame the colour moves a fraction of the way to goodtimeEndBlinkColor; with speed 5
		/// and a 0.02s frame that is 10%. Once alpha reaches 0.1 or good time ends, alpha snaps
		/// back to 1, which makes the blink.
		/// </summary>
		private void BlinkSprite(GameObject sprite)
		{
			SpriteRenderer sp = (SpriteRenderer)sprite.renderer;
			sp.color = Color.Lerp(sp.color, goodtimeEndBlinkColor, goodtimeBlinkSpeed * Time.deltaTime);
			
			if (sp.color.a <= 0.1f || !IsGoodTime)
			{
				Color c = sp.color;
				c.a = 1;
				sp.color = c;
			}
		}

		private void CheckGoodtime()
		{
			if (IsGoodTime)
			{
				_goodTime += Time.deltaTime;
				
				BlinkSprite(_heroSprite);
				BlinkSprite(_legsSprite);
			}
		}

		
		/// <summary>
		/// Ends good time at once and restores full alpha on both sprites, which BlinkSprite alone
		/// only does on a later frame.
		/// </summary>
		public void StopBlinks()
		{
			EndGoodTime();
			
			SpriteRenderer sp = (SpriteRenderer)_heroSprite.renderer;
			Color c = sp.color;
			c.a = 1;
			sp.color = c;

			sp = (SpriteRenderer)_legsSprite.renderer;
			c = sp.color;
			c.a = 1;
			sp.color = c;
		}

		// Update is called once per frame
		void Update ()
		{
			if (!GameManager.instance.Inited)
				return;

			if (damageImage == null)
				return;

			if (debugBlink)
			{
				// One-shot inspector switch that starts a window and clears itself.
				debugBlink = false;
				StartGoodTime(goodtimeAfterGetHit);
			}

			if (!_isDead)
			{
				CheckGoodtime();
				
				// If the player has just been damaged...
				if (_damaged)
				{
					// ... set the colour of the damageImage to the flash colour.
					damageImage.color = flashColour;
					
					if (IsInCar())
					{
						// In a car the flash uses carFlashColour instead.
						damageImage.color = carFlashColour;
					}
				}
				// Otherwise...
				else
				{
					// ... transition the colour back to clear.
					damageImage.color = Color.Lerp(damageImage.color, clearColour, flashSpeed * Time.deltaTime);
				}
			}

			// _damaged is cleared every frame, so the flash colour is set only on the frame after
			// a hit and then fades.
			_damaged = false;
			
			// If the damageImage's alpha is approximately zero...
			if(damageImage.gameObject.activeSelf)
			{
				// The overlay turns off once its alpha approximately equals the clear alpha, as the
				// fade only nears it.
				if(Mathf.Approximately(damageImage.color.a, clearColour.a))
				{
					// ... disable the damageImage gameobject.
					damageImage.gameObject.SetActive (false);
				}
			}
			

		}
	}
}
