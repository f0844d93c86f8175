/*
 * Displays the player's spendable achievement points as read from PlayerStats. The value is
 * refreshed on enable and again after every claimed reward, and each update punches the label's
 * scale.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace SolveTec
{
    public class AchievementPointsAvailable : MonoBehaviour
    {
        public TextMeshProUGUI achievementScoreText;
        public RectTransform iconTransform;

        private void OnEnable()
        {
            SetAvailablePoints();
            AchievementRow.OnClaimedReward += UpdateValue;
        }

        private void OnDisable()
        {
            AchievementRow.OnClaimedReward -= UpdateValue;
        }

        void SetAvailablePoints()
        {
            achievementScoreText.text = PlayerStats.GetAchievementPoints().ToString();
        }

        /// <summary>
        /// Both event arguments are ignored: the label shows whatever PlayerStats holds at that
        /// moment, not a running sum.
        /// </summary>
        void UpdateValue(int score, int reward, string category)
        {
            SetAvailablePoints();
            IncreaseEffect();
        }

        void IncreaseEffect()
        {
            achievementScoreText.rectTransform.DOPunchScale(new Vector3(-0.1f, 0.1f), 0.3f, 2, 1f);
            
        }
    }
}
