/*
 * Static player-progress queries over the LocalRepository store: sums of best time, best score and
 * stars across LevelProgress records, claimed achievement points, and the owned PassiveStat
 * records. The passive stats are cached on first read. Add, Remove and RemoveAll change the
 * repository first, then bring the cache in line and raise OnPassiveStatUpdated so listeners can
 * refresh.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SolveTec
{
    public class PlayerStats
    {    
        public delegate void PassiveStatUpdated();
        public static event PassiveStatUpdated OnPassiveStatUpdated;

        /// <summary>
        /// This is null until PassiveStatList is first read. The add and remove methods use this
        /// field directly, so that property must have been read before them.
        /// </summary>
        static List<PassiveStat> passiveStatList;

        public static List<PassiveStat> PassiveStatList
        {
            get
            {
                if(passiveStatList == null)
                {
                    passiveStatList = LocalRepository.Instance.GetAll<PassiveStat>().ToList();
                }
                return passiveStatList;
            }
        }

        public static float GetTotalTime()
        {
            float times = 0;
            foreach (LevelProgress levelProgress in LocalRepository.Instance.GetAll<LevelProgress>())
            {
                times += levelProgress.bestTime;
            }

            return times;
        }

        public static int GetTotalScore()
        {
            int score = 0;
            foreach (LevelProgress levelProgress in LocalRepository.Instance.GetAll<LevelProgress>())
            {
                score += levelProgress.bestScore;
            }
            return score;
        }

        public static int GetAvailableAdapts()
        {
            int adapts = 0;
            foreach (PassiveStat passiveStat in PassiveStatList)
            {
                adapts += passiveStat.price;
            }

            // Score acts as the currency: a total best score of 500 with owned prices of 100 and
            // 150 leaves 250, and the result is negative if the prices exceed the score.
            return GetTotalScore() - adapts;
        }

        public static int GetUsedEvolves()
        {
            int evolves = 0;
            foreach (PassiveStat passiveStat in PassiveStatList)
            {
                evolves += passiveStat.evolvePrice;
            }

            return evolves;
        }

        public static List<PassiveStat> GetPassiveStats(string type)
        {
            // Returns the owned stats of one type, cheapest first; an unknown type gives an empty
            // list.
            return (from p in PassiveStatList
                    where p.type == type
                    orderby p.price
                    select p).ToList();
        }

        public static int GetTotalStars()
        {
            int count = 0;
            foreach (LevelProgress progress in LocalRepository.Instance.GetAll<LevelProgress>().ToList())
            {
                count += progress.stars;
            }
            return count;
        }

        public static void AddPassiveStat(PassiveStat passiveStat)
        {
            LocalRepository.Instance.Insert(passiveStat);
            // The list is reloaded from the repository rather than appended to, so the cache
            // matches the stored records.
            passiveStatList.Clear();
            passiveStatList = LocalRepository.Instance.GetAll<PassiveStat>().ToList();

            if(OnPassiveStatUpdated != null)
            {
                OnPassiveStatUpdated();
            }
        }

        public static void RemovePassiveStat(PassiveStat passiveStat)
        {
            LocalRepository.Instance.Delete(passiveStat);
            // Removal uses the list's equality check, so the passed object must match a cached
            // entry for the cache to shrink.
            passiveStatList.Remove(passiveStat);

            if (OnPassiveStatUpdated != null)
            {
                OnPassiveStatUpdated();
            }
        }

        public static void RemoveAllPassiveStat()
        {
            LocalRepository.Instance.DeleteAll<PassiveStat>();
            passiveStatList.Clear();
            passiveStatList = LocalRepository.Instance.GetAll<PassiveStat>().ToList();
            
            if (OnPassiveStatUpdated != null)
            {
                OnPassiveStatUpdated();
            }
        }

        public static int GetAchievementPoints()
        {
            int points = 0;
            foreach (AchievementProgress achievementProgress in LocalRepository.Instance.GetAll<AchievementProgress>())
            {
                // Unclaimed achievements add nothing.
                if (achievementProgress.isClaimed)
                {
                    points += achievementProgress.achievementPoints;
                }
            }
            return points;
        }
    }
}
