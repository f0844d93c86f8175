/*
 * Drives a button that grants an AdReward. Players who haven't purchased must watch a rewarded ad
 * first, while purchased players receive it at once. Ad callbacks set the status label and
 * background colour, and while loading, a coroutine animates trailing dots. Each click also logs a
 * SKILL_ACTION analytics event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;


namespace SolveTec
{
    public class SkillAction : MonoBehaviour
    {
        private bool isLoading = false;
        /// <summary>
        /// OnRewarded only sets this flag. Update grants the reward on the next frame and clears it
        /// first, so each reward is applied once.
        /// </summary>
        private bool rewardedAdShown = false;
        public TextMeshProUGUI statusText;
        public AdReward reward;
        public Image backgroundImage;
        public Color loadedColor;
        public Color failedColor;
        public Color defaultColor;
      
        private void Update()
        {
            if (rewardedAdShown)
            {
                rewardedAdShown = false;
                reward.getReward();
            }
        }

        public void OnAdShown()
        {
            statusText.text = "Load Ad";
            backgroundImage.color = defaultColor;
        }

        public void OnAdLoaded()
        {
            statusText.text = "Play Ad";
            backgroundImage.color = loadedColor;
            isLoading = false;
            // Stops the loading animation, along with any other coroutine running on this
            // component.
            StopAllCoroutines();
        }

        public void OnAdLoading()
        {
            statusText.text = "Loading...";
            isLoading = true;
            StartCoroutine(LoadingRoutine());
        }

        /// <summary>
        /// Cycles the label through "Loading.", "Loading..", "Loading..." and "Loading" every 0.3
        /// seconds until isLoading goes false or the coroutine is stopped.
        /// </summary>
        public IEnumerator LoadingRoutine()
        {
            int counter = 0;
            var builder = new System.Text.StringBuilder();
            builder.Append("Loading");
            while (isLoading)
            {
                if(counter < 3)
                {
                    builder.Append(".");
                    counter++;
                }
                else
                {
                    builder.Length = 0;
                    builder.Append("Loading");
                    counter = 0;
                }
                statusText.text = builder.ToString();
                yield return new WaitForSeconds(0.3f);
            }
        }

        public void OnRewarded()
        {
            rewardedAdShown = true;
        }

        public void OnAdFailed()
        {
            statusText.text = "Load failed";
            isLoading = false;
            backgroundImage.color = failedColor;
            StopAllCoroutines();
        }

        public void ActionButtonClicked()
        {
            if (!Singleton<GameSettings>.Instance.IsPurchased())
            {
                // OnAdLoading is not passed here, so the loading animation starts only if
                // something else calls it.
                Singleton<AdManager>.Instance.ShowRewarded(OnRewarded, OnAdLoaded, OnAdFailed);
            }
            else
            {
                reward.getReward();
            }

            // Create the event name
            var eventName = "SKILL_ACTION";

            // Create the event payload
            var payload = new Dictionary<string, object>();
            payload.Add("name", reward.name);

            // The event is logged on every click, whether or not an ad is shown or a reward is
            // granted.
            AnalyticsDispatcher.LogEvent(eventName, payload, 1);
        }
    }
}
