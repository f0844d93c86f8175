/*
 * Counts destroyed targets whose last attacker's creature is the Player. It completes at
 * untilComplete and otherwise shows how many remain above the target.
 */
using UnityEngine;

namespace SolveTec
{
    public class QuestEat : Quest
    {    
        public void OnTargetDestroyed(Destructible destructible)
        {
            if(destructible.lastAttacker.creature is Player)
            {
                Progress += 1;
                if (Progress >= untilComplete)
                {
                    CompleteQuest();
                }
                else
                {
                    Singleton<EffectManager>.Instance.labelEffect.StartEffect(QuestObjective(), destructible.cTransform.position, null,
                        EffectColor.Green, 2f, Direction.Down);
                }
            }
        }

        public override string QuestObjective()
        {
            // For example, untilComplete 5 and progress 2 gives "3 left".
            return $"{untilComplete - Progress} left";
        }
    }
}
