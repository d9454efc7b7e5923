/*
 * Drives the player object in a top-down 2D game, which walks on foot or drives a car, and swaps
 * sprites, physics settings, camera data and audio between those two modes. Start waits for
 * GameManager to report Inited, then sets up the weapon and puts the hero on foot. Each physics
 * step FixedUpdate reads a speed and passes it to one movement routine, picked by _isInCar and
 * carMotorType. Update handles firing and the Space key, which leads to CheckEnterCar or
 * EnterCar(false). Trigger and collision callbacks apply slow zones, ram damage to enemies and hit
 * sounds, and ApplyPickup turns pickups into currency, health or weapon upgrades.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

using System.Timers;
using RenleTra;

/// <summary>
/// One component serves both modes: _isInCar decides which sprite is shown, which physics profile
/// is copied onto the shared Rigidbody2D, which movement routine runs and which gun transform
/// fires.
/// </summary>
public class HeroController : MonoBehaviour 
{
    public float WalkSpeed;
    public float CarSpeed;
    public float ForwardSpeed = 40f;		// Top speed of the car
    public float Acceleration = 40f;		// How quickly the car speeds up
    public float WheelFactor = 5f;        // How quickly the car turns
    public GameObject CarSprite;
    public GameObject HeroSprite;
    public AudioClip engineSound;
    public AudioClip weaponUpgradeSound;

    /// <summary>
    /// Car driver used for VERSION_3 to VERSION_6; Awake replaces it with the matching component
    /// from this object, and the casts elsewhere expect that type.
    /// </summary>
    public MonoBehaviour motor;

    /// <summary>
    /// Picks the car movement routine in FixedUpdate and the motor type in Awake, GetSpeedFactor,
    /// EnterCar and StopCar; VERSION_1 and VERSION_2 drive the Rigidbody2D here, the others hand
    /// off to motor.
    /// </summary>
    public CarMotorType carMotorType = CarMotorType.VERSION_2;

    private bool _isInCar;

    private bool _isActiveEngine;
    private bool _isDead;

    /// <summary>
    /// Signed speed used by the VERSION_1/VERSION_2 routines; Motor2 builds it up with Acceleration
    /// and lowers it with Drag, and it is negative while reversing.
    /// </summary>
    public float currentSpeed;
    public Gun heroGun;

    /// <summary>
    /// Least absolute GetSpeedFactor value that makes contact with an enemy deal ram damage; 0.8
    /// means at least 80% of top speed.
    /// </summary>
    public float minDamageSpeed = 0.8f;

    public CameraData carCamera;
    public GameObject cameraPivot;

    /// <summary>
    /// Multiplied by the absolute speed factor to give the knockback passed to the enemy, e.g.
    /// factor 0.9 × 5 = 4.5.
    /// </summary>
    public float carDeathImpulse = 5f;
    /// <summary>
    /// Seconds between two ram hits, enforced by MakePressCooldown through _canPress.
    /// </summary>
    public float taranInterval = 1f;

    /// <summary>
    /// Damage dealt to an enemy in each ram hit.
    /// </summary>
    public float PressCarDamage = 100f;

    /// <summary>
    /// Camera settings as they were in Awake, while on foot; CopyCameraData restores them on
    /// leaving the car on the global map.
    /// </summary>
    private CameraData saveHeroCamera;
    private Animator heroAnimator;

    private bool _slowMove = false;

    [Header("V2 Lights")]
    public GameObject l_FWD_light;
    public GameObject r_FWD_light;
    public GameObject l_BACK_light;
    public GameObject r_BACK_light;

    public float Drag = 10f;				// How quickly the car normally slows down

    private Transform _tireSlot;
    public GameObject TirePrefab;

    /// <summary>
    /// Local pivot position read in Awake; MovePivot slides cameraPivot back to it each time the
    /// car camera takes over.
    /// </summary>
    private Vector2 _saveCameraPivotPos = Vector2.zero;
    private bool _stopMovePivot = false;
    private GameObject _playerTempPivot;

    private GameObject canvas;
	/// <summary>
	/// Aim angle in degrees from the hero to the mouse, plus 90; the movement routines write it and
	/// Update fires at angle - 90.
	/// </summary>
	private float angle;
    private WeaponManager.WeaponType weaponType;

    /// <summary>
    /// Cleared for enterCarCooldown seconds by CanEntercolldown and by ExitCar, so Space cannot
    /// toggle the car on every frame.
    /// </summary>
    private bool _canEnterCar = true;

    /// <summary>
    /// Cleared for taranInterval seconds after a ram hit, so OnTriggerStay2D cannot deal damage on
    /// every physics step.
    /// </summary>
    private bool _canPress = true;

    /// <summary>
    /// Fire origin on foot; carGunTransform is used while IsInCar.
    /// </summary>
    public Transform gunTransform;
    public Transform carGunTransform;

    #region Enter / Exit Car

    private void ShowFwdLights(bool show)
    {
        if (l_FWD_light == null) return;
        CommonFuncs.ShowObject(l_FWD_light, show); CommonFuncs.ShowObject(r_FWD_light, show);
    }

    private void ShowBackLights(bool show)
    {
        // Both light helpers only check l_FWD_light before toggling their pair.
        if (l_FWD_light == null) return;
        CommonFuncs.ShowObject(l_BACK_light, show); CommonFuncs.ShowObject(r_BACK_light, show);
    }

    #endregion

    #region Animator Functions

    /// <summary>
    /// Called once from Awake; the SetAnimator methods skip their call while heroAnimator is null.
    /// </summary>
    private void FindHeroAnimator()
    {
        heroAnimator = HeroSprite.GetComponent<Animator>();
        Debug.Log(heroAnimator);
    }

    /// <summary>
    /// Ignored in the car, where the hero sprite is hidden; HeroMotorV2 passes 0 when no key is
    /// held and the stick or key magnitude otherwise.
    /// </summary>
    public void SetAnimatorSpeed(float ASpeed)
    {
        if (IsInCar)
            return;
        if (heroAnimator != null)
        {
            heroAnimator.SetFloat("Speed", ASpeed);
        }
    }

    public void SetAnimatorShoot(string shootName)
    {
        if (IsInCar)
            return;
        // An empty trigger name means the weapon has no shoot animation, so nothing is triggered.
        if (heroAnimator != null && shootName != string.Empty)
        {
            heroAnimator.SetTrigger(shootName);
        }
    }

    public void SetAnimatorDeath()
    {
        if (IsInCar)
            return;
        if (heroAnimator != null)
        {
            heroAnimator.SetTrigger("Death");
        }
    }

    public void SetAnimatorRevive()
    {
        if (IsInCar)
            return;
        if (heroAnimator != null)
        {
            heroAnimator.SetTrigger("Revive");
        }
    }

    public void SetAnimatorEnabled(bool e)
    {
        if (heroAnimator != null)
        {
            heroAnimator.enabled = e;
        }
    }

    /// <summary>
    /// Handler for GameEvents.onHeroShoot, subscribed in Awake; it plays the shoot animation named
    /// by the weapon that is current in the upgrade manager.
    /// </summary>
    public void OnHeroShoot()
    {
        Weapon currentWeapon = GameManager.instance.heroWeaponUpgradeManager.CurrentWeapon();
 
        SetAnimatorShoot(currentWeapon.CurrentWeapon.shootAnimName);

    }

    /// <summary>
    /// Equipping reuses the shoot trigger of the new weapon as its animation.
    /// </summary>
    public void OnHeroEquip()
    {
        Debug.Log("OnHeroEquip");
        OnHeroShoot();
    }

    #endregion

    #region Speed Factors
    public float CurrentSpeed
    {
        get
        {
            return currentSpeed;
        }
    }

    /// <summary>
    /// Returns speed as a share of top speed for the active motor type, e.g. VERSION_2 with
    /// currentSpeed 20 and ForwardSpeed 40 gives 0.5. VERSION_3 and VERSION_4 and the default case
    /// can return a negative value while reversing, so callers compare its absolute value.
    /// </summary>
    public float GetSpeedFactor()
    {
        switch (carMotorType)
        {
            case CarMotorType.VERSION_3:
                HeroCarMotor heroCarMotor = (HeroCarMotor)motor;
                return heroCarMotor.carParams.curSpeed/heroCarMotor.carParams.maxSpeed;
            case CarMotorType.VERSION_4:
                TDCar tdCar= (TDCar)motor;
                return tdCar.CurrentSpeed/tdCar.maxSpeed;
            case CarMotorType.VERSION_5:
                CarMovement carMovement = (CarMovement)motor;
                return Mathf.Abs(carMovement.CurSpeed) / carMovement.maxSpeed;
            case CarMotorType.VERSION_6:
                CarVersion6 carVersion6 = (CarVersion6)motor;
                return Mathf.Abs(carVersion6.CurSpeed) / carVersion6.GetMaxSpeed();
            default:
                return currentSpeed/ForwardSpeed;
        }

    }

    public bool IsInCar
    {
        get
        {
            return _isInCar;
        }
    }

    /// <summary>
    /// Camera hand-off coroutine: after one frame it puts the pivot at the camera's position, makes
    /// it the APCamera target, then lerps its local position toward PivotPos by speed × deltaTime
    /// each frame. It ends when both axes are within 0.005 or _stopMovePivot is set. Since the
    /// pivot starts where the camera is, the camera glides to the new framing instead of jumping.
    /// </summary>
    private IEnumerator MovePivot(Transform toPivot, Vector2 PivotPos, float speed)
    {
        Debug.Log("MovePivot 1 " + toPivot.name + " " + Camera.main.transform.position);
        yield return 0;
        // Cleared after the first yield, so an earlier instance that saw the flag set by
        // ChangeCameraPivot has its chance to leave its loop.
        _stopMovePivot = false;
        toPivot.position = Camera.main.transform.position;
        //для плавного перехода использую для уровня global map такой скрипт
        APCamera ap = Camera.main.GetComponent<APCamera>();
        ap.player = toPivot;
        Debug.Log("MovePivot 2 " + toPivot.name + " " + Camera.main.transform.position);
        float x = toPivot.localPosition.x;
        float y = toPivot.localPosition.y;
        bool ok = true;
        while (ok && !_stopMovePivot)
        {
            // A fraction of the remaining distance is covered each frame, e.g. speed 5 at 0.02 s
            // per frame moves 10% of the way, so the motion slows as it nears the target.
            x = Mathf.Lerp(x, PivotPos.x, speed*Time.deltaTime);
		    y = Mathf.Lerp(y, PivotPos.y, speed * Time.deltaTime);
            toPivot.localPosition = new Vector2(x, y);
            yield return 0;
            if (Mathf.Abs(PivotPos.x - x) < 0.005f &&
                           Mathf.Abs(PivotPos.y - y) < 0.005f)
            {
                ok = false;
                Debug.Log("ok false");
            }
        }
        Debug.Log("MovePivot 3 "+transform.position+" "+_stopMovePivot);
        
    }

    /// <summary>
    /// For the car, the pivot move starts only when the camera is not already following an object
    /// with the pivot's name, which keeps repeated calls from restarting the glide; for the hero,
    /// the camera simply follows this transform again.
    /// </summary>
    public void ChangeCameraPivot(bool activeCar)
    {
        Debug.Log("ChangeCameraPivot " + activeCar + " " + Camera.main.transform.position + " _saveCameraPivotPos " +_saveCameraPivotPos);
        APCamera ap = Camera.main.GetComponent<APCamera>();
        if (activeCar)
        {
            Debug.Log(ap.player.name +" "+cameraPivot);
            if (ap.player.name.CompareTo(cameraPivot.name) != 0)
            {
                ap.player = null;
                // Setting the flag lets any running MovePivot instance stop at its next loop check
                // before the new one starts.
                _stopMovePivot = true;
                StopCoroutine("MovePivot");
                StartCoroutine(MovePivot(cameraPivot.transform, _saveCameraPivotPos,
                    Singleton<GameSettings>.Instance.GlobalParams.changePivotCameraSpeed));
            }
        }
        else
        {
            ap.player = this.transform;
        }
       
    }

    private void SetPlayerToCamera()
    {
        APCamera ap = Camera.main.GetComponent<APCamera>();
        ap.player = this.transform;
    }

    /// <summary>
    /// Central mode switch: _isInCar, sprite visibility and the physics profile change together,
    /// and ChangeRigidBody also switches the global map camera.
    /// </summary>
    public void ChangeSprites(bool activeCar)
    {
        Debug.Log("ChangeSprites" + activeCar + " " + Camera.main.transform.position);
        _isInCar = activeCar;

        HeroSprite.SetActive(!activeCar);
        CarSprite.SetActive(activeCar);
        ChangeRigidBody(activeCar);
    }

    /// <summary>
    /// Resets speed so neither mode inherits momentum, switches sprites, then starts the external
    /// motor when entering (VERSION_3 to VERSION_6) or stops it when leaving (VERSION_3, VERSION_5
    /// and VERSION_6). Leaving then asks HeroCar where to place the hero.
    /// </summary>
    private void EnterCar(bool enter)
    {
        Debug.Log("EnterCar" + enter + " " + Camera.main.transform.position);
        currentSpeed = 0;
        ChangeSprites(enter);
        if (enter)
        {
            switch (carMotorType)
            {
                case CarMotorType.VERSION_3:
                    HeroCarMotor heroCarMotor = (HeroCarMotor)motor;
                    heroCarMotor.StartCar();
                    break;
                case CarMotorType.VERSION_4:
                    TDCar tdCar = (TDCar)motor;
                    tdCar.StartCar();
                    break;
                case CarMotorType.VERSION_5:
                    CarMovement carMovement = (CarMovement)motor;
                    carMovement.StartCar();
                    break;
                case CarMotorType.VERSION_6:
                    CarVersion6 carVersion6 = (CarVersion6)motor;
                    carVersion6.StartCar();
                    break;
            }
        }
        // Tested against _isInCar, which ChangeSprites has just set from enter, so this branch
        // runs exactly when enter is false.
        if (!_isInCar)
        {
            if (carMotorType == CarMotorType.VERSION_3)
            {
                HeroCarMotor heroCarMotor = (HeroCarMotor)motor;
                heroCarMotor.StopCar();
            }
            if (carMotorType == CarMotorType.VERSION_5)
            {
                CarMovement carMovement = (CarMovement)motor;
                carMovement.StopCar();
            }

            if (carMotorType == CarMotorType.VERSION_6)
            {
                CarVersion6 carVersion6 = (CarVersion6)motor;
                carVersion6.StopCar();
            }

            HeroCar heroCar = GetComponent<HeroCar>();
            // The cooldown starts only when a free exit spot was found; otherwise the hero is
            // put back in the car, as no parked car was left.
            if (heroCar.ExitCar())
            {
                StartCoroutine(CanEntercolldown());
                currentSpeed = 0f;
            }
            else
            {
                // The recursive call runs with enter true, so it starts the motor again and does
                // not come back into this branch.
                EnterCar(true);
            }
        }
    }

    /// <summary>
    /// Entry needs a car tagged EmptyCar that is valid for the current level, the hero on foot and
    /// the cooldown over. Car HP resets to base, unless this is the car recorded as last left,
    /// which restores the HP saved then. The hero then takes the car's pose, the child audio
    /// sources switch from Hero to Car, and the parked object is destroyed because the hero's own
    /// CarSprite now stands in for it.
    /// </summary>
    public void CheckEnterCar(GameObject car)
    {
        if (car == null)
            return;
        Debug.Log("CheckEnterCar 1");
        if (car.tag == "EmptyCar")
        {
            EmptyCar ec = car.GetComponent<EmptyCar>();
            if (!EmptyCar.IsCheckLevel(ec.levelAppearence))
                return;
            if (!_isInCar && _canEnterCar)
            {
                GameManager.instance.GetHeroAttribute(ERPGAttributeType.CAR_HP).CurValue =
                        GameManager.instance.GetHeroAttribute(ERPGAttributeType.CAR_HP).BaseValue;
                if (Singleton<GameSettings>.Instance.lastCar == car)
                {
                    GameManager.instance.GetHeroAttribute(ERPGAttributeType.CAR_HP).CurValue = 
                        Singleton<GameSettings>.Instance.lastCarHP;
                }
                else
                {

                }

                Debug.Log("CheckEnterCar 2");

                HeroCar heroCar = GetComponent<HeroCar>();
                Debug.Log("CheckEnterCar 3");
                heroCar.InitCar(car);
                Debug.Log("CheckEnterCar 4");
                Debug.Log("CheckEnterCar 5 " + Camera.main.transform.position);
                // Position and rotation are copied before EnterCar so the car appears exactly
                // where the parked one stood.
                transform.position = car.transform.position;
                transform.rotation = car.transform.rotation;
                Debug.Log("CheckEnterCar 6 " + Camera.main.transform.position);
                EnterCar(true);

                // Only direct children named exactly Hero and Car are checked, and each must have
                // an AudioSource.
                foreach (Transform k in transform)
                {
                    if (k.name.Equals("Hero"))
                    {
                        k.gameObject.audio.mute = true;
                    }
                    else
                        if (k.name.Equals("Car"))
                        {
                            k.gameObject.audio.mute = false;
                        }
                }

                Destroy(car);
            }
        }
    }

    // Cooldown for entering/exiting car to prevent spam
    private IEnumerator CanEntercolldown()
    {
        _canEnterCar = false;
        yield return new WaitForSeconds(Singleton<GameSettings>.Instance.enterCarCooldown);
        _canEnterCar = true;
    }

    #endregion
		
	/// <summary>
	/// Reads the count from the upgrade manager's current weapon or from heroGun, whichever weapon
	/// system useNewWeaponHUD enables; Start sets up the same one.
	/// </summary>
	public int GetCurrentBulletCount()
	{
        if (Singleton<GameSettings>.Instance.useNewWeaponHUD)
        {
            return GameManager.instance.heroWeaponUpgradeManager.CurrentWeapon().currentBulletCount;
        }
        else
        {
            return heroGun.CurrentBulletCount;
        }
	}

    /// <summary>
    /// Guard that keeps PlayEngine from starting a second engine clip while one is playing.
    /// </summary>
    private bool _isPlayEngine = false;
    /// <summary>
    /// OnDisable stops every coroutine, so flags that a stopped coroutine would have restored are
    /// reset here and the tire mark loop starts again.
    /// </summary>
    private void OnEnable()
    {
        _isPlayEngine = false;
        _slowMove = false;
        _canPress = true;
        StartCoroutine(ChekMarkTires());
    }
    /// <summary>
    /// Time since the last tire mark, used only by CheckMarkTire.
    /// </summary>
    private float _timeTire;
    /// <summary>
    /// The camera data is saved before any car camera can be applied, so it holds the hero's
    /// settings. For VERSION_1 and VERSION_2 motor keeps its inspector value.
    /// </summary>
    void Awake()
    {
        
        saveHeroCamera = ScriptableObject.CreateInstance<CameraData>();
        SaveCameraData();

        switch (carMotorType)
        {
            case CarMotorType.VERSION_3:
                motor = GetComponent<HeroCarMotor>();
                break;
            case CarMotorType.VERSION_4:
                motor = GetComponent<TDCar>();
                break;
            case CarMotorType.VERSION_5:
                motor = GetComponent<CarMovement>();
                break;
            case CarMotorType.VERSION_6:
                motor = GetComponent<CarVersion6>();
                break;
        }

        FindHeroAnimator();
        // Subscribed once per Awake; OnDisable removes the same handlers.
        GameEvents.onHeroShoot += OnHeroShoot;
        GameEvents.onHeroEquip += OnHeroEquip;

        // Tire marks spawn at this child of CarSprite; ChekMarkTires needs it once the hero is in
        // a car.
        _tireSlot = CarSprite.transform.FindChild("TireSlot");
        _saveCameraPivotPos = Vector2.zero;
        //если процесс перегружается и объект был в движении pivot transform не успевает вернуться
        //на свое изначальное место. сохраняется новоая позиция.
        if (cameraPivot != null)
        {
            _saveCameraPivotPos = cameraPivot.transform.localPosition;
        }

    } // awake

    /// <summary>
    /// Unsubscribes the handlers added in Awake and stops all coroutines, including cooldowns,
    /// engine sound and the tire loop.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("Hero OnDisable");
        GameEvents.onHeroShoot -= OnHeroShoot;
        GameEvents.onHeroEquip -= OnHeroEquip;
        StopAllCoroutines();
    }

    /// <summary>
    /// VERSION_4 has no stop call here, and VERSION_1/VERSION_2 have no external motor to stop.
    /// </summary>
    public void StopCar()
    {
        switch (carMotorType)
        {
            case CarMotorType.VERSION_3:
                HeroCarMotor heroCarMotor = (HeroCarMotor)motor;
                heroCarMotor.StopCar();
                break;
            case CarMotorType.VERSION_5:
                CarMovement carMovement = (CarMovement)motor;
                carMovement.StopCar();
                break;

            case CarMotorType.VERSION_6:
                CarVersion6 carVersion6 = (CarVersion6)motor;
                carVersion6.StopCar();
                break;
        }
    }

    /// <summary>
    /// Polls every 0.05 s until GameManager reports Inited; Start yields on it so nothing below
    /// touches an uninitialised manager.
    /// </summary>
    private IEnumerator WaitGameManager()
    {
        while (!GameManager.instance.Inited)
        {
            yield return new WaitForSeconds(0.05f);   
        }
    }

    /// <summary>
    /// Runs as a coroutine because it must wait for GameManager. The weapon setup comes after
    /// canvas is set, since initWeapon updates the HUD through it, and the hero then starts on foot
    /// with the hero physics profile.
    /// </summary>
    private IEnumerator Start()
    {
        yield return StartCoroutine(WaitGameManager());

        canvas = GameManager.instance.hud.gameObject;
        if (Singleton<GameSettings>.Instance.useNewWeaponHUD)
        {
            StartCoroutine(GameManager.instance.heroWeaponUpgradeManager.initWeapon(0.2f));
        }
        else
        {
            heroGun = new HeroGun();
            weaponType = Singleton<GameSettings>.Instance.currentWeaponType;
            initWeapon(weaponType);
        }
        _isInCar = false;
        CarSprite.SetActive(false);
        _isActiveEngine = false;
        _isDead = false;

        ChangeRigidBody(false);
    }

    /// <summary>
    /// Per-frame input: nothing runs before GameManager is ready or while the hero is dead. Holding
    /// Fire1 fires on every frame, releasing it calls the weapon's release handler, and Space
    /// leaves the car or enters the nearest car.
    /// </summary>
    void Update()
    {

        if (!GameManager.instance.Inited) return;

        HeroHealth heroHealth = GameManager.instance.GetHeroHealth();

        if ((heroHealth != null) && (heroHealth.IsDead))
        {
            return;
        }

        if (_isDead)
        {
            return;
        }
        if (Singleton<GameSettings>.Instance.useNewWeaponHUD)
        {
            Weapon currentWeapon = GameManager.instance.heroWeaponUpgradeManager.CurrentWeapon();
            if (Input.GetButton("Fire1"))
            {
                // The 90° added to angle for sprite rotation is taken off again to give the firing
                // direction.
                currentWeapon.Fire(angle - 90, IsInCar ? carGunTransform : gunTransform);

            }

            if (Input.GetButtonUp("Fire1"))
            {
                currentWeapon.UpdateFire();
            }
        }
        else
        {
            if (Input.GetButton("Fire1"))
            {
                heroGun.fire(angle - 90, gunTransform);
            }

            if (Input.GetButtonUp("Fire1"))
            {
                heroGun.updateFire();
            }
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Leaves Update during the cooldown; the rest of the method is only the Space
            // handling.
            if (!_canEnterCar)
                return;
            if (_isInCar)
            {
                foreach (Transform k in transform)
                {
                    if (k.name.Equals("Car"))
                    {
                        k.gameObject.audio.mute = true;	
                    }
                    else
                        if (k.name.Equals("Hero"))
                        {
                            k.gameObject.audio.mute = false;
                        }
                }
                EnterCar(false);
                StartCoroutine(CanEntercolldown());
            }
            else
            {
                // The nearest enterable car comes from an EmptyCarHint child of the GameManager
                // object; without it Space does nothing on foot.
                Transform emptyCarHint = GameManager.instance.gameObject.transform.FindChild("EmptyCarHint");
                if (emptyCarHint == null)
                    return;
                EmptyCarHint ech = emptyCarHint.GetComponent<EmptyCarHint>();
                CheckEnterCar(ech.NearestCar);
                // The hint is hidden and the cooldown started only if CheckEnterCar actually put
                // the hero in a car.
                if (IsInCar)
                {
                    ech.ShowHint(false);
                    StartCoroutine(CanEntercolldown());
                }
            }
        }
    }
    
    /// <summary>
    /// Функция для виртуалки
    /// </summary>
    public void PressSpace()
    {
        if (_isInCar)
        {
            foreach (Transform k in transform)
            {
                if (k.name.Equals("Car"))
                {
                    k.gameObject.audio.mute = true;
                }
                else
                    if (k.name.Equals("Hero"))
                    {
                        k.gameObject.audio.mute = false;
                    }
            }
            EnterCar(false);
        }
        
    }
    /// <summary>
    /// VERSION_1 car: W beats S and A beats D, and the summed direction is normalized and scaled,
    /// e.g. W+D gives (0.707, 0.707) × speed. With no key the velocity is left unchanged, so the
    /// car keeps moving.
    /// </summary>
    private void Motor1(float speed)
    {
        Vector3 move = new Vector3();
        if (Input.GetKey(KeyCode.W))
        {
            move += new Vector3(0, 1);
            _isActiveEngine = true;
        }
        else
            if (Input.GetKey(KeyCode.S))
            {
                move += new Vector3(0, -1);
                _isActiveEngine = true;
            }
        if (Input.GetKey(KeyCode.A))
        {
            move += new Vector3(-1, 0);
        }
        else
            if (Input.GetKey(KeyCode.D))
            {
                move += new Vector3(1, 0);
            }

        if (move.magnitude > 0.001f)
        {
            move = Vector3.Normalize(move);
            move *= speed;
            rigidbody2D.velocity = move;
        } //if magnitude >0
    } //motor1

    /// <summary>
    /// VERSION_2 car driven by forces: lights follow the sign of the Vertical axis, currentSpeed
    /// ramps and is clamped to ±ForwardSpeed, and the Horizontal axis turns the body in proportion
    /// to speed, so it cannot turn while standing still.
    /// </summary>
    private void Motor2(float speed)
    {
        float forwAndBackward = Input.GetAxis("Vertical");

        if (forwAndBackward > 0)
        {
            ShowFwdLights(true);
            ShowBackLights(false);
        }

        if (forwAndBackward < 0)
        {
            ShowFwdLights(false);
            ShowBackLights(true);
        }

        if (forwAndBackward == 0)
        {
            ShowFwdLights(false);
            ShowBackLights(false);
        }

        // Figure out what speed we should be going, capping it if we're going too fast
        if (forwAndBackward != 0)
        {
            _isActiveEngine = true;
            // Runs in FixedUpdate, where Time.deltaTime gives the physics step; e.g. Acceleration
            // 40 at 0.02 s adds 0.8 per step, reaching 40 from rest in 50 steps (1 s).
            currentSpeed += Acceleration * Time.deltaTime * forwAndBackward;
           

            if (currentSpeed > ForwardSpeed)
            {
                currentSpeed = ForwardSpeed;
            }

            else if(currentSpeed < -ForwardSpeed)
            {
              currentSpeed = -ForwardSpeed;
            }
        }

        else
        {
            // Drag only lowers the value toward zero, so a negative reverse speed becomes 0 on the
            // first step without input.
            currentSpeed -= Drag * Time.deltaTime;
            if (currentSpeed < 0)
            {
                currentSpeed = 0f;
            }
        }
  
        // Add the force and update the angular velocity
        rigidbody2D.AddRelativeForce(Vector2.up * currentSpeed);
        // E.g. Horizontal 1, speed 20, WheelFactor 5 gives -100 °/s; the sign flip makes right
        // input turn clockwise.
        rigidbody2D.angularVelocity = Input.GetAxis("Horizontal") * -1 * currentSpeed * WheelFactor;

        // Braking (negative input) above 70% of top speed, e.g. above 28 of 40, drops a skid mark
        // each step; it is parented to the hero's parent so it stays in the world, and removed
        // after 3 s.
        if ((TirePrefab != null) && (forwAndBackward<0) && (currentSpeed > (ForwardSpeed * 0.7f)))
        {
            GameObject tire = Instantiate(TirePrefab, transform.position, transform.rotation) as GameObject;
            tire.transform.parent = transform.parent;
            Destroy(tire, 3);
        }

		Vector3 mousePosition = Input.mousePosition;
	    Vector3 heroScreenPos = Camera.main.WorldToScreenPoint(transform.position);
		mousePosition.x = mousePosition.x - heroScreenPos.x;
		mousePosition.y = mousePosition.y - heroScreenPos.y;
		// Aim angle from the hero's screen position to the mouse: mouse straight right gives atan2
		// 0, so 90°; straight above gives 180°.
		angle = Mathf.Atan2(mousePosition.y, mousePosition.x) * Mathf.Rad2Deg + 90f;
        carGunTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
    }

    /// <summary>
    /// VERSION_3: HeroCarMotor does the driving; this only updates the aim angle used by Update
    /// when firing.
    /// </summary>
    private void Motor3(float speed)
    {
        HeroCarMotor heroCarMotor = (HeroCarMotor)motor;

        heroCarMotor.Run(speed);

		Vector3 mousePosition = Input.mousePosition;
		Vector3 heroScreenPos = Camera.main.WorldToScreenPoint (transform.position);
		mousePosition.x = mousePosition.x - heroScreenPos.x;
		mousePosition.y = mousePosition.y - heroScreenPos.y;
		angle = Mathf.Atan2 (mousePosition.y, mousePosition.x) * Mathf.Rad2Deg + 90f;
    }

    /// <summary>
    /// VERSION_4 to VERSION_6 drive through motor.Run() and ignore the speed value; like Motor3
    /// they only update the aim angle and never set _isActiveEngine.
    /// </summary>
    private void Motor4()
    {
        TDCar tdCar = (TDCar)motor;

        tdCar.Run();

        Vector3 mousePosition = Input.mousePosition;
        Vector3 heroScreenPos = Camera.main.WorldToScreenPoint(transform.position);
        mousePosition.x = mousePosition.x - heroScreenPos.x;
        mousePosition.y = mousePosition.y - heroScreenPos.y;
        angle = Mathf.Atan2(mousePosition.y, mousePosition.x) * Mathf.Rad2Deg + 90f;
    }

    private void Motor5()
    {
        CarMovement carMovement = (CarMovement)motor;

        carMovement.Run();

        Vector3 mousePosition = Input.mousePosition;
        Vector3 heroScreenPos = Camera.main.WorldToScreenPoint(transform.position);
        mousePosition.x = mousePosition.x - heroScreenPos.x;
        mousePosition.y = mousePosition.y - heroScreenPos.y;
        angle = Mathf.Atan2(mousePosition.y, mousePosition.x) * Mathf.Rad2Deg + 90f;
    }

    private void Motor6()
    {
        CarVersion6 carVersion6 = (CarVersion6)motor;

        carVersion6.Run();

        Vector3 mousePosition = Input.mousePosition;
        Vector3 heroScreenPos = Camera.main.WorldToScreenPoint(transform.position);
        mousePosition.x = mousePosition.x - heroScreenPos.x;
        mousePosition.y = mousePosition.y - heroScreenPos.y;
        angle = Mathf.Atan2(mousePosition.y, mousePosition.x) * Mathf.Rad2Deg + 90f;
    }
    /// <summary>
    /// Same WASD movement as Motor1, plus rotating the whole object to face the mouse.
    /// </summary>
    private void HeroMotor(float speed)
    {
        Vector3 move = new Vector3();
        if (Input.GetKey(KeyCode.W))
        {
            move += new Vector3(0, 1);
        }
        else
            if (Input.GetKey(KeyCode.S))
            {
                move += new Vector3(0, -1);
            }
        if (Input.GetKey(KeyCode.A))
        {
            move += new Vector3(-1, 0);
        }
        else
            if (Input.GetKey(KeyCode.D))
            {
                move += new Vector3(1, 0);
            }

        if (move.magnitude > 0.001f)
        {
            move = Vector3.Normalize(move);
            move *= speed;
            rigidbody2D.velocity = move;
        } //if magnitude >0

        Vector3 mousePosition = Input.mousePosition;
        Vector3 heroScreenPos = Camera.main.WorldToScreenPoint(transform.position);
        mousePosition.x = mousePosition.x - heroScreenPos.x;
        mousePosition.y = mousePosition.y - heroScreenPos.y;
        angle = Mathf.Atan2(mousePosition.y, mousePosition.x) * Mathf.Rad2Deg + 90f;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));

    }

    /// <summary>
    /// On-foot movement, called from FixedUpdate. Smoothed axes set the animator speed, while the
    /// velocity is always the normalized direction × speed, so partial stick input still moves at
    /// full speed. Raw axes decide when to stop, so the hero halts as soon as keys are released
    /// even though the smoothed axes are still decaying.
    /// </summary>
    private void HeroMotorV2(float speed)
    {
        Vector3 move = new Vector3();
        float vertFector = Input.GetAxis("Vertical");
        move += new Vector3(0, vertFector);

        float horFector = Input.GetAxis("Horizontal");       
        move += new Vector3(horFector, 0);

        if (Input.GetAxisRaw("Horizontal") == 0 && Input.GetAxisRaw("Vertical") == 0)
        {
            SetAnimatorSpeed(0);
            rigidbody2D.velocity = Vector3.zero;
        }
        else
        {
            // Passes the raw magnitude, which can reach about 1.41 on a diagonal.
            SetAnimatorSpeed(move.magnitude);
            if (move.magnitude > 0.001f)
            {
                move = Vector3.Normalize(move);
                move *= speed;
                rigidbody2D.velocity = move;
            } //if magnitude >0
        }

        Vector3 mousePosition = Input.mousePosition;
        Vector3 heroScreenPos = Camera.main.WorldToScreenPoint(transform.position);
        mousePosition.x = mousePosition.x - heroScreenPos.x;
        mousePosition.y = mousePosition.y - heroScreenPos.y;
        angle = Mathf.Atan2(mousePosition.y, mousePosition.x) * Mathf.Rad2Deg + 90f;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
        if (carGunTransform != null)
            carGunTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle + 180f));

    }
    
    /// <summary>
    /// Physics step: _isActiveEngine is cleared and only Motor1 or Motor2 can set it again, so
    /// engine sound plays only for those types. The car uses CarSpeed, the hero uses the SPEED
    /// attribute, and a slow zone scales only the on-foot speed; the car is slowed through extra
    /// drag in SetSlowMove.
    /// </summary>
    void FixedUpdate()
    {
        if (!GameManager.instance.Inited) return;

        HeroHealth heroHealth = GameManager.instance.GetHeroHealth();

        if ((heroHealth != null) && (heroHealth.IsDead))
        {
            return;
        }

        _isActiveEngine = false;
        

        float speed;
        if (_isInCar)
        {
            speed = CarSpeed;
        }
        else
        {
            speed = GameManager.instance.GetHeroAttribute(ERPGAttributeType.SPEED).CurValue;
        }

        if(_slowMove && !_isInCar)
        {
            speed *= Singleton<GameSettings>.Instance.slowTagValue;
        }

        if (!_isInCar)
        {
            HeroMotorV2(speed);
        }
        else
        {
            switch (carMotorType)
            {
                case CarMotorType.VERSION_1:
                    Motor1(speed);
                    break;
                    case CarMotorType.VERSION_2:
                    Motor2(speed);
                break;
                case CarMotorType.VERSION_3:
                Motor3(speed);
                break;

                case CarMotorType.VERSION_4:
                Motor4();
                break;

                case CarMotorType.VERSION_5:
                Motor5();
                break;

                case CarMotorType.VERSION_6:
                    Motor6();
                break;
                // Values outside the enum fall back to the VERSION_2 behaviour.
                default:
                    Motor2(speed);
                    break;
            }
           
        }
        if (_isInCar && _isActiveEngine)
        {
            // Started on every active step; PlayEngine returns at once while _isPlayEngine is set,
            // so only one clip runs at a time.
            StartCoroutine (PlayEngine());
        }
    } //fixed update
 
    /// <summary>
    /// Same force-based drive as Motor2, without the light toggling and without rotating
    /// carGunTransform.
    /// </summary>
    private void AlternativeCarControl ()
	{
		// Check the control input and figure out how fast we should be going
		float forwAndBackward = Input.GetAxis("Vertical");
		
		if(forwAndBackward != 0)
		{
            _isActiveEngine = true;
		    currentSpeed += Acceleration * Time.deltaTime * forwAndBackward;
			
			if (currentSpeed > ForwardSpeed) 
			{
				currentSpeed = ForwardSpeed;
			} 
			else if(currentSpeed < -ForwardSpeed)
			{
				currentSpeed = -ForwardSpeed;
			}
		}
		else
		{
			currentSpeed -= Drag * Time.deltaTime;
			if(currentSpeed < 0)
			{
				currentSpeed = 0;
			}
		}
		
		// Add the force and update the angular velocity
		rigidbody2D.AddRelativeForce(Vector2.up * currentSpeed);
		rigidbody2D.angularVelocity = Input.GetAxis("Horizontal") * -1 * currentSpeed * WheelFactor;

		if ((TirePrefab != null) && (forwAndBackward<0) && (currentSpeed > (ForwardSpeed * 0.7f)))
		{
			GameObject tire = Instantiate(TirePrefab, transform.position, transform.rotation) as GameObject;
			tire.transform.parent = transform.parent;
			Destroy(tire, 3);
		}

		Vector3 mousePosition = Input.mousePosition;
		Vector3 heroScreenPos = Camera.main.WorldToScreenPoint (transform.position);
		mousePosition.x = mousePosition.x - heroScreenPos.x;
		mousePosition.y = mousePosition.y - heroScreenPos.y;
		angle = Mathf.Atan2 (mousePosition.y, mousePosition.x) * Mathf.Rad2Deg + 90f;
	}

    /// <summary>
    /// Needs a child at path Car/engine with an AudioSource; otherwise it ends without sound. The
    /// flag is held for the clip length minus 0.1 s, so the next call from FixedUpdate can start
    /// the clip again just before it ends.
    /// </summary>
    private IEnumerator PlayEngine()
    {
        Transform engine = transform.Find("Car/engine");
        if (engine == null)
            yield break;
        AudioSource es = engine.audio;
        if (_isPlayEngine) yield break;
        if ((es != null) && (engineSound != null))
        {
            _isPlayEngine = true;
            es.PlayClip(engineSound);

            yield return new WaitForSeconds(engineSound.length - 0.1f);//чтобы чуть раньше запустить новый звук
            _isPlayEngine = false;
        }
    }

    /// <summary>
    /// Plays through this object's own AudioSource; a missing source or clip does nothing.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        if ((audio != null) && (clip != null))
        audio.PlayClip(clip);
    }

    private void StopSound()
    {
        if(audio != null)
        audio.Stop();
    }

    /// <summary>
    /// Old weapon system only: the gun is set up from the type, WalkSpeed follows the weapon when
    /// isSpeedDependOfWeapon is on, and the HUD image is refreshed, which needs canvas from Start.
    /// </summary>
    private void initWeapon(WeaponManager.WeaponType weaponType)
    {
        heroGun.initWithWeaponType(weaponType);

        if (Singleton<GameSettings>.Instance.isSpeedDependOfWeapon)
        {
            WalkSpeed = WeaponManager.getWalkSpeed(weaponType);
        }
        
        canvas.GetComponent<HUD>().updateWeaponImage();
    }

    public WeaponManager.WeaponType WeaponType
    {
        get { return weaponType; }
        set { weaponType = value; }
    }

    /// <summary>
    /// Point at dist from carPos on a bearing measured clockwise from up: cos gives the vertical
    /// offset and sin the horizontal one. E.g. angle 90, dist 2 gives (x + 2, y). A negative angle
    /// picks a random whole bearing 0 to 359. The result is passed through
    /// Pathfinder2D.NormalizeXY.
    /// </summary>
    private Vector2 CalcExitCarPos(float angle, Vector3 carPos, float dist)
    {
        //angle - угол, под которым ставиться точка. 0 - вверх, 90 - вправо,
        //180 - вниз, 270 - влево, отрицательные углы - любые
        float ang = UnityEngine.Random.Range(0,360);
        if (angle >= 0)
        {
            ang = angle;
        }
        float distOnAxis = dist;
        Vector3 posCar = carPos;

        float defPerUD = distOnAxis * Mathf.Cos(ang * Mathf.Deg2Rad);
        float defPerLR = distOnAxis * Mathf.Sin(ang * Mathf.Deg2Rad);

        float newPosX = posCar.x + defPerLR;
        float newPosY = posCar.y + defPerUD;
        Vector2 pos = new Vector2(newPosX, newPosY);
        pos = Pathfinder2D.Instance.NormalizeXY(pos);
        return new Vector2(pos.x, pos.y);
    }
    
    /// <summary>
    /// Tries bearings 0 to 359 one degree at a time and returns the first spawnable point whose
    /// closest pathfinding node is walkable, snapped to that node. Vector2.zero stands for no point
    /// found.
    /// </summary>
    private Vector2 FindExitCarPosAtDist(int times, float dist)
    {
        for (int i = 0; i < 360; ++i)
        {
            Vector2 exitCarPos = CalcExitCarPos(i, transform.position, dist);
            bool can = PathAdapter.Instance.canSpawn(
                                new Vector2(exitCarPos.x, exitCarPos.y));
            if (can)
            {
                Node node = Pathfinder2D.Instance
                        .FindClosestNode(
                         new Vector3(exitCarPos.x, exitCarPos.y));
                if (node != null && node.walkable)
                {
                    exitCarPos.x = node.xCoord;
                    exitCarPos.y = node.yCoord;
                    return exitCarPos;
                }
            }
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Widens the search ring up to 10 times, e.g. minDist 1 and delta 0.2 try 1.0, 1.2 … 2.8, and
    /// returns Vector2.zero if every ring fails.
    /// </summary>
    private Vector2 FindExitCarPos(float minDist, float delta)
    {
        float dist = minDist;
        Vector2 exitPos = Vector2.zero;
        for (int i = 0; i < 10; ++i)
        {
            exitPos = FindExitCarPosAtDist(360, dist);
            if (exitPos != Vector2.zero)
            {
                return exitPos;
            }
            else
            {
                dist += delta;//if not free position, we increase the distance
            }
        }
        return exitPos;
    }

    /// <summary>
    /// Parked car left behind: a clone of CarSprite with the hero's scale and parent, a kinematic
    /// body and box collider, and the EmptyCar tag that CheckEnterCar looks for.
    /// </summary>
    private GameObject CreateEmptyCar(Vector3 pos, Quaternion rot)
    {
        GameObject obj = Instantiate(CarSprite, pos, rot) as GameObject;
        obj.transform.localScale = transform.localScale;
        obj.transform.parent = transform.parent;
        obj.SetActive(true);
        Rigidbody2D rbody = obj.AddComponent<Rigidbody2D>();
        rbody.isKinematic = true;
        obj.AddComponent<BoxCollider2D>();
        obj.tag = "EmptyCar";
        return obj;
    }
     
    /// <summary>
    /// The pose is read before the hero moves so the parked car appears where the driving car was.
    /// On success the hero keeps its z, the car and its current HP are recorded so re-entering the
    /// same car restores them, and entry stays blocked until a cooldown clears _canEnterCar.
    /// </summary>
    private bool ExitCar()
    {
        Vector3 oldPos = transform.position;
        Quaternion oldRot = transform.rotation;

        Vector2 exitPos = FindExitCarPos(Singleton<GameSettings>.Instance.exitCarDist, 0.2f);
        if (exitPos != Vector2.zero)
        {
            transform.position = new Vector3(exitPos.x, exitPos.y, transform.position.z);
            GameObject emptyCar = CreateEmptyCar(oldPos, oldRot);
            Singleton<GameSettings>.Instance.lastCar = emptyCar;
            Singleton<GameSettings>.Instance.lastCarHP = GameManager.instance.GetHeroAttribute(ERPGAttributeType.CAR_HP).CurValue;
            
            _canEnterCar = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Copies mass, drag and angular drag from the first child named CarRigidbody or HeroRigidbody
    /// of the session's current object; with no match the body keeps its values. This also undoes
    /// the extra drag added by SetSlowMove.
    /// </summary>
    private void ChangeRigidBody(bool car)
    {
        Debug.Log("ChangeRigidBody "+ Camera.main.transform.position);

        //только для глобальной карты
        ChangeGlobalMapCamera(car);

        string checkName = car ? "CarRigidbody" : "HeroRigidbody";
        foreach (Transform t in GamerController.Session.CurrentGO.transform)
        {
            if (t.name.Equals(checkName))
            {
                rigidbody2D.mass = t.rigidbody2D.mass;
                rigidbody2D.drag = t.rigidbody2D.drag;
                rigidbody2D.angularDrag = t.rigidbody2D.angularDrag;
                return;
            }
        }
    }
    /// <summary>
    /// Plays a sound on the object hit when its tag is Can or MovingObject; a tag can match only
    /// one of the two.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Can"))
        {
            SoundManager.instance.PlaySelfSound(Singleton<GameSettings>.Instance.GlobalParams.carHitObjWithTagCan,
                    0f, 0f,
                    coll.gameObject);
        }
        if (coll.gameObject.CompareTag("MovingObject"))
        {
            SoundManager.instance.PlaySelfSound(Singleton<GameSettings>.Instance.GlobalParams.heroHitMovingObjectSoundId,
                    0f, 0f,
                    coll.gameObject);
        }
    }

    private void OnCollisionExit2D(Collision2D coll)
    {

    }

    /// <summary>
    /// Repeated entries while already slowed return early so car drag is not added twice; leaving
    /// restores drag by copying the car profile again. On foot only the flag changes and
    /// FixedUpdate applies slowTagValue.
    /// </summary>
    public void SetSlowMove(bool val)
    {
        Debug.Log("SetSlowMove " + val + "IsInCar " + IsInCar);
        if (_slowMove == val && val)
            return;
        _slowMove = val;
        if(IsInCar)
        {
            if(val)
            {
                rigidbody2D.drag += Singleton<GameSettings>.Instance.slowTagCarDragValue;
                
            }
            else
            {
                ChangeRigidBody(IsInCar);
            }
        }
    }

    /// <summary>
    /// Ram damage needs the car, an Enemy-tagged collider, a speed factor of at least
    /// minDamageSpeed in absolute value and the cooldown to be over. The Enemy component may be on
    /// the collider or on a parent; if neither has one, no damage is dealt and no cooldown starts.
    /// </summary>
    private void MakePressDmg(Collider2D other)
    {
        if (!_canPress)
            return;
        if (IsInCar && (other.tag.Equals("Enemy")) &&
            (Mathf.Abs(GetSpeedFactor()) >= minDamageSpeed))
        {

            Enemy sc = other.gameObject.GetComponent<Enemy>();
            if (sc == null)
                sc = other.gameObject.GetComponentInParent<Enemy>();
            if (sc == null)
                return;
            sc.makeDamage(PressCarDamage, this.gameObject, transform.position, 
                Mathf.Abs(GetSpeedFactor()) * carDeathImpulse);
            StartCoroutine(MakePressCooldown());
        }
    }

    private IEnumerator MakePressCooldown()
    {
        _canPress = false;
        yield return new WaitForSeconds(taranInterval);
        _canPress = true;
    }
    /// <summary>
    /// Ram damage is checked on both enter and stay, so an enemy pushed along by the car is hit
    /// again each taranInterval while speed stays high.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("SlowMove"))
        {
            SetSlowMove(true);
        }
        MakePressDmg(other);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag.Equals("SlowMove"))
        {
            SetSlowMove(false);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        MakePressDmg(other);
    }

    // Pickups

    #region Apply Pickup

    public static void PickupWeapon()
    {
        GameManager.instance.heroWeaponUpgradeManager.CheckUpgradeWeapon_2(0.1f);
    }

    /// <summary>
    /// The amount is a random value between the pickup's minValue and maxValue, rounded, e.g. 10 to
    /// 20 giving 14.37 becomes 14. Health grants its bonus experience only when HP was already
    /// within 0.1 of base before healing, and the supermedkit cheat triples the heal. The pickup is
    /// returned to TrashMan after use.
    /// </summary>
    public void ApplyPickup(Pickup pickup)
    {
        float value = UnityEngine.Random.Range(pickup.minValue, pickup.maxValue);
        value = Mathf.Round(value);
        switch (pickup.attributeType)
        {
            case Pickup.AttributeType.CURRENCY_1:
                Singleton<GameSettings>.Instance.heroDollars += value;
                GameManager.instance.OnChangeCurrency(2f);

                GamerController.Session.RewardExp(pickup.bonus_exp);
                break;
            case Pickup.AttributeType.CURRENCY_2:
                Singleton<GameSettings>.Instance.heroRubles += value;
                GamerController.Session.RewardExp(pickup.bonus_exp);
                break;
            case Pickup.AttributeType.HEALTH:
                if(Singleton<GameSettings>.Instance.cheat_codes.supermedkit)
                {
                    value *= 3;
                }
                RPGAttribute hpAttr = GameManager.instance.GetHeroAttribute(ERPGAttributeType.HP);
                if (Mathf.Abs(hpAttr.CurValue - hpAttr.BaseValue) < 0.1f)
                {
                    GamerController.Session.RewardExp(pickup.bonus_exp);
                }
                hpAttr.HealDamage(value);
                break;
            case Pickup.AttributeType.WEAPON:
                PickupWeapon();
                break;
        }
        
        // UniqueDrop pickups publish the weapon pickup event whatever their attribute type.
        if(pickup.CompareTag("UniqueDrop"))
        {
            GameEvents.PublishPickupWeapon();
        }

        TrashMan.despawn(pickup.gameObject);
    }

    #endregion

    /// <summary>
    /// Snapshot of the main camera and its APCamera settings into saveHeroCamera, from Awake.
    /// </summary>
    private void SaveCameraData()
    {
        saveHeroCamera.background = Camera.main.backgroundColor;
        saveHeroCamera.size = Camera.main.orthographicSize;

        APCamera ap = Camera.main.GetComponent<APCamera>();
        saveHeroCamera.m_marginX = ap.m_marginX;
        saveHeroCamera.m_marginY = ap.m_marginY;
        saveHeroCamera.m_offset = ap.m_offset;
        saveHeroCamera.m_faceLead = ap.m_faceLead;
        saveHeroCamera.m_faceLeadPower = ap.m_faceLeadPower;
        saveHeroCamera.bounds = ap.bounds;
        saveHeroCamera.m_speed = ap.m_speed;
        saveHeroCamera.m_clampEnabled = ap.m_clampEnabled;
    }

    private void CopyCameraData(CameraData cd)
    {
        Camera.main.backgroundColor = cd.background;
        Camera.main.orthographicSize = cd.size;

        APCamera ap = Camera.main.GetComponent<APCamera>();
        ap.m_marginX = cd.m_marginX;
        ap.m_marginY = cd.m_marginY;
        ap.m_offset = cd.m_offset;
        ap.m_faceLead = cd.m_faceLead;
        ap.m_faceLeadPower = cd.m_faceLeadPower;
        // A profile without bounds leaves the camera's current bounds in place.
        if (cd.bounds != null)//для статических счетов
        {
            ap.bounds = cd.bounds;
        }
        ap.m_speed = cd.m_speed;
        ap.m_clampEnabled = cd.m_clampEnabled;
    }


    //------------------------------------------------
    /// <summary>
    /// смена камеры для глобальной карты
    /// </summary>
    /// <param name="car"></param>
    public void ChangeGlobalMapCamera(bool car)
    {
        if (carCamera == null)
            return;
        if (Application.loadedLevelName.CompareTo(
            Singleton<GameSettings>.Instance.GlobalParams.globalMapName) != 0)
            return;
        ChangeCameraPivot(car);
        if (car)
        {
            CopyCameraData(carCamera);
        }
        else
        {
            CopyCameraData(saveHeroCamera);
        }
    }

    //--------------------------------------------------------------
    //создает следы колес для машины
    private void CheckMarkTire()
    {
        if (!IsInCar)
        {
            return;
        }
        _timeTire += Time.deltaTime;
        if (_timeTire >
            Singleton<GameSettings>.Instance.GlobalParams.HeroCarTireTimeSpace)
        {
            _timeTire = 0;
            if (CurrentSpeed < 
                Singleton<GameSettings>.Instance.GlobalParams.minSpeedForTire)
            {
                return;
            }

                GameObject tire = TrashMan.SafeSpawn(
                                    Singleton<GameSettings>.Instance.GlobalParams.HeroCarTirePrefab,
                                    _tireSlot.position, _tireSlot.rotation);
                tire.transform.parent = GameManager.instance.bulletCollection.transform;
        }
    }

    /// <summary>
    /// Loop started in OnEnable and stopped by OnDisable: each HeroCarTireTimeSpace seconds, while
    /// in a car and at or above minSpeedForTire in absolute value (so reversing counts), a tire
    /// mark spawns at _tireSlot under bulletCollection.
    /// </summary>
    private IEnumerator ChekMarkTires()
    {
        while(true)
        {
            if(IsInCar && 
                Mathf.Abs(CurrentSpeed) >=
                Singleton<GameSettings>.Instance.GlobalParams.minSpeedForTire)
            {
                GameObject tire = TrashMan.SafeSpawn(
                            Singleton<GameSettings>.Instance.GlobalParams.HeroCarTirePrefab,
                            _tireSlot.position, _tireSlot.rotation);
                tire.transform.parent = GameManager.instance.bulletCollection.transform;
                SpriteRenderer ren = 
                    (SpriteRenderer)tire.renderer;
                // Alpha is set to 1 and RGB kept, so each mark starts fully visible.
                ren.color = new Color(
                    ren.color.r, ren.color.g, ren.color.b, 1f);
            }
            yield return new WaitForSeconds(Singleton<GameSettings>.Instance.GlobalParams.HeroCarTireTimeSpace);
        }
    }

    /// <summary>
    /// VERSION_1 is 0 and the rest follow in order up to 5; VERSION_1/VERSION_2 map to
    /// Motor1/Motor2, VERSION_3 to HeroCarMotor, VERSION_4 to TDCar, VERSION_5 to CarMovement and
    /// VERSION_6 to CarVersion6.
    /// </summary>
    public enum CarMotorType
    {
        VERSION_1=0,
        VERSION_2,
        VERSION_3,
        VERSION_4,
        VERSION_5,
        VERSION_6
    }
}
