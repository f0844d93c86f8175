using UnityEngine;

namespace SolveTec
{

    public class Speedup : Powerup
    {
        public EffectTrail trailEffect;

        /// <summary>
        /// Each pickup adds its own Modifier component, so speedups stack.
        /// </summary>
        public override void GetPower(Player player)
        {
            Modifier m = player.gameObject.AddComponent(typeof(Modifier)) as Modifier;
            m.value = value;
            m.duration = duration;

            // The listener is registered before AddModifier, so the modifier can take itself off
            // when it is removed.
            m.OnRemoveEvent = new ModifierEvent();

            trailEffect.StartEffect(player.cTransform, duration);

            m.OnRemoveEvent.AddListener(player.movementSpeed.RemoveModifier);

            player.movementSpeed.AddModifier(m);
        }
    }

}
