using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// A level with a star lock opens, while it has no progress, only to players with enough stars.
    /// </summary>
    [CreateAssetMenu(menuName = "Level/Star Lock")]
    public class StarLock : ScriptableObject
    {
        public int starsRequired;
        public EffectParticle unlockEffect;
        public AudioClip unlockClip;
    }
}
