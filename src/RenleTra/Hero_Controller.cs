/*
 * Switches the hero between on-foot and car motors and runs the active motor on each physics step.
 * Touching a parked car enters it, and pressing Space in a car leaves a parked copy behind. Firing
 * uses the current weapon and the active motor's aim angle.
 */
using UnityEngine;
using System.Collections;

namespace RenleTra
{


    public class Hero_Controller : MonoBehaviour
    {

        public Motor heroMotor;

        public Motor carMotor;

        bool _inCar = false;

        Motor _currentMotor;

        Transform gunTransform;

        bool _isDead = false;

        bool _canEnterCar = true;

        void ChangeMotor()
        {
            // The old motor is stopped before the new one starts, so only one runs.
            if (_inCar)
            {
                heroMotor.StopMotor();
                carMotor.StartMotor();
                _currentMotor = carMotor;
            }
            else
            {
                carMotor.StopMotor();
                heroMotor.StartMotor();
                _currentMotor = heroMotor;
            }
        }

        IEnumerator Start()
        {
            _inCar = false;
            _currentMotor = null;

            // Both motors are initialised before ChangeMotor, since FixedUpdateRuner does nothing
            // before Init.
            carMotor.Init();
            heroMotor.Init();

            gunTransform = GetComponentInChildren<GunObject>().transform;

            ChangeMotor();

            yield return new WaitForSeconds(.1f);

        }

        void FixedUpdate()
        {   
            if (_currentMotor!=null) _currentMotor.FixedUpdateRuner();
        }

        void EnterCar(bool enter)
        {
            _inCar = enter;

            if (!_inCar)
            {
                // The parked car is a copy of the car motor's sprite object at the hero's pose. It
                // is made kinematic with a box collider and tagged EmptyCar so CheckEnterCar can
                // find it.
                GameObject car = Instantiate(carMotor.sprite,
                transform.position,
                transform.rotation) as GameObject;
                car.transform.localScale = transform.localScale;

                car.transform.parent = transform.parent;
                car.SetActive(true);
                Rigidbody2D r = car.AddComponent<Rigidbody2D>();
                r.isKinematic = true;
                car.AddComponent<BoxCollider2D>();
                car.tag = "EmptyCar";
                // The one-second cooldown stops the car just spawned under the hero from being
                // entered again at once.
                _canEnterCar = false;
                StartCoroutine(CanEntercolldown());
            }
        }
        
        void DestroyCar()
        {
            _inCar = false;
            ChangeMotor();
        }



        IEnumerator CanEntercolldown()
        {
            yield return new WaitForSeconds(1f);
            _canEnterCar = true;
        }


        void OnCollisionEnter2D(Collision2D coll)
        {
            CheckEnterCar(coll.gameObject);
        }

        void OnCollisionStay2D(Collision2D coll)
        {
            // Stay is checked as well as Enter, so a car still touched when the cooldown ends is
            // entered then.
            CheckEnterCar(coll.gameObject);
        }


        void CheckEnterCar(GameObject car)
        {
            if (car.tag == "EmptyCar" && !_inCar && _canEnterCar)
            {
                // The hero takes the parked car's place and drives it.
                transform.position = car.transform.position;
                transform.rotation = car.transform.rotation;
                // The parked car is removed and control switches to the car motor.
                Destroy(car);
                EnterCar(true);
                ChangeMotor();
            }
        }

        void Update()
        {
            if (_isDead) return;

            Weapon w = GameManager.instance.heroWeaponUpgradeManager.CurrentWeapon();

            if (Input.GetButton("Fire1"))
            {
                // Subtracts the 90 added by HeroMotor to get the aim direction.
                w.Fire(_currentMotor.angle - 90, gunTransform);
            }
            if (Input.GetButtonUp("Fire1"))
            {
                w.UpdateFire();
            }

            if (Input.GetKeyDown(KeyCode.Space) && _inCar)
            {
                // The motor switches to on foot before EnterCar(false) spawns the parked car.
                _inCar = false;
                ChangeMotor();
                EnterCar(false);
            }

        }
    }
}
