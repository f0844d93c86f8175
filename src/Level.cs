using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// A story level; its levelKey is also the name of its scene.
    /// </summary>
    [CreateAssetMenu(menuName = "Level/Level")]
    public class Level : ScriptableObject
    {
        public string levelKey;
        public Achievement achievement;
        public Sprite spriteIcon;
        public StarLock starLock;
    }
}
