using TMPro;
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Shows the level's time left as "mm:ss" on each tick of the level timer.
    /// </summary>
    public class TimerDisplay : MonoBehaviour
    {
        public TextMeshProUGUI timerText;

        void OnEnable()
        {
            LevelManager.OnTimerTick += UpdateDisplay;
        }

        void OnDisable()
        {
            LevelManager.OnTimerTick -= UpdateDisplay;
        }

        public void UpdateDisplay(float time)
        {
            timerText.text = LevelManager.Instance.GetTimeLeft().FloatToFormattedTime();
        }
    }
}
