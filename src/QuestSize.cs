/*
 * Counts Player.OnScoreChanged events, one per change whatever the size, and completes after
 * untilComplete of them, unsubscribing at that point.
 */
using UnityEngine;

namespace SolveTec
{
    public class QuestSize : Quest
    {        
        private void Start()
        {
            Player.OnScoreChanged += CheckSizeChanged;
        }

        private void OnDisable()
        {            
            // After completion the handler has already been removed, so only an unfinished quest
            // unsubscribes here.
            if(IsCompleted == false)
            {
                Player.OnScoreChanged -= CheckSizeChanged;
            }            
        }

        public void CheckSizeChanged(Player player)
        {
            Progress += 1;
            // For example, with untilComplete 3, the third change gives 3/3 = 1 and completes.
            if (Progress / untilComplete >= 1)
            {
                CompleteQuest();
                Player.OnScoreChanged -= CheckSizeChanged;
            } 
        }

        public override string QuestObjective()
        {
            return $"{Progress}/{untilComplete}";
        }

        public override string QuestStatus()
        {
            return $"{Progress}/{untilComplete}";
        }
    }
}
