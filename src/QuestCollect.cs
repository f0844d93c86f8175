/*
 * Counts collectables of questCollectType reported by the static Collectable.OnCollected event
 * while enabled. It completes at untilComplete and keeps collected fragments in a list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    public class QuestCollect : Quest
    {
        public CollectableType questCollectType;        
        public List<Collectable> collectedFragments;

        private void Start()
        {
            collectedFragments = new List<Collectable>();
        }

        private void OnEnable()
        {
            // The handler is subscribed on each enable and removed on disable, so collections made
            // while disabled are not counted.
            Collectable.OnCollected += CheckCollectable;
        }

        private void OnDisable()
        {
            Collectable.OnCollected -= CheckCollectable;
        }

        public void CheckCollectable(Collectable collectable, Vector3 position)
        {
            if (questCollectType == collectable.type)
            {
                // Counting continues after completion; later CompleteQuest calls raise no events
                // because IsCompleted is already true.
                Progress += 1;

                if (Progress >= untilComplete)
                {
                    CompleteQuest();
                }

                if (questCollectType == CollectableType.Fragment)
                {
                    collectedFragments.Add(collectable);
                }       
            }
        }

        public override string QuestObjective()
        {
            return base.QuestObjective();
        }
    }
}
