/*
 * Bites destructible objects for as long as they overlap the trigger, re-checking every physics
 * step. With sizeDoesMatter on, a creature is bitten only if this body is strictly heavier or the
 * target ignores size, and other destructibles are bitten only if they ignore size.
 */
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Deals damage to destructible when triggered. Bites do not damage behind the head and the tail
    /// </summary>
    public class BiteAttack : Attack
    {
        public Rigidbody2D body;
        public bool sizeDoesMatter = true;
        /// <summary>
        /// Runs every physics step while a collider stays inside the trigger, so damage can repeat
        /// during one overlap.
        /// </summary>
        void OnTriggerStay2D(Collider2D collision)
        {
            DealBiteDamage(collision);
        }
            

        public void DealBiteDamage(Collider2D collision)
        {
            Destructible destructible = collision.gameObject.GetComponent<Destructible>();
            if (destructible != null)
            {
                CreatureLife creatureLife = destructible as CreatureLife;
                if (creatureLife != null)
                {  
                    // Equal masses fail the test, and a creature without a rigidbody can pass only
                    // through the first two terms.
                    if (!sizeDoesMatter || creatureLife.ignoreSize || (creatureLife.cRigidbody2D != null && body.mass > creatureLife.cRigidbody2D.mass))
                    {
                        DealDamage(creatureLife, this.cTransform.position);
                        creature.animator.SetTrigger("Attack");
                        return;
                    }
                }
                if (!sizeDoesMatter || destructible.ignoreSize)
                {
                    DealDamage(destructible, this.cTransform.position);
                    creature.animator.SetTrigger("Attack");
                }
               

            }
        }
    }
}
