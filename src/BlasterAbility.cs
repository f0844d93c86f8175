/*
 * Skill asset, created from the Ability/Blaster menu, whose activation fires the player's blaster.
 */
using UnityEngine;

namespace SolveTec
{
    [CreateAssetMenu(menuName = "Ability/Blaster")]
    public class BlasterAbility : Ability
    {
        public override void Activate(Player player)
        {
            player.blaster.Fire();
        }
    }
}
