/*
 * Builds one achievement row for each achievement in a single category and shows how many of that
 * category's score points have been claimed, as a fill bar and a "current/total" label. Start
 * creates the rows and sums the scores once. It then listens to AchievementRow's claim event, so
 * later claims in the same category add to the running score with a short tween. Each time the
 * object is enabled, the scroll position is reset after a short real-time delay.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolveTec
{
    public class AchievementCategory : MonoBehaviour
    {
        public RectTransform parent;
        public GameObject achievementRow;
        public Image bar;
        public TextMeshProUGUI untilCompleteText;
        public Scrollbar scrollBar;
        List<AchievementProgressPair> achievementPairs;
        public string category;
        /// <summary>
        /// GetCategoryAchievements only adds to these two sums and never zeroes them, so a second
        /// call would add rows and scores on top of the first ones.
        /// </summary>
        public float currentScore;
        public float totalScore;

        private void OnEnable()
        {
            StartCoroutine(ResetScrollbar());
        }

        void Start()
        {
            GetCategoryAchievements();
            AchievementRow.OnClaimedReward += UpdateCategoryProgress;
        }

        void OnDestroy()
        {
            AchievementRow.OnClaimedReward -= UpdateCategoryProgress;
        }

        public void GetCategoryAchievements()
        {
            achievementPairs = Singleton<AchievementManager>.Instance.GetAchievementPairsByCategory(category);
            foreach (AchievementProgressPair pair in achievementPairs)
            {
                GameObject obj = Instantiate(achievementRow, parent);
                // The row loads its achievement on enable, so it is enabled again once it has its own.
                obj.SetActive(false);
                AchievementRow achievementScript = obj.GetComponent<AchievementRow>();
                achievementScript.progress = pair.progress;
                achievementScript.achievement = pair.achievement;
                obj.SetActive(true);
                // Every achievement counts toward the total, but only a claimed one counts toward
                // the current score. For rewards 10, 20 and 30 with only the 20 claimed, the label
                // reads 20/60 and the bar fills to about 0.33.
                totalScore += pair.achievement.scoreReward;
                // A row with no progress record is treated as unclaimed.
                if (pair.progress != null && pair.progress.isClaimed)
                {
                    currentScore += pair.achievement.scoreReward;
                }
            }

            bar.fillAmount = currentScore / totalScore;
            untilCompleteText.text = string.Format("{0}/{1}", currentScore, totalScore);
        }

        IEnumerator ResetScrollbar()
        {
            // The wait uses unscaled time, so the reset still happens while Time.timeScale is
            // zero, and the 0.1 s delay lets the freshly enabled layout settle first.
            yield return new WaitForSecondsRealtime(0.1f);
            scrollBar.value = 1;
        }

        void UpdateCategoryProgress(int score, int evolve, string category)
        {
            // Every category view receives every claim, so claims from other categories are
            // ignored here.
            if(this.category != category) return;
            currentScore += score;
            bar.DOFillAmount(currentScore / totalScore, 0.3f);
            untilCompleteText.text = string.Format("{0}/{1}", currentScore, totalScore);
            untilCompleteText.rectTransform.DOPunchScale(new Vector3(-0.1f, 0.1f), 0.3f, 2, 1f);
        }
    }
}
