using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// The player's blaster: Fire plays its particles and hits every destructible within reach
    /// ahead of it (along its right), except the player's own.
    /// </summary>
    public class BlasterParticle : Attack
    {
        public ParticleSystem ps;
        public float reach = 4f;

        public void Fire()
        {
            ps.Play();

            // A circle spanning from the blaster to its reach.
            Vector3 centre = cTransform.position + cTransform.right * (reach / 2);
            foreach (Collider2D hit in Physics2D.OverlapCircleAll(centre, reach / 2))
            {
                Destructible destructible = hit.gameObject.GetComponent<Destructible>();
                if (destructible != null && hit.gameObject.GetComponentInParent<Player>() == null)
                {
                    DealDamage(destructible, hit.transform.position);
                }
            }
        }
    }
}
