/*
 * Seeking state for a whale that opens its mouth and pulls lighter bodies toward it. Start saves
 * the force particles' rate and mutes them, and StartBehavior opens the Animator and restores the
 * rate. BehaviorAction chases the target while dragging each visible body under maxMass toward
 * forceOrigin, then closes up and mutes again when duration ends.
 */
using UnityEngine;
using System;

namespace SolveTec
{
    /// <summary>
    /// Behaviours needed for fish creatures
    /// </summary>
    public class WhaleSeeking : CreatureBehaviour
    {
        public AudioClip clip;
        public float forcePower = 10;
        public float duration;
        public float maxMass = 70;

        private float timeLeft;

        public ParticleSystem forcePs;
        public ParticleSystem.EmissionModule emission;
        public Transform forceOrigin;
        private float particleRate = 0;
        private Animator animator;

        void Start()
        {
            if (forcePs != null)
            {
                emission = forcePs.emission;
                // The configured rate is saved before being zeroed so that StartBehavior can
                // restore it.
                particleRate = forcePs.emission.rateOverTime.constant;
                emission.rateOverTime = 0;
            }
        }


        public void OnAttacked(Attack attack)
        {
            ai.SetState(CreatureState.Seeking, attack.creature);
        }

        public override void StartBehavior()
        {
          
            base.StartBehavior();
            SoundManager.PlayRandomSfx(clip);
            if (animator == null)
            {
                // The Animator is looked up on the AI's object once, on the first start.
                animator = ai.GetComponent<Animator>();
            }
            animator.SetBool("Open", true);
            if (forcePs != null)
            {
                emission.rateOverTime = particleRate;
            }
            timeLeft = duration;
        }

        /// <summary>
        /// Same flow as the base, but without the null check on ai and without the forward swim
        /// after erratic or regular steps; BehaviorAction swims on its own.
        /// </summary>
        public override void ExecuteBehavior()
        {
            if (!isProcessing)
            {
                FixRotation();
                if (ai.HasObstacleInRange())
                {
                    OnObstacleInRange();
                }
                else if (erraticValue > UnityEngine.Random.Range(0, 100))
                {
                    OnErratic();
                }
                else
                {
                    BehaviorAction();
                }
            }
         }
        public override void BehaviorAction()
        {
            if(timeLeft <= 0)
            {
                ai.SetState(CreatureState.Idle);
                animator.SetBool("Open", false);
                emission.rateOverTime = 0;
            }else if(ai.hasVision && ai.targetCreature != null)
            {
                // This needs both vision and a target; with vision off and a target set, the step
                // does nothing and the timer holds.
                CreatureAction.RotateToward(ai, ai.cTransform.position, ai.targetCreature.cTransform.position);
                SwimForward();
                timeLeft -= lastActionInterval;

                foreach(Transform visibleTarget in ai.GetVisibleTargets())
                {
                    Rigidbody2D rigidbodyAttracted = visibleTarget.GetComponent<Rigidbody2D>();
                    if(rigidbodyAttracted != null)
                    {
                        if (rigidbodyAttracted.mass < maxMass)
                        {
                            // The force is the offset to forceOrigin times a random factor between
                            // forcePower and forcePower times mass. With forcePower 10 and mass 2,
                            // an offset of (3, 0) gives 30 to 60 along x, so farther bodies are
                            // pulled harder.
                            rigidbodyAttracted.AddForce((forceOrigin.transform.position - visibleTarget.position) * UnityEngine.Random.Range(
                                forcePower, forcePower * rigidbodyAttracted.mass));
                        }
                       
                    }

                }
            }
        }
    }
}
