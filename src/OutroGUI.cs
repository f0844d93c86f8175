/*
 * Each time it is enabled, fills three labels from PlayerStats: the total time formatted as a time
 * string, the available adapts count, and the total stars.
 */
using TMPro;
using UnityEngine;

namespace SolveTec
{
    public class OutroGUI : MonoBehaviour
    {

        public TextMeshProUGUI totalStars, totalPoints, totalTime;

        private void OnEnable()
        {
            totalTime.text = PlayerStats.GetTotalTime().FloatToFormattedTime();
            totalPoints.text = string.Format("{0}", PlayerStats.GetAvailableAdapts().ToString());
            totalStars.text = PlayerStats.GetTotalStars().ToString();
            Debug.Log("HIT");
        }
    }
}
