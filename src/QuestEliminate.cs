/*
 * Counts every destroyed target passed to OnTargetDestroyed, whoever the attacker. It completes at
 * untilComplete and otherwise shows the remaining count, such as "4 Left", above the target.
 */
using UnityEngine;

namespace SolveTec
{
    public class QuestEliminate : Quest
    {    
        public void OnTargetDestroyed(Destructible destructible)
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

        public override string QuestObjective()
        {
            return $"{untilComplete - Progress} Left";
        }
    }
}
