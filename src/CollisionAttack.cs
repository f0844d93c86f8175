using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Damages objects it collides with, effect location is the collision point
    /// </summary>
    public class CollisionAttack : Attack
    {
        void OnCollisionEnter2D(Collision2D collision)
        {
            // Each contact point is handled separately, so one collision with several contacts can
            // deal damage several times.
            foreach(ContactPoint2D contact in collision.contacts)
            {

                Destructible destructible = contact.collider.gameObject.GetComponent<Destructible>();
                if (destructible != null)
                {
                    // The hit effect is placed at the exact contact point.
                    DealDamage(destructible, contact.point);
                }

            }
        }
    }
}
