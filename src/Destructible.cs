using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Anything that can be hurt. A hit is taken when it is not recently damaged, is damageable
    /// and its armour shares a flag with the attack's type, or when the armour is ignored.
    /// </summary>
    public class Destructible : MonoBehaviour
    {
        [SerializeField]
        protected float life = 1;
        [SerializeField]
        float maxLife = 1;

        [HideInInspector] public Transform cTransform;
        [HideInInspector] public Attack lastAttacker;

        public bool ignoreSize;
        public bool isDamageable = true;
        [EnumFlag] public DamageType armorType;

        /// <summary>
        /// Seconds after a taken hit during which further hits are refused.
        /// </summary>
        public float damageInterval = 1;
        float damagedUntil;

        public AudioClip[] damagedSfx;
        public AudioClip[] destroyedSfx;

        public DestructEvent OnDamaged = new DestructEvent();
        public DestructEvent OnDestroyed = new DestructEvent();
        /// <summary>
        /// Raised with the attack for every hit taken.
        /// </summary>
        public AttackEvent OnAttacked = new AttackEvent();

        public virtual float Life
        {
            get { return life; }
            set { life = value; }
        }

        public float MaxLife
        {
            get { return maxLife; }
            set { maxLife = value; }
        }

        public bool RecentlyDamaged
        {
            get { return Time.time < damagedUntil; }
            set { damagedUntil = value ? Time.time + damageInterval : 0; }
        }

        protected virtual void Awake()
        {
            cTransform = transform;
        }

        /// <summary>
        /// Answers whether the hit was taken.
        /// </summary>
        public virtual bool TakeDamage(Attack attack, bool ignoreArmor = false, float addedDmg = 0)
        {
            if (ignoreArmor || !RecentlyDamaged && isDamageable && ((armorType & attack.attackType) != 0))
            {
                lastAttacker = attack;
                Life -= attack.damage + addedDmg;

                if (OnAttacked != null)
                    OnAttacked.Invoke(attack);

                if (Life <= 0)
                {
                    Destroyed(attack);
                }
                else
                {
                    DamageTaken(attack);
                    SoundManager.PlayRandomSfx(damagedSfx);
                    RecentlyDamaged = true;
                }
                return true;
            }
            return false;
        }

        protected virtual void DamageTaken(Attack attack)
        {
            if (OnDamaged != null)
                OnDamaged.Invoke(this);
        }

        /// <summary>
        /// The attack may be null when the object ends by itself.
        /// </summary>
        public virtual void Destroyed(Attack attack)
        {
            SoundManager.PlayRandomSfx(destroyedSfx);

            if (OnDestroyed != null)
                OnDestroyed.Invoke(this);

            gameObject.SetActive(false);
        }
    }
}
