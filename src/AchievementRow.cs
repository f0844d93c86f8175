/*
 * Shows one achievement as a UI row and lets the player claim its reward. LoadAchievementRow
 * rebuilds the row from the static achievement map. It reruns on every achievement update event
 * while the row is enabled. ClaimReward pays out the rewards, marks and saves the progress as
 * claimed, reloads the row, and raises a static event.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

namespace SolveTec
{
	public class AchievementRow: MonoBehaviour
	{
		public Achievement achievement;
		public AchievementProgress progress;

		public TextMeshProUGUI achievementName;

		public TextMeshProUGUI description;
		public TextMeshProUGUI evolveReward;
		public TextMeshProUGUI scoreReward;
		public TextMeshProUGUI untilComplete;

		public GameObject evolveObject;
		public GameObject scoreObject;

		public Image icon;
		public Image badge;
		public Image bar;

		public Color badgeCompletedColor;
		public Color badgeDefaultColor;
		
		public Button claimButton;
		public GameObject claimObject;
		public AudioClip claimSFX;

		public bool isCompleted = false;

		public delegate void ClaimedReward(int points, int evolves, string category);
		/// <summary>
		/// The event is static, so one subscription covers all rows. It is raised with score
		/// reward, evolve reward, then category.
		/// </summary>
		public static event ClaimedReward OnClaimedReward;

		void OnEnable() {
			
			LoadAchievementRow();
			// Loads first so the row is current on enable, then subscribes. OnDisable removes the
			// handler, so disabled rows stop refreshing.
			Achievement.OnAchievementUpdated += LoadAchievementRow;
		}

		void OnDisable() {
			
			Achievement.OnAchievementUpdated -= LoadAchievementRow;
		}

		void LoadAchievementRow() {

			// Resets the claim button and badge before the lookup, so a refresh never keeps an
			// earlier unlocked button. Only completed but unclaimed progress turns it back on.
			this.claimButton.interactable = false;
			badge.color = this.badgeDefaultColor;

			if (AchievementManager.achievementMap != null && AchievementManager.achievementMap.ContainsKey(achievement.key)) {

				if (AchievementManager.achievementMap[achievement.key].progress != null) {

					progress = AchievementManager.achievementMap[achievement.key].progress;

					if (progress.isCompleted) {

						if (progress.isClaimed) {

							badge.color = this.badgeCompletedColor;
						} else {

							this.claimButton.interactable = true;
						}
					}
				}
			}

			achievementName.text = achievement.achievementName;
			description.text = achievement.description;

			if (achievement.evolveReward > 0 && Singleton<GameSettings>.Instance.IsPurchased() == false) {
				evolveReward.text = achievement.evolveReward.ToString();
				this.evolveObject.SetActive(true);
			} else {
				this.evolveObject.SetActive(false);
			}

			if (achievement.scoreReward > 0) {
				scoreReward.text = achievement.scoreReward.ToString();
			} else {
				this.scoreObject.SetActive(false);
			}

			if (progress != null) {
				untilComplete.text = string.Format("{0}/{1}", progress.progress, achievement.untilComplete); 

				// The float cast keeps the ratio fractional. Progress 7 of 10 gives 0.7, and 12 of
				// 10 gives 1.2, which is clamped to a full bar. A zero target yields infinity or
				// NaN; both fail val < 1 and also fill the bar.
				float val = (float) progress.progress / achievement.untilComplete;
				
				bar.fillAmount = val < 1 ? val : 1;
			} else {
				untilComplete.text = string.Format("0/{0}", achievement.untilComplete); 
				bar.fillAmount = 0;
			}

			icon.sprite = achievement.icon;

			// The claim panel follows the button, so it shows only for completed, unclaimed
			// achievements.
			claimObject.SetActive(claimButton.interactable);
		}

		public void ClaimReward() {
            string analyticsEvent = "CLAIMED_ACHIEVEMENT";
			var parameters = new Dictionary<string, object>();

			parameters.Add("name", achievement.achievementName);
			parameters.Add("evolveReward", achievement.evolveReward);
			parameters.Add("scoreReward", achievement.scoreReward);
			
            AnalyticsDispatcher.LogEvent(analyticsEvent, parameters, 1f);

			Singleton<GameSettings>.Instance.EvolvePoints += achievement.evolveReward;
			Singleton<AchievementManager>.Instance.currentTotalScore += achievement.scoreReward;
			this.progress.isClaimed = true;

			// Saves the claimed flag so it persists. The reload below then sees isClaimed and
			// shows the completed badge with the claim button disabled.
			LocalRepository.Instance.Update<AchievementProgress>(this.progress);

			SoundManager.PlayRandomSfx(claimSFX);
			this.badge.DOColor(this.badgeCompletedColor, 0.5f);
			this.badge.rectTransform.DOPunchPosition(new Vector3(1.5f, 1.5f), 1f, 10, 1);

			LoadAchievementRow();

			if (AchievementRow.OnClaimedReward != null) {
				AchievementRow.OnClaimedReward(achievement.scoreReward, achievement.evolveReward, achievement.category);
			}
		}
	}
}
