/*
 * Tracks the hero's car: its hit points, the sprite for its damage state, a timed invulnerability
 * window after hits, and leaving the car as a parked one. InitCar loads hit points and a profile
 * from a parked car the hero picked up. MakeDamage applies hits and refreshes the sprite; at zero
 * hit points it spawns a wreck and hurts the hero. ExitCar searches widening rings around the car
 * for a walkable spot, moves the hero there and leaves a parked car carrying the current hit
 * points and saved values. Hit points live in the CAR_HP attribute held by GameManager.
 */
using UnityEngine;

using System;

namespace RenleTra
{
    /// <summary>
    /// Машина главного героя.
    /// </summary>
    public class HeroCar : MonoBehaviour
    {

        public Sprite state60;
        public Sprite state30;
        public Sprite state10;

        /// Gameplay объекты
        public GameObject carObject;

        public GameObject carEmptyPrefab;

        public MonoBehaviour motor;

        Sprite _curStateSprite;

       

        public int heroCarHitSound_id;

        /// <summary>
        /// Set in InitCar; GetSprite reads its sprites, so InitCar must run before any damage or
        /// exit.
        /// </summary>
        private EmptyCarProfile _carProfile;
        //сохраняем параметры авто для порожних авто
        int saveLevelAppearance = 0;
        float savePressDamage = 0f;

        public bool IsGoodTime
        {
            get
            {
                // Invulnerable while elapsed time is under the window. EndGoodTime sets the window
                // to -1, so 0 < -1 is false, and StartGoodTime(0) gives no window at all.
                return _goodTime < _maxGoodTime;
            }
        }
        public float goodtimeAfterGetHit;
        public float goodtimeAfterResurrect;
        float _goodTime = 0f;
        float _maxGoodTime = 0f;
        public float goodtimeBlinkSpeed=5f;
        public Color goodtimeEndBlinkColor=new Color(1f,1f,1f,0f);

        private void BlinkSprite(GameObject sprite)
        {
            var sr = (SpriteRenderer)sprite.renderer;
            // Fades every channel toward goodtimeEndBlinkColor. With speed 5 and a 0.02 s frame,
            // each step keeps 90% of the gap, so alpha falls from 1 to under 0.1 in about 22
            // frames. It then snaps back to 1, which repeats as a blink.
            sr.color = Color.Lerp(sr.color, goodtimeEndBlinkColor, goodtimeBlinkSpeed * Time.deltaTime);
            // Also restores full alpha once the window has run out, so the car is not left faded.
            if (sr.color.a <= .1f || !IsGoodTime)
            {
                Color color = sr.color;
                color.a = 1.0f;
                sr.color = color;
            }

        }

        void CheckGoodtime()
        {
            if (IsGoodTime)
            {
                // Time is added before blinking, so on the frame the window expires BlinkSprite
                // sees it has ended and restores alpha.
                _goodTime += Time.deltaTime;
                BlinkSprite(carObject);       
            }
        }

        public void StartGoodTime(float duration)
        {            
            _goodTime = 0f;
            _maxGoodTime = duration;
        }

        void EndGoodTime()
        {
            _goodTime = 0f;
            _maxGoodTime = -1f;

        }

        public void StopBlinks()
        {
            EndGoodTime();
            // Full alpha is set here directly because ending the window stops CheckGoodtime from
            // calling BlinkSprite, which could leave the sprite mid-fade.
            var sr = (SpriteRenderer)carObject.renderer;                    
            Color color = sr.color;
            color.a = 1;
            sr.color = color;
        }
        /// <summary>
        /// реализация при включении
        /// </summary>
        void OnEnable()
        {
            // Each enable starts with no invulnerability.
            EndGoodTime();
        }
        // Update is called once per frame
        void Update()
        {
            // Blinking only runs while the car body is shown.
            if (carObject != null && carObject.activeSelf)
            {
                CheckGoodtime();
            }
        }

        void UpdateImage(GameObject go)
        {
            if (go == null) return;
            var sr = (SpriteRenderer)go.renderer;
            sr.sprite = _curStateSprite;
        }

        /// <summary>
        /// Инициализирует авто по данным авто с земли
        /// </summary>
        /// <param name="emptyCar"></param>
        public void InitCar(GameObject emptyCar)
        {
            EndGoodTime();

            // The parked car must carry an EmptyCar component.
            EmptyCar emptyCarComponent = emptyCar.GetComponent<EmptyCar>();
            RPGAttribute heroattribute = GameManager.instance.GetHeroAttribute(ERPGAttributeType.CAR_HP);
            // Saved so CreateEmptyCar can hand the same values to the parked car left behind on
            // exit.
            saveLevelAppearance = emptyCarComponent.levelAppearence;
            savePressDamage = emptyCarComponent.pressCarDamage;
            _carProfile = GameManager.instance.FindEmptyCarProfile(emptyCarComponent.levelAppearence);
            // The maximum comes from the level's profile and the current value from the parked
            // car, so damage taken before parking carries over.
            heroattribute.SetBaseValue(_carProfile.hp);
            //берем из пустой машины
            heroattribute.CurValue = emptyCarComponent.hp;
            GameManager.instance.GetHeroController().PressCarDamage = _carProfile.pressCarDamage;
            Debug.Log("InitCar hp " + emptyCarComponent.hp);
            _curStateSprite = GetSprite();
            UpdateImage(carObject);
        }
        
        public float GetSpeedFactor()
        {
            var carM = (HeroCarMotor)motor;
            // Requires motor to be a HeroCarMotor. curSpeed is signed, so the factor is negative
            // in reverse; curSpeed 5 with maxSpeed 10 gives 0.5.
            return carM.carParams.curSpeed / carM.carParams.maxSpeed;
        }

        public Sprite GetSprite()
        {
            var carAttrib = GameManager.instance.GetHeroAttribute(ERPGAttributeType.CAR_HP);
            float hp = carAttrib.PercentValue;
            // PercentValue is compared on a 0–100 scale: 80 gives state60, 50 gives state30, 20
            // gives state10.
            if (hp >= 66f) return _carProfile.state60;
            else if (hp >= 33f && hp < 66f) return _carProfile.state30;
            else return _carProfile.state10;
        }

        /// <summary>
        /// Наносит повреждения машине 
        /// </summary>
        /// <param name="damage"></param>
        public void MakeDamage(float damage)
        {
            // Hits during the window are ignored. Each accepted hit opens a fresh window of
            // goodtimeAfterGetHit seconds, so the sound, damage and sprite update below run at
            // most once per window.
            if (IsGoodTime) return;
            StartGoodTime(goodtimeAfterGetHit);
            SoundManager.instance.PlaySelfSound(heroCarHitSound_id, 0f, 0f, gameObject);

            var heroCarAttrib = GameManager.instance.GetHeroAttribute(ERPGAttributeType.CAR_HP);

            heroCarAttrib.ApplyDamage(damage);

            _curStateSprite = GetSprite();
            UpdateImage(carObject);

            // Anything under 0.01 counts as destroyed, so tiny float remainders still end the car.
            if ((heroCarAttrib.CurValue < 0.01f))
            {
                // Silences the child named Car and lets the child named Hero play.
                foreach (Transform child in transform)
                {
                    if (child.name.Equals("Car"))
                    {
                        child.gameObject.audio.mute = true;
                    }
                    else if (child.name.Equals("Hero"))
                    {
                        child.gameObject.audio.mute = false;
                    }
                }
                DestroyCar();
            }
        }

        void DestroyCar()
        {
            // The controller stops the car and swaps sprites first. Then the wreck spawns and the
            // hero takes dmgFromDestroyedCar from the global settings.
            GameManager.instance.GetHeroController().StopCar();
            GameManager.instance.GetHeroController().ChangeSprites(false);

            releaseHeroCar();

            HeroHealth heroHealth = GameManager.instance.GetHeroHealth();
            heroHealth.MakeHeroDmg(Singleton<GameSettings>.Instance.GlobalParams.dmgFromDestroyedCar);
        }

        public void releaseHeroCar()
        {  
            // The wreck comes from the TrashMan pool and takes the car's position and rotation.
            GameObject destro = TrashMan.spawn("DCar1");
            destro.transform.position = transform.position;
            destro.transform.rotation = transform.rotation;

            if (GameManager.instance.enemyCollection != null)
            {
                // When enemyCollection is missing, the wreck's parent is left unchanged.
                destro.transform.parent = GameManager.instance.enemyCollection.transform;
            }

        }

        GameObject CreateEmptyCar(Sprite carSprite,GameObject catPrefab,Vector3 pos, Quaternion rot, float hp)
        {
            Debug.Log("CreateEmptyCar "+_curStateSprite.name+" hp "+hp);

            GameObject o1 = Instantiate(catPrefab,
                    pos,
                    rot) as GameObject;

            // The parked car gets _curStateSprite, which is why ExitCar sets that field before
            // calling here.
            UpdateImage(o1);
            o1.transform.localScale = transform.localScale;

            // Placed under the hero car's parent with the same scale.
            o1.transform.parent = transform.parent;
            o1.SetActive(true);
            // Audio is switched off so the parked car does not start its sound when activated.
            if (o1.audio)
            {
                o1.audio.playOnAwake = false;
                o1.audio.enabled = false;
            }

            EmptyCar eCar = o1.GetComponent<EmptyCar>();
            if (eCar == null)
            {
                eCar = o1.AddComponent<EmptyCar>();
            }
            // Passes the current hit points plus the level and press damage saved in InitCar.
            eCar.MakeExitngEmptyCar(hp, saveLevelAppearance, savePressDamage);

            var  r= o1.rigidbody2D;
            if (r == null)
            {
                r = o1.AddComponent<Rigidbody2D>();
            }
            // A kinematic body plus a collider let the hero touch it without forces moving it. The
            // EmptyCar tag is what Hero_Controller.CheckEnterCar looks for.
            r.isKinematic = true;

            if (o1.collider2D == null)
            {
                o1.AddComponent<BoxCollider2D>();
            }
            o1.tag = "EmptyCar";
            return o1;
        }

        Vector2 CalcExitCarPos(float angle, Vector3 carPos, float dist)
        {
            // A negative angle picks a random whole degree from 0 to 359; otherwise the given
            // angle is used.
            float angl = UnityEngine.Random.Range(0, 360);
            if(angle>=0f)angl = angle;
            float raduis = dist;
            Vector3 center = carPos; 
            // Cosine goes to y and sine to x, so 0 degrees points along +y and 90 along +x. For
            // example, dist 2 at 90 degrees gives (x+2, y).
            float deltaY = (float)(raduis * Math.Cos(((angl) * (Math.PI / 180))));
            float deltaX = (float)(raduis * Math.Sin(((angl) * (Math.PI / 180))));

            float x = center.x + deltaX;
            float y = center.y + deltaY;

            var xy = new Vector2(x, y);
            xy = Pathfinder2D.Instance.NormalizeXY(xy);

            return new Vector2(xy.x,xy.y);
        }

        Vector2 FindExitCarPosAtDist(int times,float dist)
        {
            // Tries each whole degree from 0 to 359 in order. It takes the first point that can
            // spawn and whose closest node is walkable.
            for (int i = 0; i < 360; i++)
            {
                var ret = CalcExitCarPos(i,transform.position, dist);
                bool canSpawn = PathAdapter.Instance.canSpawn(new Vector2(ret.x, ret.y));
                if (canSpawn)
                {
                    Node nextNode = Pathfinder2D.Instance.FindClosestNode(new Vector3(ret.x, ret.y));
                    if (nextNode != null && nextNode.walkable)
                    {
                        // Returns the node's coordinates, not the raw ring point.
                        ret.x = nextNode.xCoord;
                        ret.y = nextNode.yCoord;
                        return ret;
                    }
                }
            }
            // Vector2.zero is the not-found result that FindExitCarPos and ExitCar test for.
            return Vector2.zero;
        }

        Vector2 FindExitCarPos(float minDist,float delta)
        {
            float dist = minDist;
            Vector2  ret = Vector2.zero;
            // Tries up to 10 rings, widening by delta each time: minDist 1 and delta 0.2 try radii
            // 1.0, 1.2, up to 2.8.
            for (int i = 0; i < 10; i++)
            {
                ret = FindExitCarPosAtDist(360, dist);
                if (ret != Vector2.zero)
                {
                    return ret;
                }
                dist += delta;
            }
            return ret;
        }

        public void EnterCar(GameObject car)
        {
        }

        /// <summary>
        /// Выходим из машины игрока
        /// </summary>
        public bool ExitCar()
        {
            Debug.Log("ExitCar ");
            // Slow movement is turned off even when no exit spot is found.
            GameManager.instance.GetHeroController().SetSlowMove(false);
            // The pose is kept before the hero moves, so the parked car appears where the car
            // stood.
            Vector3 keepPos = transform.position;
            Quaternion keepRot = transform.rotation;

            Vector2 exitPos = FindExitCarPos(Singleton<GameSettings>.Instance.exitCarDist, .2f);
            if (exitPos!=Vector2.zero)
            {
                // Carried into the parked car, so entering it again restores these hit points
                // through InitCar.
                float hp = GameManager.instance.GetHeroAttribute(ERPGAttributeType.CAR_HP).CurValue;
                transform.position = new Vector3(exitPos.x, exitPos.y, transform.position.z);
                _curStateSprite = GetSprite();
                Debug.Log("_curStateSprite " + _curStateSprite.name);
                CreateEmptyCar(_curStateSprite,carEmptyPrefab,keepPos,keepRot,hp);
                return true;
            }
            // With no spot found, the hero stays put and no parked car is made.
            return false;
        }
    }
}
