/*
 * Defines an achievement asset whose live state sits in AchievementManager.achievementMap under
 * its key. UpdateAchievement is the entry point and ignores unknown or already completed keys. The
 * first update creates a progress record, stores it in the map and inserts it into
 * LocalRepository. Later updates add to or replace the stored value. UpdateProgress only lets
 * progress rise, caps it at untilComplete, and on completion marks the map entry, shows a
 * notification, saves the record and logs an analytics event. Every update records the progress in
 * AchievementManager.updatedProgress and raises OnAchievementUpdated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec {
    [CreateAssetMenu(menuName = "Achievement")]
    public class Achievement : ScriptableObject {

        public string achievementName;
        public string key;
        public string description;
        public string category;
        public int untilComplete;
        public int evolveReward;
        public int scoreReward;

        public int order;
        public AchievementType type;
        public Sprite icon;

        public delegate void AchievementUpdated();
        public static event AchievementUpdated OnAchievementUpdated;
        AchievementProgress UpdateProgress(AchievementProgress ap, int newValue) {
            // Lower values are ignored, so passing an absolute value never moves progress
            // backwards.
            if (ap.progress < newValue) {
                ap.progress = newValue;
                AchievementManager.updatedProgress.Add(ap);
            }
            // Example: progress 5 with untilComplete 5 completes and caps it, and a value of 7 is
            // cut back to 5.
            if (ap.progress >= this.untilComplete) {
                ap.progress = this.untilComplete;
                ap.isCompleted = true;
                AchievementManager.achievementMap[this.key].isCompleted = true;
                Debug.Log(ap.name + " is now completed!");
                DoozyUI.UIManager.ShowNotification("AchievementNotification", 3.3f, true, achievementName, description, icon);
                LocalRepository.Instance.Update(ap);
                string eventName = "GAINED_ACHIEVEMENT";
                Dictionary<string, object> dictAchievement = new Dictionary<string, object>();
                dictAchievement.Add("name", achievementName);
                dictAchievement.Add("category", category);
                AnalyticsDispatcher.LogEvent(eventName, dictAchievement);
            }
            if (OnAchievementUpdated != null)
                OnAchievementUpdated();
            AchievementManager.updatedProgress.Add(ap);
            return ap;
        }

        AchievementProgress NewProgress(int newValue) {
            AchievementProgress ap = new AchievementProgress() {
                key = this.key,
                name = this.achievementName,
                progress = 0,
                achievementPoints = scoreReward,
                evolvePoints = evolveReward,
            };
            // Stored in the map before UpdateProgress so that later calls find this record rather
            // than making a new one.
            AchievementManager.achievementMap[this.key].progress = ap;
            ap = UpdateProgress(ap, newValue);
           
            return ap;
        }

        public bool IsCompleted() {
            // An unknown key counts as not completed.
            if (AchievementManager.achievementMap.ContainsKey(key) && AchievementManager.achievementMap[key].isCompleted) {
                return true;
            }
            return false;
        }
        public void UpdateAchievement(int newValue, bool increment = true) {

            if (AchievementManager.achievementMap.ContainsKey(this.key)
                &&
                !AchievementManager.achievementMap[this.key].isCompleted) {
                AchievementProgress ap;
                if (!AchievementManager.achievementMap[this.key].hasProgress) { //not even a progress object yet
                    ap = NewProgress(newValue);
                    LocalRepository.Instance.Insert(ap);
                } else {
                    ap = AchievementManager.achievementMap[this.key].progress;
                    // With increment, newValue is added to the stored progress, e.g. stored 3 plus
                    // 2 gives 5; otherwise it is taken as the new absolute value.
                    if (increment) {
                        newValue = newValue + ap.progress;
                    }
                    ap = UpdateProgress(ap, newValue);
                }
            }
        }
    }
}
