using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Deals damage to destructible and damages creatures with the proper ranks
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class Attack : MonoBehaviour
    {
        /// <summary>
        /// Used by subclasses to fire the "Attack" animator trigger, so it must be assigned for
        /// AreaAttack and BiteAttack.
        /// </summary>
        public Creature creature;
        [HideInInspector] public Transform cTransform;

        /// <summary>
        /// Damage value
        /// </summary>
        public float damage;
        /// <summary>
        /// Damage type
        /// </summary>
        [EnumFlag] public DamageType attackType;
        public EffectParticle attackHitEffect;
        public AudioClip[] attackHitSfx;

        /// <summary>
        /// Caches the Transform so subclasses can read cTransform instead of querying it on every
        /// hit.
        /// </summary>
        protected virtual void Awake()
        {
            cTransform = GetComponent<Transform>();
        }


        public virtual void DealDamage(Destructible destructible, Vector3 attackPosition)
        {
            // The hit effect and sound play only when TakeDamage reports that damage was applied.
            if (destructible.TakeDamage(this, false, 0))
            {
                attackHitEffect.StartEffect(attackPosition, null, false);
                SoundManager.PlayRandomSfx(attackHitSfx);
            }
        }
    }
}
