/*
 * Base for a creature's per-state behaviours, each driving the CreatureAI on the same object.
 * ExecuteBehavior is one step of the loop: it keeps the sprite upright, then either steers away
 * from an obstacle, turns at random, or runs the state's BehaviorAction, swimming forward after
 * the last two. StartBehavior is the hook run when the state begins. Subclasses override
 * BehaviorAction and the vision handlers, which by default only log.
 */
using UnityEngine;
using System;

namespace SolveTec
{
    /// <summary>
    /// Special Behaviours for creatures, would have a creature AI attached to it in order to function
    /// </summary>
    [RequireComponent(typeof(CreatureAI))]
    public abstract class CreatureBehaviour : MonoBehaviour
    {
        protected CreatureAI ai;

        public EffectEmoji emoji;
        public AudioClip[] emojiSFX;
        public bool canAttack;

        [Range(0, 100)]
        public float erraticValue;

        [MinMaxRange(0, 10)]
        public MinMaxRange actionRangeInterval;

        /// <summary>
        /// While true, ExecuteBehavior does nothing.
        /// </summary>
        public bool isProcessing = false;
        /// <summary>
        /// Time step added to stuckTime and subtracted from subclass timers on each step, and
        /// passed to the forward move.
        /// </summary>
        public float lastActionInterval = 0.01f;

        void Awake()
        {
            ai = GetComponent<CreatureAI>();
        }

        protected void SwimForward()
        {
            CreatureAction.MoveForward(ai, lastActionInterval);
        }

        /// <summary>
        /// Puts behavior action in a finite state machine
        /// </summary>
        public virtual void ExecuteBehavior()
        {
            if (ai == null)
            {
                return;
            }
            if (!isProcessing)
            {
                FixRotation();
                if (ai.HasObstacleInRange())
                {
                    OnObstacleInRange();
                }
                else if (erraticValue > UnityEngine.Random.Range(0, 100))
                {
                    // Reached when erraticValue beats the roll. Random.Range(0, 100) with ints
                    // yields 0 to 99, so an erraticValue of 30 picks this branch on rolls 0 to 29,
                    // about 30 percent of steps; 0 never picks it and 100 always does.
                    OnErratic();
                    SwimForward();
                }
                else
                {
                    BehaviorAction();
                    SwimForward();
                }
            }
        }

        public virtual void StartBehavior()
        {
            emoji.StartEffect(ai.emojiPosition, 2);
            if (emojiSFX != null)
            {
                if (emojiSFX.Length > 0)
                {
                    // The int overload excludes the upper bound, so the index always falls inside
                    // the array.
                    SoundManager.PlayRandomSfx(ai.audioSource, emojiSFX[UnityEngine.Random.Range(0, emojiSFX.Length)]);
                }
            }
            ai.EnableAttacks(canAttack);
        }

        /// <summary>
        /// When the creature detects an obstacle it will move away
        /// </summary>
        public virtual void OnObstacleInRange()
        {
            // Each blocked step adds lastActionInterval to stuckTime. Once stuckTime exceeds
            // stuckDuration, a creature that can flip turns around and the count restarts, without
            // swimming that step.
            if (ai.canFlip && ai.stuckTime > ai.stuckDuration)
            {
                ai.stuckTime = 0;
                CreatureAction.FlipHorizontally(ai);
            }
            else
            {
                ai.stuckTime += lastActionInterval;
                if (ai.targetCreature != null)
                {
                    // A positive dot means the target lies on the creature's up side, which picks
                    // RotateForward; a target on the other side picks RotateBackward.
                    float dot = Vector3.Dot(ai.cTransform.up, ai.targetCreature.cTransform.position - ai.cTransform.position);

                    if (dot > 0)
                    {
                        CreatureAction.RotateForward(ai);
                    }
                    else
                    {
                        CreatureAction.RotateBackward(ai);
                    }
                }
                else
                {
                    CreatureAction.RotateForward(ai);
                }

                SwimForward();
            }
        }

        public virtual void FixRotation()
        {
            // When the local up axis points below the horizon, the y scale is made negative, and
            // when it points above, the y scale is made positive, so the drawn sprite stays
            // upright however the body has turned. An exactly horizontal up axis changes nothing.
            if (Vector3.Dot(ai.cTransform.up, Vector3.down) > 0)
            {
                if (ai.cTransform.localScale.y > 0)
                {
                    ai.cTransform.localScale = new Vector3(ai.cTransform.localScale.x, ai.cTransform.localScale.y * -1, ai.cTransform.localScale.z);
                }
            }
            else if (Vector3.Dot(ai.cTransform.up, Vector3.up) > 0)
            {
                if (ai.cTransform.localScale.y < 0)
                {
                    ai.cTransform.localScale = new Vector3(ai.cTransform.localScale.x, ai.cTransform.localScale.y * -1, ai.cTransform.localScale.z);
                }
            }
        }



        public virtual void OnErratic()
        {
            // The int roll runs from 0 to 99, so values 51 to 99 rotate forward and backward wins
            // 51 times in 100.
            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                CreatureAction.RotateForward(ai);
            }
            else
            {
                CreatureAction.RotateBackward(ai);
            }
        }
        public virtual void OnHostileInVision(Creature target)
        {
            Debug.Log("OnHostileInVision not implemented - " + this.gameObject.name);
        }

        public virtual void OnNeutralInVision(Creature target)
        {
            Debug.Log("OnHostileInVision not implemented - " + this.gameObject.name);
        }
        public virtual void OnFreindlyInVision(Creature target)
        {
            Debug.Log("OnHostileInVision not implemented - " + this.gameObject.name);
        }

        public virtual void OnPlayerInVision(Player target)
        {
            Debug.Log("OnPlayerInVision not implemented - " + this.gameObject.name);
        }

        public virtual void BehaviorAction()
        {
            if (ai.hasVision)
            {

                // Only cached creatures count. The first player or hostile handled ends the scan,
                // while neutral and friendly ones are handled and the scan goes on, so several
                // handlers may fire in one step.
                foreach (Transform visibleTarget in ai.GetVisibleTargets())
                {
                    Creature creature = visibleTarget.GetComponent<Creature>();
                    if (creature != null && creature.cached)
                    {
                        switch (creature.personality)
                        {
                            case Personality.Player:
                                OnPlayerInVision(creature as Player);
                                return;

                            case Personality.Hostile:
                                OnHostileInVision(creature);
                                return;

                            case Personality.Neutral:
                                OnNeutralInVision(creature);
                                break;

                            case Personality.Freindly:
                                OnFreindlyInVision(creature);
                                break;
                        }
                    }

                }
            }
        }
    }
}
