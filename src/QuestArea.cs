/*
 * Completes when a collider enters its trigger. When linked to a QuestMultiArea, it marks itself
 * visited and completes only after all of that group's areas are visited.
 */
using UnityEngine;

namespace SolveTec
{
    public class QuestArea : Quest
    {
        public QuestMultiArea multiAreaQuest;
        public bool isVisited;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if(multiAreaQuest == null)
            {
                IsCompleted = true;
            }
            else
            {
                isVisited = true;
                IsCompleted = multiAreaQuest.CheckAreaQuests();
            }         
        }
    }
}
