/*
 * Holds settings and session state shared across scenes through a singleton. Awake loads the first
 * GlobalParams asset from Resources and copies its values over the inspector defaults, then loads
 * the localization it names. SetGameStatus keeps the current and previous status together. Other
 * code reads and writes the bank, stage, pause, cheat and music state here.
 */
using UnityEngine;
using System.Collections;

public class GameSettings : Singleton<GameSettings>
{
	public enum EGameDifficulty
	{
		NORMAL, HARDCORE
	}

	public enum HeroResurrectionType
	{
		ERASE_MONEY, // Стираем всё
		NOT_ERASE_MONEY, // Оставляем всё как есть
		NOT_ERASE_MONEY_AT_EASY // Стираем всё если сложность "Хардкор"
	}
	
	public HeroResurrectionType heroResurrectionType = HeroResurrectionType.NOT_ERASE_MONEY_AT_EASY;

	public RenleTra.GlobalParams GlobalParams { get; private set; }

	public RenleTra.GameStatus gameStatus {get{ return _gameStatus;}}
	public RenleTra.GameStatus PrevGameStatus{get{return _prevGameStatus;}}

	public Vector3 GlobalMapSpawnPosition =  new Vector3(-4.5f, 7.4f, 0.0f);

	public bool useGlobalMapSpawnPos;



	/// <summary>
	/// Index into the Banks list of the active bank; Banks writes it and reads it back in
	/// CheckIndex and ActiveBankName.
	/// </summary>
	public int LastGeneratedBankIndex = 0;
	public int LastGeneratedBankIndex2 = -1;

	public WeaponManager.WeaponType defaultWeaponType;
	public int initDollarCount = 0;
	public bool isSpeedDependOfWeapon = true;
	public bool tutorialFinished = false;
	public bool tutorialAbort = false;

	public int initRublCount = 9000;
	public float heroDollars = 0;
	public int rewardForEnemy = 100;
	public float exhangeRate = 15.0f;

	public WeaponManager.WeaponType currentWeaponType;
	public int currentWeaponIndex;

	public float gameTime;

	public GameObject lastCar;
	public float lastCarHP;
	public int currentLevel;

	
	public int dollarsForSecond = 50;
	public int dollarsInBankomat = 300;
	public int victoryDollars = 2000;

	public float enterCarCooldown = 2.0f;
	public float dmgFromDestroyedCar = 1.0f;

	public float currentTotalTime ;
	public float currentLevelTime ;

	public bool tutorial = true;
	public string heroObjName = "PlayerCombined";
	public float exitCarDist = 1.0f;

	public int currentBulletCount = 0;

	/// <summary>
	/// ExitRoomTrigger uses exit1 or exit2 as the global-map spawn point, depending on the side the
	/// hero leaves by.
	/// </summary>
	public BankInfo curBankInfo = new BankInfo(new Vector3(-4.5f, 7.4f, 0.0f),new Vector3(-4.5f, 7.4f, 0.0f));


	public BankEnterType bankEnter;
	/// <summary>
	/// bankCount goes up on every bank pick, and Banks uses both counters to narrow the early
	/// choices.
	/// </summary>
	public int bankCount = 0;
	public int finishedBankCount = 0;
	public bool pause = false;
	

	public float heroRubles = 9000;

	[HideInInspector]
	public RenleTra.Localization local;

	public Vector3 uniqueDropPosition;
	
	/// <summary>
	/// Callers pass a code for the scene being left, such as 5, 9 or 10; by default the code is
	/// only logged.
	/// </summary>
	public System.Action<int> OnLeaveScene = (int arg) => {Debug.Log(arg);};

	public int openStages =  0;
	[HideInInspector]
	public bool levelEndPressContinue = false;
	public string bossLevelName = "BossLair";

	/// <summary>
	/// activateNexBank is cleared by Banks on the frame it forces a new bank.
	/// </summary>
	public CheatCodes cheat_codes = new CheatCodes();

	public float heroWeaponFireRateBonus = 0.0f;

	public bool useNewWeaponHUD = true;

	public Color debugMsgBackColor = Color.cyan;

	public float slowTagValue = 0.5f;
	public float slowTagCarDragValue = 10.0f;

	public bool ignoreCollidersForLoot = true;

	public float enemyAttackDelay = 0.1f;

	private RenleTra.GameStatus _gameStatus;
	private RenleTra.GameStatus _prevGameStatus;
		
	public class BankInfo
	{
		public BankEnterType enteredType;
		public BankEnterType exitedType;

		public Vector3 exit1 = new Vector3(-4.5f, 7.4f, 0.0f);
		public Vector3 exit2 = new Vector3(-4.5f, 7.4f, 0.0f);
		public BankInfo(Vector3 e1, Vector3 e2)
		{
			exit1 = e1;
			exit2 = e2;
		}
		
	}
	
	public class CheatCodes
	{
		public bool god_mode = false;
		
		public enum GodModeType
		{
			ALL, HERO, CAR, POLICE_NEVER_SEES_YOU
		};
		
		public enum EasyEnemyType
		{
			NORMAL, NO, FEW
		};
		
		public GodModeType god_modeType = GodModeType.ALL;
		public EasyEnemyType easy_enemies = EasyEnemyType.NORMAL;
		public bool activateNexBank = false;
		public bool slow_mo = false;
		
		public bool next_anarchy_level = false;
		public bool prev_anarchy_level = false;
		
		public bool supermedkit = false;
	}
	
	public int _badSpawns = 0;

	private bool _isPause = false;

	public Material lineMat;

	/// <summary>
	/// Set only through SetCurrentStageId; Banks uses it to index the stage list.
	/// </summary>
	public int currentStageId{
		get;
		private set;
	}

	public bool IsPause
	{
		get
		{
			return _isPause;
		}
	}

	private int _curMusicId = -1;
	
	public int BadSpawns
	{
		get
		{
			return _badSpawns;
		}
	}
	
	public void AddBadSpawn()
	{
		this._badSpawns ++;
	}

	public void SetPause(bool pause)
	{
		_isPause = pause;
	}
	
	public void SetGameStatus(RenleTra.GameStatus gs)
	{
		// The previous status is whatever was current before this call, so setting EXIT_FROM_BANK
		// and then another status leaves PrevGameStatus as EXIT_FROM_BANK.
		_prevGameStatus = _gameStatus;
		_gameStatus = gs;
		
		Debug.Log("GAME STATUS: " + _gameStatus.ToString());
	}
	
	protected override void Awake()
	{
		Debug.Log("GameSettins Awake");
		// The base singleton setup runs before any asset loading.
		base.Awake();

		// Builds a material from inline shader source that alpha-blends vertex colors without
		// depth writes; HideAndDontSave keeps the material and its shader out of the scene and
		// stops them being unloaded with it.
		lineMat = new Material("Shader \"Lines/Colored Blended\" {" + "SubShader { Pass {" + "   BindChannels { Bind \"Color\",color }" + "   Blend SrcAlpha OneMinusSrcAlpha" + "   ZWrite Off Cull Off Fog { Mode Off }} } }");
		lineMat.hideFlags = HideFlags.HideAndDontSave;
		lineMat.shader.hideFlags = HideFlags.HideAndDontSave;
		lineMat.color = Color.blue;
		
		
		// When several assets are found, only the first is used.
		RenleTra.GlobalParams[] gps = Resources.LoadAll<RenleTra.GlobalParams>("GlobalParams");
		if(gps.Length > 0)
		{
			GlobalParams = gps[0];
		}
		else
		{
			Debug.LogError("GameSettings: GlobalParams no found");
		}
		
		// The path is built from GlobalParams, so this load depends on the one above.
		RenleTra.Localization[] localizatiolns = Resources.LoadAll<RenleTra.Localization>("localized/" + GlobalParams.localizedName);
		if(localizatiolns.Length > 0)
		{
			local = localizatiolns[0];
		}
		else
		{
			Debug.LogError("localized/" + GlobalParams.localizedName + " no found");
		}

		
		// From here on, the GlobalParams values replace the inspector values for these fields.
		GlobalMapSpawnPosition = GlobalParams.GlobalMapSpawnPosition;
		
		isSpeedDependOfWeapon = GlobalParams.isSpeedDependOfWeapon;
		initDollarCount = GlobalParams.initDollarCount;

		initRublCount = GlobalParams.initRublCount;
		rewardForEnemy = GlobalParams.rewardForEnemy;
		exhangeRate = GlobalParams.exhangeRate;

		dollarsForSecond = GlobalParams.dollarsForSecond;
		victoryDollars = GlobalParams.victorySum;
		enterCarCooldown = GlobalParams.enterCarCooldown;
		dmgFromDestroyedCar = GlobalParams.dmgFromDestroyedCar;

		tutorial = GlobalParams.tutorial;

		slowTagValue = GlobalParams.slowTagValue;
		slowTagCarDragValue = GlobalParams.slowTagCarDragValue;
		
		ignoreCollidersForLoot = GlobalParams.ignoreCollidersForLoot;

		enemyAttackDelay = GlobalParams.enemyAttackDelay;
	
		heroObjName = GlobalParams.heroObjName;
		bossLevelName = GlobalParams.bossLevelName;
	}
	
	void Start()
	{
		Debug.Log("Set resolution");

		if(GlobalParams.useAutoNativeResolution) 
		{
			// Screen.resolutions is ordered from lowest to highest, so the last entry is the
			// largest supported mode.
			Resolution res = Screen.resolutions[Screen.resolutions.Length - 1];
			Screen.SetResolution(res.width, res.height, GlobalParams.useFullscreenMode);
		}
	}


	
	/// <summary>
	/// Restores the session values to fixed literals rather than to the GlobalParams values.
	/// </summary>
	public void Reset()
	{
		heroDollars = 0;
		currentWeaponIndex = 0;
		heroRubles = 9000;
		
		useNewWeaponHUD = true;

		gameTime = 0;
		currentLevel = 0;
		currentTotalTime = 0;
		currentLevelTime = 0;
		
		currentBulletCount = 0;		
	}

	public void SetCurrentStageId(int value)
	{
		Debug.Log("SelectStage " + value);
		currentStageId = value;
	}

	/// <summary>
	/// The stage panel's choice: the pause is lifted and the global map loads again on that stage.
	/// </summary>
	public void SelectStage(int value)
	{
		SetCurrentStageId(value);
		RenleTra.StageManager.Reset();
		SetPause(false);
		// WaitForSeconds in ShortcutLevel runs on scaled time, so the time scale must be 1 before
		// that wait starts.
		Time.timeScale = 1f;
		StartCoroutine(ShortcutLevel(GlobalParams.globalMapName, true));
	}

	public void PopupDebugMsg(string msg)
	{
		StartCoroutine(RenleTra.GameManager.instance.hud.PopupColorMsg(msg, 2.0f, debugMsgBackColor));
	}
	
	private IEnumerator ShortcutLevel(string levelName, bool del_tut)
	{
		PopupDebugMsg("TELEPORT LEVEL " + levelName);
		
		if (del_tut) {
			// The tutorial object is destroyed after 1 second, and the level loads after the same
			// delay.
			GameObject go = GameObject.Find("TutorFSM");
			if (go) {
				Destroy(go, 1f);
				yield return new WaitForSeconds(1.0f);
			}
		}

		Application.LoadLevel(levelName);
	}

	public void StartMusic(int id, float fadeIn = 0.1f)
	{
		_curMusicId = id;
		RenleTra.SoundManager.instance.PlayFadeIn(id, fadeIn);
	}
	
	public void StopCurrentMusic(float fadeOut = 0.1f)
	{
		// Only ids above 0 are faded, so a track started with id 0 is not stopped here.
		if (_curMusicId > 0) {
			RenleTra.SoundManager.instance.PlayFadeOut(_curMusicId, fadeOut);
		}
		_curMusicId = -1;
	}

	/// <summary>
	/// Clears the stored id even when a different track is stopped.
	/// </summary>
	public void StopMusic(int id, float fadeOut = 0.1f)
	{
		RenleTra.SoundManager.instance.PlayFadeOut(id, fadeOut);
		_curMusicId = -1;
	}

	private void DelRigidBodyTest()
	{
		RenleTra.AnimTree[] rb = GameObject.FindObjectsOfType<RenleTra.AnimTree>();
		foreach (RenleTra.AnimTree go in rb) {
			// Removes the Rigidbody2D from every AnimTree object in the scene.
			Destroy(go.rigidbody2D);
		}
	}
	
	void Update () 
	{
		if(RenleTra.GameManager.instance == null || !RenleTra.GameManager.instance.Inited)
		{
			return;
		}

	}

	public IEnumerator WaitGamePause()
	{
		// Checks the pause flag once per second of scaled time until it is false.
		while(IsPause)
		{
			yield return new WaitForSeconds(1.0f);
		}
	}
}
