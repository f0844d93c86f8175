/*
 * Base for quests: it tracks a numeric progress toward untilComplete and a completion flag.
 * Setting Progress raises the static OnQuestProgressed on every write. Setting IsCompleted raises
 * the static OnQuestCompleted and the inspector OnQuestCompletedEvent only on a false-to-true
 * change. Subclasses feed Progress from game events and call CompleteQuest.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec
{
    public class Quest : MonoBehaviour
    {
        public delegate void QuestComplete(Quest quest);
        public static event QuestComplete OnQuestCompleted;

        public delegate void QuestProgress(Quest quest);
        public static event QuestProgress OnQuestProgressed;

        public string questName;
        public int questNumber;
        public bool playEffect = false;
        public float untilComplete;        
        public UnityEvent OnQuestCompletedEvent;

        [SerializeField]
        private float progress;

        public float Progress
        {
            get { return progress; }
            set
            {
                progress = value;
                if (OnQuestProgressed != null)
                {
                    OnQuestProgressed(this);
                }
            }
        }

        [SerializeField]
        private bool isCompleted;
        public bool IsCompleted
        {
            get { return isCompleted; }
            set
            {
                // Handlers run before the field is stored, so they still read IsCompleted as
                // false. Setting false afterwards clears the flag without events and lets a later
                // true fire again.
                if (value && isCompleted != value)
                {
                    if (OnQuestCompleted != null)
                    {
                        OnQuestCompleted(this);
                    }

                    if (OnQuestCompletedEvent != null)
                    {
                        OnQuestCompletedEvent.Invoke();
                    }
                }
                isCompleted = value;
            }
        }

        public virtual string QuestObjective()
        {
            // For example, progress 3 of 10 reads "3 / 10".
            return $"{Progress} / {untilComplete}";
        }

        public virtual string QuestStatus()
        {
            return $"{Progress} / {untilComplete}";
        }

        public void CompleteQuest()
        {
            IsCompleted = true;
        }
    }
}
