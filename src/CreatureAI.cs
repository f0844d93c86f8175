using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// A creature run by its behaviours, one for each state. While active and not action locked it
    /// executes the active behaviour again and again, waiting a random time from that behaviour's
    /// actionRangeInterval between calls.
    /// </summary>
    public class CreatureAI : Creature
    {
        [Header("Behaviours")]
        public CreatureBehaviour idleBehavior;
        public CreatureBehaviour seekingBehavior;
        public CreatureBehaviour fleeingBehavior;
        public CreatureBehaviour disabledBehavior;

        [HideInInspector] public CreatureBehaviour activeBehavior;
        [HideInInspector] public Creature targetCreature;
        CreatureState state = CreatureState.Idle;

        public bool actionLocked;

        /// <summary>
        /// Cleared by pools: a creature launched without a spawn point starts each launch idle.
        /// </summary>
        public bool hasSpawnPoint = true;

        [Header("Vision")]
        public bool hasVision = true;
        public float visionRadius = 10;
        public LayerMask targetLayers;

        [Header("Obstacles")]
        public LayerMask obstacleLayers;
        public float obstacleDistance = 2;
        public bool canFlip = true;
        public float stuckTime;
        public float stuckDuration = 2;

        [Header("Other")]
        public GameObject emojiPosition;
        public AudioSource audioSource;

        public override void Awake()
        {
            base.Awake();

            activeBehavior = idleBehavior;
        }

        void OnEnable()
        {
            if (!hasSpawnPoint)
            {
                state = CreatureState.Idle;
                activeBehavior = idleBehavior;
                targetCreature = null;
            }

            if (activeBehavior != null)
                StartCoroutine(BehaviorRoutine());
        }

        IEnumerator BehaviorRoutine()
        {
            while (true)
            {
                float interval = activeBehavior.actionRangeInterval.GetRandomValue();

                yield return new WaitForSeconds(interval);

                if (!actionLocked)
                {
                    activeBehavior.lastActionInterval = interval;
                    activeBehavior.ExecuteBehavior();
                }
            }
        }

        /// <summary>
        /// Switches to the state's behaviour and starts it; a state with no behaviour is ignored.
        /// </summary>
        public void SetState(CreatureState state, Creature target = null)
        {
            CreatureBehaviour behavior = GetBehavior(state);

            if (behavior == null)
                return;

            targetCreature = target;
            this.state = state;
            activeBehavior = behavior;
            activeBehavior.StartBehavior();
        }

        public CreatureState GetState()
        {
            return state;
        }

        CreatureBehaviour GetBehavior(CreatureState state)
        {
            switch (state)
            {
                case CreatureState.Seeking: return seekingBehavior;
                case CreatureState.Fleeing: return fleeingBehavior;
                case CreatureState.Disabled: return disabledBehavior;
                default: return idleBehavior;
            }
        }

        public void EnableAttacks(bool enable)
        {
            foreach (Attack attack in GetComponentsInChildren<Attack>())
            {
                attack.enabled = enable;
            }
        }

        /// <summary>
        /// Transforms of the colliders within vision radius on the target layers, its own excluded.
        /// </summary>
        public List<Transform> GetVisibleTargets()
        {
            List<Transform> targets = new List<Transform>();

            foreach (Collider2D target in Physics2D.OverlapCircleAll(cTransform.position, visionRadius, targetLayers))
            {
                if (target.gameObject != gameObject)
                    targets.Add(target.transform);
            }

            return targets;
        }

        /// <summary>
        /// True when something on the obstacle layers lies within obstacleDistance ahead.
        /// </summary>
        public bool HasObstacleInRange()
        {
            return Physics2D.Raycast(cTransform.position, cTransform.right, obstacleDistance, obstacleLayers);
        }
    }
}
