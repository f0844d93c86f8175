using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Base for the displays of one quest, chosen by its number.
    /// </summary>
    public class QuestDisplay : MonoBehaviour
    {
        public int questNumber;
        public Color startColor;
        public Color completedColor;
    }
}
