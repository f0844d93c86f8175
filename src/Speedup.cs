/*
 * Speed pickup: attaches a Modifier carrying the pickup's value and duration to the player, shows
 * a trail for the same duration, and adds the modifier to movementSpeed.
 */
using UnityEngine;

namespace SolveTec
{

    public class Speedup : Powerup
    {
        public EffectTrail trailEffect;

        public override void GetPower(Player player)
        {
            Modifier modifier = player.gameObject.AddComponent(typeof(Modifier)) as Modifier;
            modifier.value = value;
            modifier.duration = duration;

            modifier.OnRemoveEvent = new ModifierEvent();

            trailEffect.StartEffect(player.cTransform, duration);

            // Wired before the modifier is added, so its removal event takes it back out of
            // movementSpeed.
            modifier.OnRemoveEvent.AddListener(player.movementSpeed.RemoveModifier);

            player.movementSpeed.AddModifier(modifier);
        }
    }

}
