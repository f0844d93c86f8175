/*
 * Groups QuestArea quests. CheckAreaQuests is true only when every listed area has been visited,
 * and also for an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    public class QuestMultiArea : Quest
    {
        public List<QuestArea> areaQuests;

        public bool CheckAreaQuests()
        {
            foreach (QuestArea area in areaQuests)
            {
                if(area.isVisited == false)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
