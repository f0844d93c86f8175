using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// What a rewarded ad gives; each reward gives it its own way.
    /// </summary>
    public abstract class AdReward : ScriptableObject
    {
        public abstract void getReward();
    }
}
