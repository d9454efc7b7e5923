/*
 * Keeps a population of pooled enemies around the hero. Each frame Update asks the current life
 * level whether a spawn is due, places one enemy on a random point around the target snapped to a
 * walkable pathfinding node, then despawns enemies outside a screen-shaped box. When enabled,
 * despawned enemies are replaced in a timed coroutine burst. availableEnemies is the shared list
 * of live enemies: SpawnEnemy adds to it, and both releaseEnemy overloads remove from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenleTra;

public class EnemyGenerator : MonoBehaviour {
    [HideInInspector]
    public List<BaseEnemy> availableEnemies;
    public int maxEnemies = 20;
    public float generateTime = 1000;
    public float lastGenerateTime;
    public Transform target;
    /// <summary>
    /// Screen height divided by width; it turns horizontal distances into vertical ones, e.g.
    /// 1080/1920 = 0.5625 makes a 10..12 horizontal range 5.625..6.75 vertically.
    /// </summary>
    float displaySizeCoef;
    public float enemySpawnHorDistMin;
    public float enemySpawnHorDistMax;
    public float enemyCarSpawnHorDistMin;
    public float enemyCarSpawnHorDistMax;
    public bool needCars = true;
	public float minSpawnSpace = 0.1f;
    public bool fastRespawnFarEnemies = true;
    public float fastRespawnInterval = 0.01f;
    public bool spawnCarOnRoudsOnly = true;
    public float enemyDespawnHorDist = 14;
    public float enemyCarDespawnHorDist = 15;
    public bool despawnFarEnemies = true;
    /// <summary>
    /// True while FastRespawn runs; releaseEnemy(false) then returns 0 at once, so no despawns
    /// happen and no second burst starts.
    /// </summary>
    bool _fastRespawnedProcess = false;


    void Start() {
        if (GameObject.Find(GameSettings.Instance.heroObjName) == null) {
            Debug.LogError("Enemy generator: PlayerCombined is undefined");
            return;
        }

        target = GameObject.Find(GameSettings.Instance.heroObjName).transform;		
        availableEnemies = new List<BaseEnemy>();
        displaySizeCoef = (float)Screen.height / (float)Screen.width;		
        Debug.Log("displaySizeCoef " + displaySizeCoef + " Screen.height " + Screen.height + " Screen.width " + Screen.width);
    }

    /// <summary>
    /// Spawns one enemy every fastRespawnInterval seconds, deleted times; it exits before setting
    /// the flag when there is no level data, and each SpawnEnemy may still fail to place its enemy.
    /// </summary>
    IEnumerator FastRespawn(int deleted) {
        var levelData = GamerController.Session.LifeLevels.GetCurrentLevelData();
        if (levelData == null) {
            yield break;
        }

        _fastRespawnedProcess = true;
        for (int i = 0; i < deleted; i++) {
            SpawnEnemy(levelData);
            yield return new WaitForSeconds(fastRespawnInterval);
        }
        _fastRespawnedProcess = false;
    }

    void Update() {
        // Nothing spawns or despawns until the game manager is initialised, or while the life
        // levels are stopped; spawning runs before despawning.
        if(!GameManager.instance.Inited)
            return;

        if (GamerController.Session.LifeLevels.Stopped)
            return;
        
        GenerateEnemy3();

        if (despawnFarEnemies) {
            var deletedCount = releaseEnemy(false);
            if(deletedCount>0 && fastRespawnFarEnemies && !_fastRespawnedProcess)
                StartCoroutine(FastRespawn(deletedCount));

        }

    }

    Enemy RandomedCar() {
        Enemy car = null;
        // The int overload of Random.Range excludes the upper bound, so type is 0, 1 or 2, each
        // picking one pooled car prefab with equal chance.
        int type = Random.Range(0, 3);
        switch (type) {
            case 0:
                car = TrashMan.spawn("CarEnemy").GetComponent<Enemy>();
                        break;
            case 1:
                car = TrashMan.spawn("CarEnemy 1").GetComponent<Enemy>();
                break;
            case 2:
                car = TrashMan.spawn("CarEnemy 2").GetComponent<Enemy>();
                break;
            default:
                car = TrashMan.spawn("CarEnemy").GetComponent<Enemy>();
                break;
        }
        return car;
    }

    Enemy RandomedEnemy() {
        Enemy enemy = null;
        int type = Random.Range(0, 3);
        switch (type) {
            case 0:
                enemy = TrashMan.spawn("Enemy").GetComponent<Enemy>();
                break;
            case 1:
                enemy = TrashMan.spawn("Enemy 1").GetComponent<Enemy>();
                break;
            case 2:
                enemy = TrashMan.spawn("Enemy 2").GetComponent<Enemy>();
                break;
            default:
                enemy = TrashMan.spawn("Enemy").GetComponent<Enemy>();
                break;
        }
        return enemy;
    }

    /// <summary>
    /// True only when the 2D raycast from XY reports a collider tagged Road or road.
    /// </summary>
    bool CheckSpawnCar(Vector2 XY) {
        RaycastHit2D hitInfo = Physics2D.Raycast(XY, (Vector2)Vector3.forward); 
        if (hitInfo.collider != null) {
            if (hitInfo.collider.CompareTag("Road") || hitInfo.collider.CompareTag("road")) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The level chooses the enemy name, and a null name means nothing spawns. A position is
    /// searched in up to 10 tries; Vector2.zero means none was found, which is recorded as a bad
    /// spawn in GameSettings.
    /// </summary>
    void SpawnEnemy(LifeLevel levelData) {
        string name = levelData.RandomedEnemyName();

        if (name == null)
            return;	

        Vector2 pos;
        // Car names ("Car" or "car") take the road path only while spawnCarOnRoudsOnly is set.
        if (spawnCarOnRoudsOnly && (name.Contains("Car") || name.Contains("car"))) {
            pos = FindCarEnemyPos(10);
            if(pos == Vector2.zero)
                Debug.Log("car not founded");

            float Distance = Vector3.Distance(target.position, pos);
        } else pos = FindEnemyPos(10);

        if (pos!=Vector2.zero) {
            BaseEnemy enemy = TrashMan.spawn(name).GetComponent<BaseEnemy>();
            if (enemy == null) {
                Debug.LogWarning("TrashMan cannot spawn enemy "+name);
                return;
            }
            enemy.initPosition(new float[] { pos.x, pos.y });

            if (GameManager.instance.enemyCollection != null)
                enemy.transform.parent = GameManager.instance.enemyCollection.transform;
            availableEnemies.Add(enemy);
            GameManager.instance.DebugLog("add enemy " + levelData.level + " " + enemy.name + " x " + pos.x + " y " + pos.y + enemy.transform.position + " count: " + availableEnemies.Count);
        } else Singleton<GameSettings>.Instance.AddBadSpawn();
    }


    /// <summary>
    /// A spawn needs every gate in order: life levels exist and are initialised, the easy_enemies
    /// cheat is not NO, level data exists, the live count is within the level maximum, and the
    /// level says it is respawn time. At most one enemy spawns per frame.
    /// </summary>
    void GenerateEnemy3() {
        if(GamerController.Session.LifeLevels==null)
            return;
        
        if(!GamerController.Session.LifeLevels.IsInited())
            return;

        if (Singleton<GameSettings>.Instance.cheat_codes.easy_enemies == GameSettings.CheatCodes.EasyEnemyType.NO)
            return;
        
        var levelData = GamerController.Session.LifeLevels.GetCurrentLevelData();
        if (levelData == null)
            return;


        if (!levelData.CheckMaxEnemies(availableEnemies.Count))
            return;
        if (levelData.IsRespawnTime())
            SpawnEnemy(levelData);

    }

    /// <summary>
    /// Picks a random point on an ellipse around the target: the horizontal radius comes from
    /// hMin..hMax and the vertical radius from the same range scaled by displaySizeCoef, then
    /// the point is snapped by NormalizeXY.
    /// </summary>
    Vector2 CalcEnemyPos(float hMin, float hMax) {
        float vMin = hMin * displaySizeCoef;
        float vMax = hMax * displaySizeCoef;
        
        // The int overload gives whole degrees from 0 to 359.
        float angle = Random.Range(0, 360);

        float horDist = Random.Range(hMin, hMax);
        float vertDist = Random.Range(vMin, vMax);
        Vector3 targetPos = target.position;
        // Sine drives x and cosine drives y, so angle 0 lies straight above the target and 90 to
        // its right; e.g. angle 90 with horDist 11 gives an x offset of 11 and a y offset of about
        // 0.
        float y_offset = vertDist * Mathf.Cos(angle * Mathf.Deg2Rad);
        float x_offset = horDist * Mathf.Sin(angle * Mathf.Deg2Rad);
        float newX = targetPos.x + x_offset;
        float newY = targetPos.y + y_offset;
        Vector2 XY = new Vector2(newX, newY);
        XY = Pathfinder2D.Instance.NormalizeXY(XY);

        return new Vector2(XY.x, XY.y);

    }

    bool CheckMinSpace(Vector2 XY) {
        foreach (Enemy e in availableEnemies) {
            var Distance = Vector3.Distance(e.transform.position, XY);
            if (Distance < minSpawnSpace)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Tries up to times random points in the car distance range. A point must be on a road, pass
    /// PathAdapter.canSpawn and have a walkable closest node, whose coordinates are returned; after
    /// all tries fail it returns Vector2.zero.
    /// </summary>
    Vector2 FindCarEnemyPos(int times = 10) {
        for (var i = 0; i < times; i++) {
            Vector2 XY = CalcEnemyPos(enemyCarSpawnHorDistMin, enemyCarSpawnHorDistMax);
            if (!CheckSpawnCar(XY))
                continue;

            bool canSpawn = PathAdapter.Instance.canSpawn(new Vector2(XY.x, XY.y));
            if (canSpawn) {

                Node availableNode = Pathfinder2D.Instance.FindClosestNode(new Vector3(XY.x, XY.y, 0));

                if (availableNode != null && availableNode.walkable) {
                    XY.x = availableNode.xCoord;
                    XY.y = availableNode.yCoord;
                    return XY;
                }
            }
        }
        return Vector2.zero;
    }

    Vector2 FindEnemyPos(int times = 10) {
        for (var i = 0; i < times; i++) {


            Vector2 XY = CalcEnemyPos(enemySpawnHorDistMin, enemySpawnHorDistMax);


            bool canSpawn= PathAdapter.Instance.canSpawn(new Vector2(XY.x, XY.y));

            if (canSpawn) {
                Node availableNode = Pathfinder2D.Instance.FindClosestNode(new Vector3(XY.x, XY.y, 0));

                if (availableNode != null && availableNode.walkable) {
                    XY.x = availableNode.xCoord;
                    XY.y = availableNode.yCoord;
                    return XY;
                }
            }
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Timer-based spawner: once generateTime milliseconds have passed and fewer than maxEnemies
    /// are live, it takes a random pooled enemy and places it. An unwalkable closest node makes it
    /// call itself again.
    /// </summary>
    void generateEnemy() {
        if (Time.time * 1000 - lastGenerateTime > generateTime && availableEnemies.Count < maxEnemies) {
            Debug.Log("availableEnemies " + availableEnemies.Count + " < " + maxEnemies);
            // Values 0..9, so a car is chosen one time in ten when needCars is set.
            int isCar = Random.Range(0, 10);
            Enemy enemy;

            if (isCar == 0 && needCars)
                enemy = RandomedCar();
            else
                enemy = RandomedEnemy();

            Vector2 XY = CalcEnemyPos(enemySpawnHorDistMin, enemySpawnHorDistMax);

            bool canSpawn = PathAdapter.Instance.canSpawn(new Vector2(XY.x, XY.y));
            if (canSpawn) {

                Node availableNode = Pathfinder2D.Instance.FindClosestNode(new Vector3(XY.x, XY.y, 0));

                if (availableNode != null && !availableNode.walkable) {
                    generateEnemy();
                    return;
                }
                enemy.initPosition(new float[] { XY.x, XY.y });
                availableEnemies.Add(enemy);
                lastGenerateTime = Time.time * 1000;
            }
        }
    }

    /// <summary>
    /// An enemy is kept while |dx| &lt; d and |dy| &lt; d * displaySizeCoef around the target. E.g.
    /// d 14 and coefficient 0.5625 give 7.875, so an enemy at dx 10, dy 8 is despawned. delAll
    /// despawns all of them. Removal waits until after the loop, because changing a List inside its
    /// foreach throws.
    /// </summary>
    int releaseEnemy(bool delAll=false) {
        if(!delAll && _fastRespawnedProcess)
            return 0;

        float d = enemyDespawnHorDist;
        float vdist = d * displaySizeCoef;

        List<Enemy> deleted = new List<Enemy>();

        foreach (Enemy e in availableEnemies) {
            d = enemyDespawnHorDist;
            // Cars are recognised by Car in the object name and use enemyCarDespawnHorDist
            // instead.
            if (e.name.Contains("Car"))
                d = enemyCarDespawnHorDist;
            vdist = d * displaySizeCoef;
            if (!delAll) {
                if (Mathf.Abs(e.transform.position.x - target.position.x) < d
                    && Mathf.Abs(e.transform.position.y - target.position.y) < vdist)
                    continue;
            }
            GameManager.instance.DebugLog("releaseEnemy despawn: "+e.name);
            deleted.Add(e);
            TrashMan.despawn(e.gameObject);
        }

        foreach (var del in deleted)
            availableEnemies.Remove(del);

        var deletedCount = deleted.Count;
        deleted.Clear();
        return deletedCount;
    }

    /// <summary>
    /// Despawns every live enemy, ignoring distance and any running burst.
    /// </summary>
    public void LevelEnd() {
        releaseEnemy(true);
    }

    IEnumerator DeactivateRigidBody(GameObject go, float delay) {
        yield return new WaitForSeconds(delay);
        go.collider2D.enabled = false;
        go.rigidbody2D.isKinematic = true;
    }


    /// <summary>
    /// Handles a killed enemy: a dead body is spawned from the pool at its position and rotation,
    /// and a non-car body is pushed and then frozen after one second. The enemy then goes back to
    /// the pool and leaves the list.
    /// </summary>
    public void releaseEnemy(BaseEnemy enemy, Vector3 sourceImpulse, float impulse = 0) {
        bool enemy_is_car = false;
        enemy_is_car = enemy.name.Contains("Car");
        
        GameObject deadBody = TrashMan.SafeSpawn(enemy.deadBodyPrefab);
        deadBody.transform.position = enemy.transform.position;
        deadBody.transform.rotation = enemy.transform.rotation;
        if (GameManager.instance.enemyCollection != null)
            deadBody.transform.parent = GameManager.instance.enemyCollection.transform;

        if (!enemy_is_car) {
            // The push runs from sourceImpulse to the body, and its length scales the force:
            // source (0,0), body (3,4) and impulse 10 give a force of (30,40).
            Vector2 xy = deadBody.transform.position - sourceImpulse;
            // A body without a Rigidbody2D gets a box collider and a rigidbody with mass and drags
            // from GlobalParams and gravity off, so it only slides.
            if(deadBody.rigidbody2D==null) {
                deadBody.AddComponent<BoxCollider2D>();
                deadBody.AddComponent<Rigidbody2D>();
                deadBody.rigidbody2D.mass = Singleton<GameSettings>.Instance.GlobalParams.deadBodyMass;
                deadBody.rigidbody2D.gravityScale = 0;
                deadBody.rigidbody2D.angularDrag = Singleton<GameSettings>.Instance.GlobalParams.deadBodyAngularDrag;
                deadBody.rigidbody2D.drag = Singleton<GameSettings>.Instance.GlobalParams.deadBodyDrag;
            }
            
            // Re-enabled every time, because a pooled body may come back frozen by
            // DeactivateRigidBody.
            deadBody.collider2D.enabled = true;
            deadBody.rigidbody2D.isKinematic = false;

            deadBody.rigidbody2D.AddForce(xy * impulse);
            StartCoroutine(DeactivateRigidBody(deadBody, 1));
        }


        TrashMan.despawn(enemy.gameObject);
        availableEnemies.Remove(enemy);

    }

    void OnApplicationQuit() {
        Profile.PrintResults();
    }

    void GetRoadSprites() {
        
    }
}
