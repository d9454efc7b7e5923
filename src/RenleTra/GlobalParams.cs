using UnityEngine;

namespace RenleTra
{
	public class GlobalParams : ScriptableObject
	{
		// Initial Money
		public int initRublCount = 9000;

		public int rewardForEnemy = 100;

		// Dollar = 15 
		public float exhangeRate = 15;

		// Every Interval, The Gamer Makes some Dollars
		public int dollarsForSecond = 50;

		// To get this Sum To Finish The Game
		public int victorySum = 2000;

		// Cooldown Time Between Car Leaves and Returns
		public float enterCarCooldown = 2.0f;

		// How Much Damage Hero Gets From Destroyed Car (Ouch)
		public float dmgFromDestroyedCar = 1;

		// First Stage of The Ganme
		public bool tutorial = true;

		// When The Hero Gets a Magic Aim Arrow, He Slows Down in this Coeff
		public float slowTagValue = 0.5f;

		// When The Hero Gets a Magic Aim Arrow, He Slows Car Down in this Coeff
		public float slowTagCarDragValue = 10;

		// For Real Loot Collision
		public bool ignoreCollidersForLoot = true;

		public float enemyAttackDelay = 0.1f;

		// For Texts Which have more than one language
		public string localizedName = "ru";

		// How Much Damage Enemy Can Do To Car
		public float enemyCarDamage = 5;

		public float enemyMagicAimForce = 1f;

		// Cursors
		public enum CursorType
		{
			FORCE_SOFTWARE,
			UNITY_AUTO,
			MY_AUTO
		}
		[Header("Cursors")]
		public CursorType cursorType = CursorType.MY_AUTO;
		public Texture2D aimCursor;

		// Hero Popup (exp gain, weapon upgrade)
		[Header("Hero Popup")]
		public float heroPopupHeight = 1f;
		public float heroPopupTime = 5f;

		// Blink of a Screen when New Scene Loaded
		[Header("Start FadeInOut")]
		public bool startScenefadeOut = true;
		public float startScenefadeInTime = 0.1f;
		public float startScenefadeOutTime = 0.1f;
		public Color startScenefadeColor = Color.black;

		// Blink of Blood On Screen
		public float heroDieImagefadeInTime = 3f;

		// PAUSE TRIGGER
		[Header("Strings")]
		public string pauseKey = "Cancel";

		// our prefab name to check if object is hero
		public string heroObjName = "PlayerCombined";

		// name of level as per the naming convention
		public string bossLevelName = "BossLair";

		// name of level as per the naming convention
		public string globalMapName = "GlobalMap";

		// screen won after the boss battle
		public string endGameName = "EndGame";

		[Header("Tags")]
		public string tagUniqueDrop = "UniqueDrop";

		// GUI
		[Header("HUD")]
		// damage image gameobject name on hud
		public string heroDamageImage = "DamageImage";

		// mini boss health bar gameobject name on hud
		public string miniBossHealthBar = "MiniBossHealthBar";

		// boss health bar gameobject name on hud
		public string bossHealthBar = "BossHealthBar";

		/// <summary>
		/// Below this screen width, the HUD uses the short label variants from Localization.
		/// </summary>
		public float screenWidthForShortNames = 820;

		// Hero HP and Mini Boss HP Bar frame color
		public Color barFrameColor = Color.blue;

		// Hero HP Bar color
		public Color heroHPBarColor = Color.green;

		// Hero HP Bar background color
		public Color heroHPBarBackColor = Color.gray;

		// Mini Boss HP Bar color
		public Color miniBossHPBarColor = Color.red;

		// Mini Boss HP Bar background color
		public Color miniBossHPBarBackColor = Color.gray;

		// Hero Level Bar color
		public Color heroLevelBarColor = Color.green;

		// Hero Level Bar background color
		public Color heroLevelBarBackColor = Color.gray;

		// Anarchy level Bar color
		public Color anarchyLevelBarColor = Color.magenta;

		// Anarchy level Bar background color
		public Color anarchyLevelBarBackColor = Color.gray;

		// BOSS PARAMS
		[Header ("Boss")]
		// Height of boss health bar
		public float boss_hpBarHeight = 1.5f;

		// Prefabs
		[Header ("Prefabs")]
		public GameObject heroDataPrefab;
		/// <summary>
		/// The fields below are prefab references that must be assigned in the asset.
		/// </summary>
		public EmptyCarPlan emptyCarPlan;
		public TalentsManager talentsManagerPrefab;
		public SoundManager soundManagerPrefab;
		public HeroWeaponUpgradeManager heroWeaponUpgradeManagerPrefab;
		public HUD newHudPrefab;
		public Canvas screenFadingPrefab;
		public GameObject HeroCarTirePrefab;
		public GameObject loadingImagePrefab;

		public float HeroCarTireTimeSpace = 0.1f;
		public float minSpeedForTire = 1;

		// HUD INTERFACE
		public float changePivotCameraSpeed = 1f;
		[Header ("HUD Interface")]
		public Font mainFont;

		// HERO
		[Header("Hero")]
		public LevelUpTable easyXpTable;
		public LevelUpTable hardXpTable;

		// BARS
		[Header("Hero Bars")]
		public Vector2 sizeBars = new Vector2(100, 10);
		public float heroHpBar_y = 1f;
		public float heroAmmoBar_y = 0.8f;
		/// <summary>
		/// Base values that the RPG attribute tables scale from.
		/// </summary>
		public float defaultHP;
		public float defaultSpeed;
		public float defaultCarHP;
		public RPGAttributeTable hpTable;
		public RPGAttributeTable speedTable;
		public RPGAttributeTable carHpTable;

		// TALENTS
		[Header("Talents")]
		public TalentsData talentsData;
		/// <summary>
		/// Number of levels a single talent can be raised through.
		/// </summary>
		public int talentLevels = 5;
		/// <summary>
		/// A sound id of -1 means no sound for that event.
		/// </summary>
		public int learnTalentSoundId = -1;

		// STAGES
		[Header("Stages")]
		public StagesData stagesData;

		// Routs
		[Header("Routs")]
		public float minSpawnDist = 10;

		// SOUNDS
		[Header("Sounds")]
		public int carHitObjWithTagCan = -1;
		public int heroHitMovingObjectSoundId = -1;
		public int normalBtnSoundId = -1;

		// BODY PHYSICS
		[Header("Dead Body Physics")]
		public float deadBodyMass = 0.4f;
		public float deadBodyAngularDrag = 0.5f;
		public float deadBodyDrag = 0.1f;

		// BULLETS
		[Header("Bullets")]
		public bool activeInDespawnTime = true;
		/// <summary>
		/// Delay in seconds before a spent bullet is despawned.
		/// </summary>
		public float bulletDespawnDelay = 0.001f;

		// Can Debug Panel be On 
		[Header("Debug")]
		public bool showDebugPanel = false;
		public bool enemySelfLogs = false;

		// SOUNDS
		public bool soundsOFF = false;

		// Is Speed Depend Of Weapon
		[Header("Game Settings")]
		public Vector3 GlobalMapSpawnPosition = new Vector3(-4.5f, 7.4f, 0f);
		[Tooltip("Is Speed Depend Of Weapon")]
		public bool isSpeedDependOfWeapon = true;

		// Screen Resulutin
		[Header ("Screen Resulutin")]
		public bool useAutoNativeResolution = true;
		public bool useFullscreenMode = true;

		public Sprite button_image;

		// Hero Params
		[Header ("HeroSpawn Rules")]
		public GameRules[] startPosRules;
		public GameRules[] nearBankPosRules;
		/// <summary>
		/// Game options kept separately for normal and hardcore difficulty.
		/// </summary>
		public DifficultyOptions normalDifficultyOptions;
		public DifficultyOptions hardcoreDifficultyOptions;
				
		// Banks
		[Header("Banks")]
		public float minBankDistToSearch = 30;

		public int initDollarCount;

		/// <summary>
		/// The game's modification version string.
		/// </summary>
		public string modifyVersion = "0";

		public bool showHeroAmmoBar;

		/// <summary>
		/// Spawn level sets for the global map and the bank, each with an easy and a hard variant.
		/// </summary>
		[Header ("Life Levels")]
		public LifeLevels GlobalMapEasyPrefab;
		public LifeLevels GlobalMapHardPrefab;
		public LifeLevels BankEasyPrefab;
		public LifeLevels BankHardPrefab;

		// Camera layer only for loading screen
		public LayerMask cameraCullingMaskForLoadImage;
	}
}
