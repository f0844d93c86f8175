/*
 * Fills up to four labels with totals: formatted total time, available adapts, total stars and
 * evolve points. The values refresh on Start, on enable, and on PlayerStats.OnPassiveStatUpdated
 * while enabled. Unassigned labels are skipped.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolveTec
{
    public class StatsGUI : MonoBehaviour
    {
        public TextMeshProUGUI evolves;
        public TextMeshProUGUI score;
        public TextMeshProUGUI time;
        public TextMeshProUGUI stars;

        private void Start()
        {
            // On first activation OnEnable runs before Start, so the stats load twice.
            LoadStats();
        }

        private void OnEnable()
        {
            LoadStats();
            PlayerStats.OnPassiveStatUpdated += UpdateStats;
        }

        private void OnDisable()
        {
            PlayerStats.OnPassiveStatUpdated -= UpdateStats;
        }

        private void UpdateStats()
        {
            LoadStats();
        }

        public void LoadStats()
        {
            if(time != null)
            {
                // Total time is converted to display text by a shared formatting helper.
                time.text = TypeExtensions.FloatToFormattedTime(PlayerStats.GetTotalTime());
            }

            if(score != null)
            {
               score.text = PlayerStats.GetAvailableAdapts().ToString();
            }

            if(stars != null)
            {
                stars.text = PlayerStats.GetTotalStars().ToString();
            }

            if(evolves != null)
            {
                evolves.text = Singleton<GameSettings>.Instance.EvolvePoints.ToString();
            }
        }
    }
}
