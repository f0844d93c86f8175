using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// A skill the player uses from the ability button. skillName is its key in GameSettings and
    /// in the passive stats ("DASH", "BLASTER", "BUBBLE", "SPIN"); each level of a skill is its own
    /// asset.
    /// </summary>
    public abstract class Ability : ScriptableObject
    {
        public string skillName;
        public string detail;
        public Sprite sprite;

        public float cooldown;
        public int useCount = 1;
        public float interval;

        public abstract void Activate(Player player);
    }
}
