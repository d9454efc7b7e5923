/*
 * Drives one projectile from launch to removal. init aims and launches it, and Update detonates
 * and despawns it once it passes its range. The physics callbacks choose between a ricochet,
 * damage to enemies or the hero, a splash detonation and a despawn. The despawning flag is set as
 * soon as BulletDespawn starts and cleared in OnEnable, and Update and the trigger handler check
 * it, so a bullet stops acting once its removal begins.
 */
using UnityEngine;
using System.Collections;
using RenleTra;
using System.Collections.Generic;

/// <summary>
/// Скрипт-контроллер. Висит на каждом обьекте пули.
/// </summary>
public class Bullet : MonoBehaviour {
    /// <summary>
    /// Скорость полета. Присваивается при спавне объекта.
    /// </summary>
    [HideInInspector]
    public float speed = 12;

    /// <summary>
    /// Both ids default to -1; enemyCarHitSndId replaces enemyHitSndId when the hit enemy's name
    /// contains Car or car.
    /// </summary>
    public int enemyHitSndId = -1;
    public int enemyCarHitSndId = -1;
    public float         deathImpulse = 5;
	/// <summary>
	/// Scales the vector from the hero to the enemy on each enemy hit; zero or below disables the
	/// push.
	/// </summary>
	public float           pushImpulse = 20;
	/// <summary>
	/// A piercing bullet is not despawned after it damages an enemy, and it still reacts to
	/// triggers while despawning.
	/// </summary>
	public bool          piersingEffect;
    public GameObject woundEffectPrefab;

    [Header("Richochet")]
	public float         ricochetTime = 0.6f; //задержка перед сбросом
	public bool          ricochetHero;		  //ricochet работает для героя, если установлен этот флаг
    public int ricochetSndId = -1;
    public float minRicochetTorgue = 0.1f;
    public float maxRicochetTorgue = 1f;

    [Header("Hole")]
    public GameObject holePrefab;
    public bool noRotatedHole = false;

	private Vector3      vel;
	private Vector3      beginPos;
    private int maxPath = 0;                    // Дальность полета
    [HideInInspector]
	public float 		 damage = 5;

    [Header("Splash damage")]
    public bool dealSplashDamage = false;
    public float splashRadius = 1;
    public float splashDamage = 5;
    public float splashPower = 5;
    public int denotateSound_id;
    public GameObject splashParticlesPrefab;
    /// <summary>
    /// Enemy bullets stop on colliders that carry these tags, while detonation skips colliders
    /// whose tags are in splashIgnoreTags.
    /// </summary>
    public List<string> detonateTags = new List<string>(new string[] { "Wall", "FireWall", "Player" });
    public List<string> splashIgnoreTags = new List<string>(new string[] { "Wall", "Bullet", "Player" });
    /// <summary>
    /// Это пуля противника.
    /// </summary>
	public bool  IsEnemyBullet {
		get {return  isEnemy; }
	}

	private bool    isEnemy;
    private bool despawning;

	void Awake() {
		ApplyEffects();
        // The handler stays subscribed for the object's lifetime, and OnDestroy removes it so the
        // event never calls into a destroyed bullet.
        GameEvents.onMiniBossDeaded += OnMiniBossDeaded;
    }
    
    void OnDestroy() {
        GameEvents.onMiniBossDeaded -= OnMiniBossDeaded;
    }
	
	void Start() {
		ApplyEffects();		
	}

	void ApplyEffects() {
	}

    public void OnMiniBossDeaded() {
        // Unity cannot start a coroutine on an inactive object, hence the check; the bullet is
        // removed at once and leaves no hole.
        if(gameObject.activeSelf) StartCoroutine(BulletDespawn(false, 0));
    }

    public void PlaySound(AudioClip clip) {
		if (audio != null && clip != null) {
            Debug.Log("PlaySound " + gameObject.name);
            audio.PlayClip(clip);			
		}
	}

	void FixedUpdate() {
        if (despawning) return;
    }

	void Update () {
        if (despawning) return;
        // Timeout
        if (Vector3.Distance(beginPos, rigidbody2D.transform.position) > maxPath) {
            // Past its range the bullet detonates and despawns with a hole after a random delay
            // below bulletDespawnDelay times the dispersion. BulletDespawn sets despawning before
            // its first yield, so this runs once per flight.
            Detonate();
            StartCoroutine(BulletDespawn(true, Random.Range(0, GameSettings.Instance.GlobalParams.bulletDespawnDelay * _dispersionCoeff)));
        }
	}

    float _realAngle;
    public float GetRealAngle () {
        return _realAngle;
    }
    float _dispersionCoeff = 1;
    /// <summary>
    /// Запускает пулю из точки objectPos под углом angle.
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="objectPos"></param>
    /// <param name="maxPath"></param>
    /// <param name="dispersionCoeff"></param>
    public void init(float angle, Vector3 objectPos, int maxPath, int dispersionCoeff)
	{
        _dispersionCoeff = dispersionCoeff;
        // The spread is ±dispersionCoeff degrees: aiming at 90 with a coefficient of 3 gives an
        // angle from 87 to 93.
        angle += dispersionCoeff * Random.Range(-1f, 1f);
        _realAngle = angle;

        transform.position = objectPos;
        // Range jitter uses integer division: dispersionCoeff 10 with maxPath 72 gives rand 2, so
        // the range varies from 71 to 73, while 3 with 100 gives 0 and no jitter.
        float rand = dispersionCoeff * maxPath / 360;
        this.maxPath = maxPath + Mathf.RoundToInt(Random.Range(-rand/2, rand/2));
        beginPos.x = objectPos.x;
        beginPos.y = objectPos.y;

        vel.x = Mathf.Cos(angle * Mathf.Deg2Rad) * speed;
        vel.y = Mathf.Sin(angle * Mathf.Deg2Rad) * speed;
        Vector3.Normalize(vel);
        rigidbody2D.velocity = vel;

        transform.rotation = Quaternion.Euler (new Vector3(0, 0, angle));
    }

    private void Detonate()
    {
        if (!dealSplashDamage)
            return;
        Vector2 pos = transform.position;
        // Splash particles and the detonation sound play even when the circle hits nothing.
        var hits = Physics2D.OverlapCircleAll(pos, splashRadius);
        if (splashParticlesPrefab != null)
        {
            var triggerFx = (GameObject)GameObject.Instantiate(splashParticlesPrefab, pos, Quaternion.identity);
            triggerFx.SetActive(true);
            triggerFx.name = splashParticlesPrefab.name;
            triggerFx.transform.SetParent(GameManager.instance.bulletCollection.transform, true);
        }

        SoundManager.instance.PlaySelfSound(denotateSound_id, 0, 0, gameObject);
        foreach (var collider in hits)
        {
            bool tagContains = false;
            foreach (var splTag in splashIgnoreTags)
            {
                if (collider.CompareTag(splTag))
                {
                    tagContains = true;
                    break;
                }
            }
            if (tagContains)
                continue;
            Rigidbody2D enemyRb = null;
            // Force and damage need a Rigidbody2D on the collider or on its parent; a collider
            // with neither is skipped.
            enemyRb = collider.rigidbody2D;
            if (enemyRb == null && collider.gameObject.transform.parent != null)
                enemyRb = collider.gameObject.transform.parent.rigidbody2D;
            if (enemyRb != null)
            {
                Vector2 enemyPos = collider.transform.position;
                // The push is not normalized, so it grows with distance: with splashPower 5, a
                // target 0.5 away gets 2.5 and one 1 away gets 5.
                var cDir = enemyPos - pos;
                enemyRb.AddForce(cDir * splashPower);
                // isDetonate hits enemies and the hero whichever side fired, and passing false for
                // checkDetonate keeps EnemyDamage from detonating again.
                MakeDamage(collider, splashDamage, false, true);
            }
        }
    }

    #region Holes
    void NewHoleSpawn()
    {
        Vector2 pos = transform.position;
        // Integer Random.Range excludes its upper bound, so the hole gets a whole-degree rotation
        // from 0 to 358, unless noRotatedHole keeps the bullet's own.
        var rot = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 359)));
        if (noRotatedHole)
            rot = transform.rotation;
        var hole = TrashMan.SafeSpawn(holePrefab, pos, rot);
        if (hole == null)
        {
            Debug.LogError("TrashMan cannot spawn bullet hole of " + gameObject.name);
            return;
        }
        hole.transform.parent = GameManager.instance.bulletCollection.transform;
    }
    void OldHoleSpawn()
    {
        // Prefab spawning
        Vector2 pos = transform.position;
        var rot = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 359)));
        if (noRotatedHole)
            rot = transform.rotation;
        // Without a holePrefab, holes come from the TrashMan entries named BulletHole, or
        // SplashHole for splash bullets.
        string holeName = "BulletHole";
        if (dealSplashDamage)
            holeName = "SplashHole";

        var hole = TrashMan.spawn(holeName, pos, rot);
        hole.transform.parent = GameManager.instance.bulletCollection.transform;
    }

    void MakeHole()
    {
        if (holePrefab == null)
            OldHoleSpawn();
        else
            NewHoleSpawn();
    }
    #endregion

    IEnumerator BulletDespawn(bool hole, float delay = 1) {
        // The flag is set before the wait so that Update and the trigger handler stop right away,
        // for the whole delay.
        despawning = true;
        yield return new WaitForSeconds(delay);
        if(hole) MakeHole();
        // Puts the collider back into trigger mode, since a ricochet may have switched it off.
        collider2D.isTrigger = true;
        TrashMan.despawn(gameObject);
    }

    void OnEnable() {
        // Clears despawning on every enable, so a re-enabled bullet reacts to Update and to
        // triggers again.
        despawning = false;
    }

    void PushEnemy(BaseEnemy enemy) {
		if (pushImpulse <= 0)
			return;
		GameObject hero = GameManager.instance.hero;
		Vector2 enemypos = enemy.transform.position;
		// The direction runs from the hero to the enemy, not from the bullet, and its length
		// scales the push.
		var   cDir = enemypos - (Vector2)(hero.transform.position);
		enemy.rigidbody2D.AddForce(cDir * pushImpulse);			
	}

	void  ApplyEnemyDamage(BaseEnemy enemy, float damage) {
		enemy.makeDamage(damage, gameObject, GameManager.instance.hero.transform.position, deathImpulse);
        if(!enemy.IsDead){
            int hitSnd = enemyHitSndId;
            if (enemy.name.Contains("Car") || enemy.name.Contains("car"))
                hitSnd = enemyCarHitSndId;
            SoundManager.instance.PlaySelfSound(hitSnd, 0, 0, gameObject);
        }
    }

	IEnumerator  Rikochet()
    {
		// With trigger mode off the bullet bounces physically for a moment, and OnCollisionEnter2D
		// handles that contact.
		collider2D.isTrigger = false;
		rigidbody2D.AddTorque (Random.Range(minRicochetTorgue, maxRicochetTorgue));
		yield return new WaitForSeconds(0);
        // Splash bullets detonate and despawn without a hole instead of bouncing.
        if (dealSplashDamage)
        {
            Detonate();
            yield return StartCoroutine(BulletDespawn(false, 0.01f));
            yield break;
        }
            
        SoundManager.instance.PlayingSound(ricochetSndId, transform.position);
        // After one physics step the bullet is a trigger again; it then stays ricochetTime seconds
        // before it despawns with a hole.
        yield return new WaitForFixedUpdate();
        collider2D.isTrigger = true;
		yield return new WaitForSeconds (ricochetTime);
		yield return StartCoroutine(BulletDespawn(true, 0));		
	}

	void OnCollisionEnter2D(Collision2D coll)
    {
		// Every collision despawns the bullet with a hole, except a collision with a
		// FireWall-tagged object while ricochetHero is set.
		if (!coll.gameObject.tag.Equals("Player") && !ricochetHero)
			StartCoroutine(BulletDespawn(true, 0));
        else if (!coll.gameObject.tag.Equals("FireWall"))
            StartCoroutine(BulletDespawn(true, 0));
        if (!isEnemy && coll.gameObject.tag.Equals("Enemy"))
            EnemyDamage(coll.collider, damage);
	}

	void  MakeDamage(Collider2D other, float dmg, bool checkDetonate = true, bool isDetonate = false)
    {
        // Normally hero bullets hit enemies and enemy bullets hit the hero; a splash hit
        // (isDetonate) affects both, whichever side fired.
        bool hitTarget = (!isEnemy && other.tag.Equals("Enemy"));
        if (isDetonate)
            hitTarget = (other.tag.Equals("Enemy"));
        bool hitPlayer = (isEnemy && other.tag.Equals("Player"));
        if (isDetonate)
            hitPlayer = other.tag.Equals("Player");
        if(hitTarget)
        {
            EnemyDamage(other, dmg, checkDetonate);
        }
        if(hitPlayer)
        {
            var playerHealth = GameManager.instance.GetHeroHealth();
            MakeWound(other);
            playerHealth.makeDamage(dmg);
            // After hitting the hero the bullet despawns, even when it is a piercing one.
            StartCoroutine(BulletDespawn(false, 0.01f));
        }
    }
    void EnemyDamage(Collider2D other, float dmg, bool checkDetonate = true)
    {
        var enemy = other.gameObject.GetComponent<BaseEnemy>();
        // The BaseEnemy may sit on a parent of the hit collider; objects that have neither are
        // ignored.
        if (enemy == null)
            enemy = other.gameObject.GetComponentInParent<BaseEnemy>();
        if (enemy == null)
            return;
        MakeWound(other);
        PushEnemy(enemy);
        ApplyEnemyDamage(enemy, dmg);
        if (checkDetonate)
            Detonate();
        float despTime = 0.01f;
        if (!piersingEffect)
            StartCoroutine(BulletDespawn(false, despTime));
    }

    void MakeWound (Collider2D other) {
        // The wound effect spawns at the bullet's position and rotation and is not parented.
        if (woundEffectPrefab == null)
            return;
        Vector2 hitPos = transform.position;
        Quaternion rot = transform.rotation;
        GameObject obj = TrashMan.SafeSpawn(woundEffectPrefab, hitPos, rot);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
		// While despawning, triggers are ignored unless the bullet is piercing or the global
		// activeInDespawnTime flag keeps it active.
		if (despawning && !piersingEffect && !GameSettings.Instance.GlobalParams.activeInDespawnTime)
            return;
		// Trigger-type FireWalls never affect bullets, so only solid ones cause the ricochets
		// below.
		if (other.tag.Equals("FireWall") && other.isTrigger == true) {
			return;
		}

		if (!isEnemy) {
			// && binds tighter than ||, so hero bullets ricochet off any FireWall that gets here,
			// and off the Player only when ricochetHero is set.
			if (other.tag.Equals("FireWall") || ricochetHero && other.tag.Equals("Player")) {
				StartCoroutine(Rikochet());
			}
		}
        bool shouldDetonate = false;
        foreach (var tag in detonateTags)
        {
            if (other.CompareTag(tag))
            {
                shouldDetonate = true;
                break;
            }
        }
		// Enemy bullets stop on any collider tagged in detonateTags, and splash bullets detonate
		// first.
		if (isEnemy == true && shouldDetonate) {
            if (dealSplashDamage)
            {
                Detonate();
                StartCoroutine(BulletDespawn(false, 0.01f));
            }
            else
                StartCoroutine(BulletDespawn(false, 0));
		}
        MakeDamage(other, damage);
    }

	void OnTriggerExit2D(Collider2D other)
    {
		if (despawning)
			return;
	}

	void OnTriggerStay2D(Collider2D other)
    {
		if (despawning)
			return;
	}

	public  void  setIsEnemy(bool isEnemy) {
		// Decides which side the bullet hurts; the field defaults to false, which makes an unset
		// bullet a hero bullet.
		this.isEnemy = isEnemy;
	}

	public void OnEnabled() {

	}
}
