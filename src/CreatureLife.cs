using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// The life of a creature: it blinks when hit, and its death plays the death effect and gives
    /// its score points to the player whose attack made the kill.
    /// </summary>
    public class CreatureLife : Destructible
    {
        [HideInInspector] public Rigidbody2D cRigidbody2D;

        public EffectCreatureDeath creatureDeathEffect;
        public DamageEffect.DamageEffectScript damageEffect;

        public int scorePoints;
        public float effectSize = 1;
        public Gradient baseGradient;

        protected override void Awake()
        {
            base.Awake();

            cRigidbody2D = GetComponent<Rigidbody2D>();
        }

        protected override void DamageTaken(Attack attack)
        {
            base.DamageTaken(attack);

            if (damageEffect != null)
                damageEffect.Blink(blinkDelay: damageInterval);
        }

        public override void Destroyed(Attack attack)
        {
            if (creatureDeathEffect != null)
                creatureDeathEffect.StartEffect(this, cTransform);

            Player player = attack != null ? attack.creature as Player : null;

            if (player != null)
                player.AddScore(scorePoints);

            base.Destroyed(attack);

            // A pooled creature goes back to its pool whole; any other creature is gone, and its
            // spawn point then removes itself.
            CreatureAI ai = GetComponent<CreatureAI>();
            if (ai != null && ai.hasSpawnPoint)
                Destroy(gameObject);
            else
                Life = MaxLife;
        }
    }
}
