/*
 * Seeking state for a fish. Each step turns toward the target and swims, counting duration down,
 * and the AI falls back to Idle when the time runs out or the target is lost.
 */
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Behaviours needed for fish creatures
    /// </summary>
    public class FishSeeking : CreatureBehaviour
    {
        public float duration;

        private float timeLeft;

        public void OnAttacked(Attack attack)
        {
            ai.SetState(CreatureState.Seeking, attack.creature);
        }

        /// <summary>
        /// Replaces the base start: the emoji gets duration as its argument, and the random sound
        /// goes through SoundManager without the AI's audio source. Attacks and the timer are set
        /// as usual.
        /// </summary>
        public override void StartBehavior()
        {
            emoji.StartEffect(ai.emojiPosition, duration);
            if (emojiSFX != null)
            {
               SoundManager.PlayRandomSfx(emojiSFX);
            }
            ai.EnableAttacks(canAttack);
            timeLeft = duration;
        }
        public override void BehaviorAction()
        {
            if(timeLeft <= 0)
            {
                ai.SetState(CreatureState.Idle);
            }else if(ai.targetCreature != null)
            {
             
                CreatureAction.RotateToward(ai, ai.cTransform.position, ai.targetCreature.cTransform.position);
                SwimForward();

                timeLeft -= lastActionInterval;
            }
            else
            {
                ai.SetState(CreatureState.Idle);
            }
        }
    }
}
