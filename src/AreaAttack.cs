using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Deals damage to destructible objects it triggers with
    /// </summary>
    public class AreaAttack : Attack
    {
        void OnTriggerEnter2D(Collider2D collision)
        {
            // Only objects with a Destructible component are hit; every other trigger contact is
            // ignored.
            Destructible destructible = collision.gameObject.GetComponent<Destructible>();
            if(destructible != null)
            {
                // The hit effect is placed at this attack's own position rather than at a contact
                // point.
                DealDamage(destructible, transform.position);
                creature.animator.SetTrigger("Attack");

            }
        }
    }
}
