/*
 * Ad reward that refunds all used evolve points, then removes every passive stat.
 */
using UnityEngine;

namespace SolveTec {
    [CreateAssetMenu(menuName = "AdReward/ResetSkills")]
    public class ResetSkills : AdReward {
        public override void getReward() {
            GameSettings.Instance.EvolvePoints += PlayerStats.GetUsedEvolves();
            PlayerStats.RemoveAllPassiveStat();
        }
    }
}
