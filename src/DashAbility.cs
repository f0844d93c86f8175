using UnityEngine;

namespace SolveTec
{
    [CreateAssetMenu(menuName = "Ability/Dash")]
    public class DashAbility : Ability
    {
        public float force = 20f;

        /// <summary>
        /// An impulse along the player's facing, times its mass, so every size gains the same
        /// speed.
        /// </summary>
        public override void Activate(Player player)
        {
            player.cRigidBody2D.AddForce(player.cTransform.right * force * player.cRigidBody2D.mass, ForceMode2D.Impulse);
        }
    }
}
