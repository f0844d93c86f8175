using UnityEngine;
using SolveTec;

namespace Assets.Plugins.SmartLevelsMap.Scripts
{
    /// <summary>
    /// One level on the map, under its LevelsMap. levelProgress stays null while the level has no
    /// saved row.
    /// </summary>
    public class MapLevel : MonoBehaviour
    {
        public Level level;
        public int editorNumber;
        public LevelProgress levelProgress;
        public bool isLocked;
        public GameObject lockIcon;

        public void UpdateState(LevelProgress progress, bool isLocked)
        {
            levelProgress = progress;
            this.isLocked = isLocked;
            if (lockIcon != null)
                lockIcon.SetActive(isLocked);
        }

        /// <summary>
        /// The engine sends this when the level's collider is clicked.
        /// </summary>
        public void OnMouseDown()
        {
            LevelsMap.Instance.ClickLevel(this);
        }
    }
}
