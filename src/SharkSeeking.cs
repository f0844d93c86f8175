/*
 * Seeking state for a shark: it chases the target for duration. While the target is farther than
 * turningDistance, it raises the AI's rotateSpeed by turningBoost so it turns faster from afar.
 */
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Behaviours needed for fish creatures
    /// </summary>
    public class SharkSeeking : CreatureBehaviour
    {
        public float duration;

        public float timeLeft;

        public bool boosted = false;

        public float turningDistance = 50;
        public int turningBoost = 50;

        public void OnAttacked(Attack attack)
        {
           ai.SetState(CreatureState.Seeking, attack.creature);
        }

        public void OnDeath()
        {

        }

        public override void StartBehavior()
        {
            base.StartBehavior();
            timeLeft = duration;
        }
        public override void BehaviorAction()
        {
            // A chase that ends drops its turn boost.
            if (boosted && (timeLeft <= 0 || ai.targetCreature == null))
            {
                boosted = false;
                ai.rotateSpeed.ResetStat();
            }
            if(timeLeft <= 0)
            {
                ai.SetState(CreatureState.Idle);
            }else if(ai.targetCreature != null)
            {
               
                var dist = Vector2.Distance(ai.cTransform.position, ai.targetCreature.cTransform.position);
                // The boosted flag keeps the boost from stacking, and a distance exactly equal to
                // turningDistance leaves the current state. With the default 50, a target at 80
                // adds 50 once, and one at 40 then resets the stat.
                if(!boosted && (dist > turningDistance))
                {
                    boosted = true;
                    ai.rotateSpeed.AddValue(turningBoost);
                }else if(dist < turningDistance)
                {
                    boosted = false;
                    ai.rotateSpeed.ResetStat();
                }
                CreatureAction.RotateToward(ai, ai.cTransform.position, ai.targetCreature.cTransform.position);
                SwimForward();

                // Only chase steps count down, so the timer measures steps spent pursuing.
                timeLeft -= lastActionInterval;
            }
            else
            {
                ai.SetState(CreatureState.Idle);
            }
        }
    }
}
