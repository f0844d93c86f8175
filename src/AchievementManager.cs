/*
 * Builds a static map from achievement key to a pair holding the configured Achievement asset and
 * its saved progress from LocalRepository, and totals both the points available and the points
 * already claimed. Awake loads the map once for the kept instance and subscribes UpdateProgress to
 * game state changes. UpdateProgress writes the queued progress list back to the repository and
 * empties it. GetAchievementPairsByCategory reads the map, so LoadAchievements must have run
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SolveTec
{
    /// <summary>
    /// Joins one Achievement with its saved progress; category and order are copied from the
    /// achievement so lists can be filtered and sorted on the pair alone.
    /// </summary>
    public class AchievementProgressPair
    {
        public Achievement achievement;
        public AchievementProgress progress;
        public bool isCompleted;

        public string category;
        public float order;
        /// <summary>
        /// True once a saved progress row has been attached; pairs with no saved row stay false.
        /// </summary>
        public bool hasProgress
        {
            get
            {
                return (progress != null);
            }
        }
    }

    public class AchievementManager : Singleton<AchievementManager>
    {
        public Achievement richestFin;
        public Achievement justInTime;
        public Achievement allthestarfish;
        public Achievement share;

        public static Dictionary<string, AchievementProgressPair> achievementMap;
        public List<Achievement> achievements;
        public static List<AchievementProgress> updatedProgress;

        public float totalAvailablePoints;
        public float currentTotalScore;

        public override void Awake()
        {
            base.Awake();
            // A copy that Singleton destroys leaves the kept manager's map and pending progress.
            if (Instance != this)
                return;

            LoadAchievements();

            GameManager.OnStateChanged += UpdateProgress;
        }

        /// <summary>
        /// Runs on every state change, whatever the new state, so queued progress is written and
        /// cleared at each pause, resume or game over.
        /// </summary>
        public void UpdateProgress(GameState state)
        {
            LocalRepository.Instance.UpdateAll(updatedProgress);
            updatedProgress.Clear();
        }

        /// <summary>
        /// Replaces both static collections, so anything queued in updatedProgress before a reload
        /// is dropped.
        /// </summary>
        public void LoadAchievements()
        {
            updatedProgress = new List<AchievementProgress>();
            achievementMap = new Dictionary<string, AchievementProgressPair>();
            List<AchievementProgress> progresses = LocalRepository.Instance.GetAll<AchievementProgress>().ToList();

            // With no achievements list the map stays empty and both totals keep their current
            // values.
            if (achievements != null)
            {
                foreach (Achievement achievement in achievements)
                {
                    AchievementProgressPair pair = new AchievementProgressPair();
                    pair.achievement = achievement;
                    pair.category = achievement.category;
                    pair.order = achievement.order;
                    // Add throws if two achievements share a key.
                    achievementMap.Add(achievement.key, pair);
                    totalAvailablePoints += achievement.scoreReward;
                }

                // Saved rows whose key matches no configured achievement are skipped; only rows
                // both completed and claimed add to currentTotalScore, e.g. rewards 10 and 20 with
                // only the 20 claimed give 20.
                foreach (AchievementProgress progress in progresses)
                {
                    if (achievementMap.ContainsKey(progress.key))
                    {
                        achievementMap[progress.key].progress = progress;
                        if (progress.isCompleted)
                        {
                            achievementMap[progress.key].isCompleted = true;

                            if (progress.isClaimed)
                                currentTotalScore += achievementMap[progress.key].achievement.scoreReward;
                        }
                    }
                }
            }
        }

        public List<AchievementProgressPair> GetAchievementPairsByCategory(string category)
        {
           List<AchievementProgressPair> pairs = achievementMap.Values.Where(x => x.category == category).ToList();
            // Ascending by order, e.g. 2, 0.5, 1 sorts to 0.5, 1, 2; List.Sort is not stable, so
            // pairs with equal order may come back in either order.
            pairs.Sort(delegate (AchievementProgressPair order1, AchievementProgressPair order2)
            {
                return order1.order.CompareTo(order2.order);
            });
            return pairs;
        }
    }
}
