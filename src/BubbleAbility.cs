using UnityEngine;

namespace SolveTec
{
    [CreateAssetMenu(menuName = "Ability/Bubble")]
    public class BubbleAbility : Ability
    {
        /// <summary>
        /// The shield's starting life; it loses 2 a second and takes hits in the player's place.
        /// </summary>
        public float shieldLife = 10f;

        public override void Activate(Player player)
        {
            player.shieldLife.ActivateShield(shieldLife);
        }
    }
}
