/*
 * Fleeing state for a turtle, matching the fish version: it turns away from the target and swims
 * each step until duration is used up or the target is gone, then goes Idle.
 */
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Behaviours needed for fish creatures
    /// </summary>
    public class TurtleFleeing : CreatureBehaviour
    {
        public float duration;

        private float timeLeft;

        public override void StartBehavior()
        {
            base.StartBehavior();
            timeLeft = duration;
        }

        public override void BehaviorAction()
        {
            if(timeLeft <= 0)
            {
                ai.SetState(CreatureState.Idle);
            }else if(ai.targetCreature != null)
            {
                CreatureAction.RotateAway(ai, ai.cTransform.position, ai.targetCreature.cTransform.position);
                SwimForward();

                // Obstacle and erratic steps leave the timer untouched.
                timeLeft -= lastActionInterval;
            }
            
            else
            {
                ai.SetState(CreatureState.Idle);
            }
        }
}
}
