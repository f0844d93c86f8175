/*
 * Shows the current level's achievement on a badge when the object starts. The name, description
 * and icon come from LevelManager's level. The badge is tinted with colorComplete once
 * AchievementManager's stored progress for that achievement key is claimed, or only completed when
 * colorOnClaimed is off. With no current level, the whole object is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SolveTec
{
    public class AchievementBadge : MonoBehaviour
    {
        [Header("Achievement")]
        public Image badge;
        public Image icon;
        public TextMeshProUGUI achievementName;
        public TextMeshProUGUI description;
        public Color colorComplete;
        public bool colorOnClaimed = true;

        // Start is called before the first frame update
        void Start()
        {
            InitAchievementBadge();
        }

        /// <summary>
        /// Init this instance.
        /// </summary>
        public void InitAchievementBadge()
        {
            var level = LevelManager.Instance.level;

            // A key missing from the map, or an entry with null progress, leaves the badge in its
            // default color.
            if (level != null)
            {
                achievementName.text = level.achievement.achievementName;
                description.text = level.achievement.description;
                icon.sprite = level.achievement.icon;

                // Checks level achievement progress to color the achievement badge.
                if (AchievementManager.achievementMap.ContainsKey(level.achievement.key)
                    && AchievementManager.achievementMap[level.achievement.key].progress != null)
                {
                    // The tint is only ever applied here, never removed, so calling this again
                    // keeps any earlier colorComplete.
                    if (colorOnClaimed)
                    {
                        if (AchievementManager.achievementMap[level.achievement.key].progress.isClaimed)
                        {
                            badge.color = colorComplete;
                        }
                    }
                    else
                    {
                        if (AchievementManager.achievementMap[level.achievement.key].progress.isCompleted)
                        {
                            badge.color = colorComplete;
                        }
                    }

                }
            }
            else
            {
                // Without a level there is nothing to fill in, so the badge hides its own
                // GameObject.
                gameObject.SetActive(false);
            }
        }
    }
}
