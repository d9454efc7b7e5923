/*
 * A base for enemies. Awake caches the transform, the hero as target and the Animator, so
 * GameManager.instance and its hero must exist first. Subclasses override IsEnemyDead, makeDamage,
 * SetCanAttack and EnemyOnEnable. OnDead records the kill and grants expReward. MagicPos aims
 * ahead of the moving hero.
 */
using UnityEngine;
using System.Collections;

namespace RenleTra
{
    public class BaseEnemy : MonoBehaviour
    {
        public GameObject deadBodyPrefab;

        [Header("SmartShoot")]
        public bool useSmartShoot = true;
        public bool showDebugSmartLine = true;

        [Header("Rewards")]
        public int expReward = 10;
		
        protected bool _canAttack;
        protected Transform target;
        protected Transform _transform;
        protected Animator anim;

		public bool IsDead { get{return  IsEnemyDead();} }
		public bool IsItAttacking { set; get;}

        //check for game init
        public IEnumerator WaitGameManager()
        {
            // Rechecks every 0.05 s, so a caller that yields on this resumes at most about 0.05 s
            // after the manager reports it is ready.
            while (!GameManager.instance.Inited)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }

        public void SetAnimSpeed(float sp)
        {
            if (anim != null)
            {
                anim.SetFloat("Speed", sp);
            }
        }

        public void SetAnimFire(string FireName)
        {
            // An empty trigger name means no attack animation is fired.
            if (anim != null && FireName != string.Empty)
            {
                anim.SetTrigger(FireName);
            }
        }

        public virtual void Awake()
        {
            _transform = transform;
            target = GameManager.instance.hero.transform;
            if (anim == null)
            {

                anim = GetComponent<Animator>();
            }
        }

        void OnEnabled()
        {
            IsItAttacking = false;
        }

        public virtual void OnDead()
        {
            GamerController.Statistics.AddDeadEnemy(this);
            GamerController.Session.RewardExp(expReward);
        }

        protected Vector2 MagicPos(float bulletSpeed)
        {
            if (!useSmartShoot) return (Vector2)target.position;

            // Lead time = distance / bulletSpeed * aim force. With a distance of 10, a speed of 5
            // and a force of 1, that is 2 s, so a hero moving at (3,0) is aimed at 6 units ahead.
            var dir = target.position - _transform.position;
            float dist = dir.magnitude;

            float maxForce = Singleton<GameSettings>.Instance.GlobalParams.enemyMagicAimForce;
            // The aim force is clamped to 0..2. At 0 it aims at the hero's current position.
            if (maxForce > 2.0) maxForce = 2.0f;
            if (maxForce < 0.0) maxForce = 0.0f;

            float hitTime = dist / bulletSpeed * maxForce;
            
            Vector2 resultPos = target.position;
            // The target must have a Rigidbody2D, since its velocity drives the lead.
            return resultPos + target.rigidbody2D.velocity* hitTime;
        }

        public virtual bool IsEnemyDead()
        {
            // The base enemy never counts as dead. Subclasses supply the real check.
            return false;
        }
        public virtual void makeDamage(float damage, GameObject who, Vector3 sourceImpulse, float impulse = 0)
        {

        }

        public virtual void SetCanAttack(bool canA)
        {
            _canAttack = canA;
        }
	
		public virtual void initPosition(float[] position )
		{
			transform.position = new Vector2(position[0], position[1]);
		}

        public virtual void EnemyOnEnable()
        {
        }

        void OnEnable()
        {
            // OnEnable forwards to a virtual hook, so subclasses react to enabling by overriding
            // EnemyOnEnable.
            EnemyOnEnable();
        }
    }
}
