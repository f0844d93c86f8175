/*
 * Fleeing state for a fish. Each BehaviorAction step turns away from the target and swims,
 * counting duration down by lastActionInterval, and the AI returns to Idle when the time runs out
 * or the target is gone.
 */
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Behaviours needed for fish creatures
    /// </summary>
    public class FishFleeing : CreatureBehaviour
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

                // Only flee steps count down; obstacle and erratic steps don't, so a duration of 3
                // with an interval of 0.01 means 300 flee steps.
                timeLeft -= lastActionInterval;
            }
            
            else
            {
                ai.SetState(CreatureState.Idle);
            }
        }

      
    }
}
