/*
 * A boss that ignores hits once the hero is dead and, when a hit kills it, pauses the game and
 * sends the miniboss-death event.
 */
using UnityEngine;

namespace RenleTra
{
    public class BankMiniBoss : Boss
    {
        public override void Awake()
        {
            base.Awake();
        }

        public override void makeDamage(float damage, GameObject who, Vector3 sourceImpulse, float impulse = 0)
        {
            // Once the hero is dead, the base damage handling is skipped entirely.
            if (GameManager.instance.GetHeroHealth().IsDead)
                return;
            base.makeDamage(damage, who, sourceImpulse, impulse);
            if (IsEnemyDead())
            {
                // The game is paused before the event is sent; base.makeDamage gave the rewards.
                Singleton<GameSettings>.Instance.SetPause(true);
                GameEvents.PublishOnMinibossDeaded();
            }
        }
    }

}
