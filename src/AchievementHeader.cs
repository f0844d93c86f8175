/*
 * Shows the player's overall achievement score against all available points, as a label and a fill
 * bar. Start copies both totals from AchievementManager. After that, each claimed reward is added
 * to the local copy while the object is enabled, tweening the bar and punching the label.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolveTec
{
    public class AchievementHeader : MonoBehaviour
    {
        public TextMeshProUGUI achievementScoreText;
        public RectTransform iconTransform;
        public Image bar;
        public float currentTotalScore;
        public float totalAvailablePoints;

        private void OnEnable()
        {
            AchievementRow.OnClaimedReward += UpdateProgress;
        }

        private void OnDisable()
        {
            AchievementRow.OnClaimedReward -= UpdateProgress;
        }

        void Start()
        {
            currentTotalScore = Singleton<AchievementManager>.Instance.currentTotalScore;
            totalAvailablePoints = Singleton<AchievementManager>.Instance.totalAvailablePoints;
            SetScoreText();
            bar.fillAmount = currentTotalScore / totalAvailablePoints;
        }

        void SetScoreText()
        {
            achievementScoreText.text = string.Format("{0}/{1}", currentTotalScore, totalAvailablePoints);
        }

        /// <summary>
        /// Only score is used, so a claim from any category raises the overall total. A claim made
        /// while this object is disabled is not counted until Start-like re-reading happens.
        /// </summary>
        public void UpdateProgress(int score, int evolve, string category)
        {
            currentTotalScore += score;
            SetScoreText();
            bar.DOFillAmount(currentTotalScore / totalAvailablePoints, 0.3f);
            achievementScoreText.rectTransform.DOPunchScale(new Vector3(-0.1f, 0.1f), 0.3f, 2, 1f);
        }
    }
}
