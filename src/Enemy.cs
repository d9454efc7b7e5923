/*
 * Controls an enemy. One frame after Start it looks up the hero, the generator and its weapon;
 * from then on, each frame it measures the distance to the hero and fires once inside the attack
 * range, which depends on difficulty. Firing goes through the Weapon component or through a legacy
 * EnemyGun, chosen by useNewWeaponHUD. Health lives in _health and is reset by initPosition; at
 * zero the enemy pays its reward and is released to the enemy generator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenleTra;

using Debug = UnityEngine.Debug;

/// <summary>
/// Скрипт-контроллер. Висит на каждом враге.
/// </summary>
public class Enemy : BaseEnemy {
    [Header("Battle")]
    public float attackRange = 4;
    public float hardcoreAttackRange = 5;
    public float health = 10;
	public float timeBetweenAttacks = 1000;
    public float maxAttackAngle = 30;
    private float moveSpeed = 0.6f;
    private float lookAtDistance = 7;

    protected float _health = 10;
	public Gun gun;
	public  GameObject   weaponPrefab;
	public  Weapon       weapon;
	private  float       distance;
    private float _a_range = 4;

	protected EnemyGenerator    enemyGenerator;
    float damping = 7;
	private WeaponManager.WeaponType	weaponType;
    Transform gunTransform;
	protected int       reward;
    HeroController hero;
    bool _newWeapon = true;
    bool _wasStart = false;
    int _enableCount = 0;
    public float cur_angle = 0;
    float _enableStartTime = 0;
    bool _was_awake = false;

    public override void Awake()
    {
        _was_awake = true;
        base.Awake();
        _newWeapon = true;
        _transform = transform;
    }

    public override bool IsEnemyDead()
    {
        return _health <= 0;
    }

    /// <summary>
    /// The first call returns at once and the second only clears the flag Awake set, so AfterSpawn
    /// runs from the third call on; every call restarts the attack-delay clock and clears
    /// IsItAttacking.
    /// </summary>
    public override void EnemyOnEnable () {
        base.EnemyOnEnable();
        _enableStartTime = Time.time;
        _enableCount++;
        IsItAttacking = false;
        if (_enableCount == 1)
            return;
        if (_was_awake)
        {
            _was_awake = false;
            return;
        }
        StartCoroutine(AfterSpawn());
    }

    /// <summary>
    /// Waits one frame before reading GameManager and the child GunObject; _wasStart stays false
    /// until the end, and AfterSpawn checks it to run this first if needed.
    /// </summary>
    IEnumerator Init () {
        _wasStart = false;
        _newWeapon = true;
        yield return 0;
        hero = GameManager.instance.GetHeroController();
        gun = new EnemyGun();
	    weaponType = WeaponManager.WeaponType.MP4;
        target = RenleTra.GameManager.instance.hero.transform;
        enemyGenerator = RenleTra.GameManager.instance.enemyGenerator;
        GunObject gunObj = GetComponentInChildren<GunObject>();
        gunTransform = gunObj.transform;
        reward = GameSettings.Instance.rewardForEnemy;
        _newWeapon = Singleton<GameSettings>.Instance.useNewWeaponHUD;
        // Выбор оружия
        if (weapon == null)
            weapon = GetComponent<Weapon>();
        initWeapon(weaponType);
        // The hardcore range applies unless the session difficulty is NORMAL.
        _a_range = hardcoreAttackRange;
        if (GamerController.Session.Difficulty == GameSettings.EGameDifficulty.NORMAL)
            _a_range = attackRange;
        _wasStart = true;
    }

	void Start () {
        StartCoroutine(Init());      
	}
	
	void Update () {
		enemyUpdate();
	}

    public override void initPosition(float[] position)
    {
        // Restores _health from the inspector value before placement, so each placement starts at
        // full health.
        _health = health;
        base.initPosition(position);
	}

	private void enemyUpdate() {
        if (!GameManager.instance.Inited)
            return;
        distance = Vector3.Distance(target.position, _transform.position);
        // Inside lookAtDistance the flag is cleared each frame, and attack sets it again within
        // range; farther out it keeps its last value.
        if (distance < lookAtDistance)
            IsItAttacking = false;
        if (distance < _a_range)
        {
			attack();
		}
	}

    public void OnDrawGizmos()
    {
        if (showDebugSmartLine && hero != null && IsItAttacking)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(_transform.position, MagicPos(weapon.CurrentWeapon.speed));
        }
        if (!showDebugSmartLine && hero != null && IsItAttacking)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(_transform.position, hero.transform.position);
        }
    }

    protected virtual void attack() {
        // No shots are fired until enemyAttackDelay seconds have passed since the last enable.
        if (Time.time < _enableStartTime + GameSettings.Instance.GlobalParams.enemyAttackDelay)
            return;
        IsItAttacking = true;

        if (_newWeapon)
        {
            Vector2 lile_magic = MagicPos(weapon.CurrentWeapon.speed);
            Vector3 real_dir = (Vector3)lile_magic - _transform.position;
            float angle = Mathf.Atan2(real_dir.y, real_dir.x) * Mathf.Rad2Deg;
            // Fires only when the facing direction is close to the aim point: with maxAttackAngle
            // 30, an offset of 25° fires and one of 35° holds fire.
            float deltaAngle = Vector3.Angle(_transform.right, real_dir);
            cur_angle = deltaAngle;
            if (deltaAngle < maxAttackAngle)
            {
                weapon.Fire(angle, gunTransform);
            }
            else {

            }
        }
        else
        {
            // The legacy gun shoots along the enemy's current z rotation, without aiming.
            gun.fire(_transform.rotation.eulerAngles.z, gunTransform);
        }
	}

	private void   lookAt() {
		Vector3 diffV3 = target.position - _transform.position;
		float angle = Mathf.Atan2(diffV3.y, diffV3.x) * Mathf.Rad2Deg;
		Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
		_transform.rotation = Quaternion.Slerp(_transform.rotation, q, Time.deltaTime * damping);
	}

	private void   move() {
		Vector2 v = new Vector2((_transform.position.x - target.position.x) * moveSpeed, (_transform.position.y - target.position.y) * moveSpeed);
		rigidbody2D.velocity = -v;
	}

    public override void makeDamage(float damage, GameObject who, Vector3 sourceImpulse, float impulse = 0) {
        if(name.Contains("Car"))
        {
            Debug.Log("make damage by " + who.name);
        }
        // At zero or below the enemy dies: OnDead runs, the reward is added to the hero's rubles,
        // and the enemy is released through the generator, fetched again here since Init may not
        // have set it yet.
        _health -= damage;
        if (_health <= 0) {
            OnDead();
            Singleton<GameSettings>.Instance.heroRubles += reward;
            enemyGenerator = RenleTra.GameManager.instance.enemyGenerator;
            enemyGenerator.releaseEnemy(this, sourceImpulse, impulse);
        }
    }

	IEnumerator  AfterSpawn () {
        if(!_wasStart)
            yield return StartCoroutine(Init());
        initWeapon(weaponType);
        // Waits one second after re-equipping before it switches to the weapon's shoot animation.
        yield return new WaitForSeconds (1.0f);
        SetAnimFire(weapon.CurrentWeapon.shootAnimName);
    }

	private void  initWeapon(WeaponManager.WeaponType weaponType) {
        // With _newWeapon the Weapon component equips itself; otherwise the legacy gun is set up
        // for the given type, which Init sets to MP4.
        if (_newWeapon)
        {
			weapon.Equip(gameObject);
		} else {
			gun.initWithWeaponType(weaponType);
		}
	}

}
