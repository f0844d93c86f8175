/*
 * A Destructible that loses exactly one life per accepted hit, whatever the attack's damage, and
 * fires OnDestroyed only once when life reaches zero.
 */
using UnityEngine;

namespace SolveTec
{
    public class ViciouzLife : Destructible
    {
        public DamageEffect.DamageEffectScript damageEffect;

        public bool isDestroyed;

        protected override void DamageTaken(Attack attack)
        {
            // Does not call the base DamageTaken; it only raises OnDamaged with this component.
            if (OnDamaged != null)
            {
                OnDamaged.Invoke(this);
            }
        }

        public override bool TakeDamage(Attack attack, bool ignoreArmor = false, float addedDmg = 0)
        {
            // && binds tighter than ||, so ignoreArmor bypasses the recent-damage, damageable and
            // armor checks. Otherwise the armor and attack-type flags must share a bit.
            if (!RecentlyDamaged && isDamageable && ((armorType & attack.attackType) != 0) || ignoreArmor)
            {
                Life--;

                if (Life <= 0)
                {
                    if (!isDestroyed)
                    {
                        isDestroyed = true;
                        SoundManager.PlayRandomSfx(destroyedSfx);

                        if (OnDestroyed != null)
                        {
                            OnDestroyed.Invoke(this);
                        }
                    }
                }
                else
                {
                    // Only non-lethal hits set RecentlyDamaged and raise OnDamaged.
                    RecentlyDamaged = true;
                    lastAttacker = attack;
                    DamageTaken(attack);
                    SoundManager.PlayRandomSfx(damagedSfx);
                    if(damageEffect != null)
                    {
                        damageEffect.Blink(blinkDelay: damageInterval);
                    }
                }
                return true;
            }
            return false;
        }
        public override void Destroyed(Attack attack)
        {
            // Forces one armor-ignoring hit, which removes a single life.
            TakeDamage(attack, ignoreArmor: true);
        }
    }
}
