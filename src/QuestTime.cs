/*
 * Counts whole seconds since level load into Progress until the quest is completed. It completes
 * when a goal is reached within untilComplete seconds.
 */
using UnityEngine;

namespace SolveTec
{
    public class QuestTime : Quest
    {
        /// <summary>
        /// This is the next whole-second mark; it moves one step per frame, so Progress gains at
        /// most one second per frame.
        /// </summary>
        float interval = 1;
        private void OnEnable()
        {   
            Goal.OnGoalCompleted += CheckTime;
        }

        private void OnDisable()
        {
            Goal.OnGoalCompleted -= CheckTime;
        }

        private void Update()
        {
            if(Time.timeSinceLevelLoad >= interval)
            {
                if(IsCompleted == false)
                {
                    interval += 1;
                    Progress += 1;
                }
            }
        }

        private void CheckTime(Player player)
        {
            // For example, with untilComplete 60, a goal at 45 s completes; at 61 s it does not,
            // and the objective reads "Time expired".
            if(Progress <= untilComplete)
            {
                CompleteQuest();
            }                      
        }

        public override string QuestObjective()
        {
            if (untilComplete - Progress >= 0)
            {
                return $"{untilComplete - Progress} seconds left";
            }
            else
            {
                return $"Time expired";
            }            
        }
    }
}
