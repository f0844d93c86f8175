/*
 * Sets a label once, on Start, to the current level's key from LevelManager.
 */
using TMPro;
using UnityEngine;

namespace SolveTec
{
    public class LevelName : MonoBehaviour
    {
        public TextMeshProUGUI levelName;

        void Start()
        {
            levelName.text = LevelManager.Instance.level.levelKey;
        }
    }
}
