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
            // The first contact point with a destructible deals the damage, once per collision.
            foreach(ContactPoint2D contact in collision.contacts)
            {

                Destructible destructible = contact.collider.gameObject.GetComponent<Destructible>();
                if (destructible != null)
                {
                    // The hit effect is placed at the exact contact point.
                    DealDamage(destructible, contact.point);
                    break;
                }

            }
        }
    }
}
