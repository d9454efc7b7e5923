/*
 * Sets up a level when its scene loads. Awake registers the static instance and finds the hero by
 * name. The Start coroutine then creates the HUD and the level's managers from GlobalParams
 * prefabs, binds the HUD's continue, revive, restart and exit callbacks, loads or begins the
 * session and the selected stage, and sets Inited a frame later. Update does nothing until Inited,
 * then handles the pause key and refreshes the HUD each frame. Scene changes go through LoadLevel,
 * which CheckEndGame uses to move to the boss level and then the end scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace RenleTra
{
	/// <summary>
	/// The level's manager, one a scene: it creates the level's managers from the GlobalParams
	/// prefabs, finds the hero, starts the session and the selected stage, and sets Inited when
	/// all is in place.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it refers to the most recently awakened manager.
		/// </summary>
		public static GameManager instance;

		[HideInInspector]
		public GameObject hero;
		[HideInInspector]
		public HUD hud;
		/// <summary>
		/// False from Awake until one frame after Start's setup, and again from the start of
		/// LoadLevel; Update does nothing while it is false.
		/// </summary>
		[HideInInspector]
		public bool Inited;
		public bool showDebugLogs;
		public DebugInfo debugInfo = new DebugInfo();
		public EnemyGenerator enemyGenerator;
		public EnemyCollection enemyCollection;
		public BulletCollection bulletCollection;
		[HideInInspector]
		public HeroWeaponUpgradeManager heroWeaponUpgradeManager;
		[HideInInspector]
		public LifeLevels easylifeLevels;
		[HideInInspector]
		public LifeLevels hardlifeLevels;

		/// <summary>
		/// Filled in Start; Update, LoadLevel and the coroutines read it, so they rely on Start
		/// having run.
		/// </summary>
		private GlobalParams _params;

		void Awake()
		{
			instance = this;
			Inited = false;
			// Enemies placed in the scene take the hero in their Awake.
			hero = GameObject.Find(Singleton<GameSettings>.Instance.heroObjName);
		}

		IEnumerator Start()
		{
			GameSettings settings = Singleton<GameSettings>.Instance;
			_params = settings.GlobalParams;
			hud = (HUD)Instantiate(_params.newHudPrefab);
			// The sound manager is created only when none exists yet; every other manager here is
			// created anew for each level.
			if (SoundManager.instance == null)
				Instantiate(_params.soundManagerPrefab);
			Instantiate(_params.talentsManagerPrefab);
			heroWeaponUpgradeManager = (HeroWeaponUpgradeManager)Instantiate(_params.heroWeaponUpgradeManagerPrefab);
			// Chooses between the global map's and the bank's easy and hard life-level prefabs.
			bool globalMap = Application.loadedLevelName == _params.globalMapName;
			easylifeLevels = (LifeLevels)Instantiate(globalMap ? _params.GlobalMapEasyPrefab : _params.BankEasyPrefab);
			hardlifeLevels = (LifeLevels)Instantiate(globalMap ? _params.GlobalMapHardPrefab : _params.BankHardPrefab);
			GamerController.Session.SetCurrentGO((GameObject)Instantiate(_params.heroDataPrefab));

			hud.InitDebugPanel(_params.showDebugPanel);
			if (_params.showDebugPanel)
				debugInfo.DebugInfoInit();
			hud.OnContinue = () => SetPause(false);
			hud.OnRevive = () => {
				hud.ShowDiePanel(false);
				// && binds tighter than ||, so the money is erased under ERASE_MONEY, or under
				// NOT_ERASE_MONEY_AT_EASY only when the difficulty is not normal.
				if (settings.heroResurrectionType == GameSettings.HeroResurrectionType.ERASE_MONEY
					|| settings.heroResurrectionType == GameSettings.HeroResurrectionType.NOT_ERASE_MONEY_AT_EASY && !GamerController.Session.IsNormalDifficulty())
					settings.heroDollars = 0;
				GetHeroHealth().Revive();
				GetHeroController().HeroSprite.SetActive(true);
			};
			hud.OnRestart = () => {
				GetHeroAttribute(ERPGAttributeType.HP).HealFull();
				// Reloads the same scene, with a restart status that tells the global map apart
				// from a bank.
				SetGameStatus(globalMap ? GameStatus.RESTART_AFTER_DEAD : GameStatus.RESTART_AFTER_DEAD_INBANK);
				StartCoroutine(LoadLevel(Application.loadedLevelName));
			};
			hud.OnExit = () => {
				SetGameStatus(GameStatus.EXIT_GAME);
				StartCoroutine(LoadLevel("StartScene"));
			};
			if (_params.startScenefadeOut && _params.screenFadingPrefab != null)
				StartCoroutine(FadeScreen());

			GamerSession session = GamerController.Session;
			// Normal difficulty loads the save. Otherwise a new session has its level and
			// experience reset to 0, and a session already started keeps them.
			if (session.IsNormalDifficulty())
				SavesManager.Load(session);
			else if (!session.IsSessionStarted)
				session.SetLevelAndExp(0);
			StagesData.Stage stage = StageManager.GetStageByIndex(settings.currentStageId);
			session.LifeLevels.LoadData(stage, session.IsSessionStarted);
			StageManager.LoadStageData(stage);
			// HP is filled only for a new session, so moving between scenes keeps the current HP.
			if (!session.IsSessionStarted)
			{
				GetHeroAttribute(ERPGAttributeType.HP).HealFull();
				session.StartSession();
			}
			// Inited turns true only after one frame has passed since setup.
			yield return null;
			Inited = true;
			DebugLog("GameManager inited in " + Application.loadedLevelName);
		}

		IEnumerator FadeScreen()
		{
			Canvas fading = (Canvas)Instantiate(_params.screenFadingPrefab);
			Image image = fading.GetComponentInChildren<Image>();
			image.color = _params.startScenefadeColor;
			image.CrossFadeAlpha(0f, _params.startScenefadeOutTime, false);
			yield return new WaitForSeconds(_params.startScenefadeOutTime);
			Destroy(fading.gameObject);
		}

		void Update()
		{
			if (!Inited)
				return;
			// Toggles the pause against the pause state held in the settings.
			if (Input.GetButtonDown(_params.pauseKey))
				SetPause(!Singleton<GameSettings>.Instance.IsPause);
			UpdateHud();
		}

		/// <summary>
		/// The game time runs with the level, and the HUD shows it with the money, the hero's HP,
		/// level and experience, the kills and the anarchy level, in short labels on a narrow screen.
		/// </summary>
		void UpdateHud()
		{
			GameSettings settings = Singleton<GameSettings>.Instance;
			GamerSession session = GamerController.Session;
			Localization local = settings.local;
			RPGAttribute hp = GetHeroAttribute(ERPGAttributeType.HP);
			LifeLevel level = session.LifeLevels.GetCurrentLevelData();
			// With no life-level data the anarchy level counts as 0; the HUD shows it plus one, so
			// 0 reads as 1.
			int anarchy = level == null ? 0 : level.level;
			// Scaled deltaTime is 0 while timeScale is 0, so the game time stands still during a
			// pause.
			settings.gameTime += Time.deltaTime;
			hud.SetValues(GetHeroController().GetCurrentBulletCount(), settings.heroDollars, settings.heroRubles,
				hp.CurValue, hp.BaseValue, settings.gameTime, anarchy);
			hud.dollarCount.text = settings.heroDollars.ToString("0");
			// Short labels are used on screens narrower than the configured width.
			bool shortNames = Screen.width < _params.screenWidthForShortNames;
			string s1 = string.Format("{0} {1}  {2} {3:0}/{4:0}", shortNames ? local.shortheroLevel : local.heroLevel, session.Level + 1,
				shortNames ? local.shortHeroHp : local.heroHp, hp.CurValue, hp.BaseValue);
			string s2 = string.Format("{0} {1}  {2} {3}", shortNames ? local.shortheroKills : local.heroKills, GamerController.Statistics.GetTotalKills(),
				shortNames ? local.shortAnarchyLevel : local.anarchyLevel, anarchy + 1);
			hud.SetHUDPanelValues(s1, s2, session.GetCurrentExpForLevelUp(), session.GetTotalExpForLevelUp(),
				level == null ? 0 : Mathf.RoundToInt(level.levelTime), level == null ? 0 : Mathf.RoundToInt(level.duration));
			hud.SetHPBarValues(hero.transform.position, hp.CurValue, hp.BaseValue);
		}

		void SetPause(bool pause)
		{
			Singleton<GameSettings>.Instance.SetPause(pause);
			hud.ShowPausePanel(pause);
			// A timeScale of 0 also freezes WaitForSeconds, so any coroutine wait stalls until the
			// pause is lifted.
			Time.timeScale = pause ? 0f : 1f;
		}

		public HeroController GetHeroController()
		{
			return hero.GetComponent<HeroController>();
		}

		public HeroHealth GetHeroHealth()
		{
			return hero.GetComponent<HeroHealth>();
		}

		public Weapon GetHeroWeapon()
		{
			return hero.GetComponent<Weapon>();
		}

		public RPGAttribute GetHeroAttribute(ERPGAttributeType type)
		{
			return GamerController.Session.AttributeByType(type);
		}

		public EmptyCarProfile FindEmptyCarProfile(int levelAppearence)
		{
			EmptyCarProfile[] profiles = Singleton<GameSettings>.Instance.GlobalParams.emptyCarPlan.profiles;
			// The level is clamped into the table: with 5 profiles, level 7 gives profiles[4] and
			// -2 gives profiles[0].
			return profiles[Mathf.Clamp(levelAppearence, 0, profiles.Length - 1)];
		}

		public Image FindHudImage(string name)
		{
			// true includes inactive children, so hidden HUD parts can be found.
			foreach (Image image in hud.GetComponentsInChildren<Image>(true))
				if (image.name == name)
					return image;
			return null;
		}

		public Slider FindHudSlider(string name)
		{
			foreach (Slider slider in hud.GetComponentsInChildren<Slider>(true))
				if (slider.name == name)
					return slider;
			return null;
		}

		/// <summary>
		/// Keeps the life levels' progress, lifts the pause, shows the loading image and loads the level.
		/// </summary>
		public IEnumerator LoadLevel(string levelName)
		{
			// Cleared first so Update stops refreshing the HUD while the level changes.
			Inited = false;
			GamerController.Session.LifeLevels.SaveData();
			// Unpausing here lets the following WaitForSeconds run out.
			SetPause(false);
			if (_params.loadingImagePrefab != null)
				Instantiate(_params.loadingImagePrefab);
			yield return new WaitForSeconds(_params.startScenefadeInTime);
			Application.LoadLevel(levelName);
		}

		/// <summary>
		/// The hero is dead: the die panel offers revive, restart and exit.
		/// </summary>
		public IEnumerator DieHero()
		{
			SetGameStatus(GameStatus.HERO_DEAD);
			yield return new WaitForSeconds(_params.heroDieImagefadeInTime);
			hud.ShowDiePanel(true);
		}

		public IEnumerator NewWeaponPopup(WeaponClass weaponClass)
		{
			HeroPopup popup = hero.GetComponent<HeroPopup>();
			if (popup != null)
				popup.PopupMsg(weaponClass.w_name, _params.heroPopupTime);
			yield return new WaitForSeconds(_params.heroPopupTime);
		}

		/// <summary>
		/// The dollar count swells for delay seconds after the money changes.
		/// </summary>
		public void OnChangeCurrency(float delay)
		{
			// Each call starts its own coroutine. Calls at 0 s and 1.5 s with delay 2 both leave
			// the scale, so it returns to normal at 2 s, not at 3.5 s.
			StartCoroutine(SwellDollars(delay));
		}

		IEnumerator SwellDollars(float delay)
		{
			hud.dollarCount.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			yield return new WaitForSeconds(delay);
			hud.dollarCount.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		public void SetGameStatus(GameStatus status)
		{
			Singleton<GameSettings>.Instance.SetGameStatus(status);
		}

		public void DebugLog(string msg)
		{
			if (showDebugLogs)
				Debug.Log(msg);
		}

		/// <summary>
		/// The game ends when the hero holds the victory sum.
		/// </summary>
		public bool IsEndGame()
		{
			// Reaching the sum is enough: with a victory sum of 1000, holding exactly 1000 dollars
			// ends the game.
			return Singleton<GameSettings>.Instance.heroDollars >= Singleton<GameSettings>.Instance.victoryDollars;
		}

		/// <summary>
		/// At the end of the game the boss level follows, and after it the end scene.
		/// </summary>
		public void CheckEndGame()
		{
			// The boss level leads to the end scene; any other level leads to the boss level.
			if (IsEndGame())
				StartCoroutine(LoadLevel(Application.loadedLevelName == _params.bossLevelName ? _params.endGameName : _params.bossLevelName));
		}
	}
}
