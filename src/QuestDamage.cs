/*
 * Counts damage events passed to OnTargetDamaged, optionally only those from an attacker with a
 * given name. It shows the running count above the target until the quest is complete.
 */
using DG.Tweening;
using UnityEngine;

namespace SolveTec
{
    public class QuestDamage : Quest
    {
        public string damagedBy = "none";
        
        public void OnTargetDamaged(Destructible destructible)
        {
            // The default "none" accepts every attacker. For example, with untilComplete 5, two
            // hits show "2 / 5".
            if(damagedBy == "none" || damagedBy == destructible.lastAttacker.name)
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
            return $"{Progress} / {untilComplete}";
        }
    }
}
