/*
 * Plays a particle effect, a sound and a camera shake when its object hits something on chosen
 * layers hard enough. This happens at most once per timeBetweenImpacts seconds, and the object can
 * deactivate itself afterwards.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

namespace SolveTec
{
    public class HighImpactEffect : MonoBehaviour
    {
        public LayerMask collisionLayers;
        public EffectParticle impactEffect;
        public AudioSource source;
        private float lastImpact;
        public float timeBetweenImpacts = 1f;
        /// <summary>
        /// Compared against the squared speed, so the default 5 means a speed of about 2.24.
        /// </summary>
        public float requiredVelocity = 5f;

        public bool disableOnImpact;
        public Rigidbody2D body;

        void Start()
        {
            // Replaces any AudioSource set in the Inspector with the one on this object.
            source = GetComponent<AudioSource>();
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // The body is fetched lazily on the first collision, before its speed is checked.
            if (body == null)
            {
                body = GetComponent<Rigidbody2D>();
            }
            if (body != null)
            {
                if (body.velocity.sqrMagnitude >= requiredVelocity)
                {
                    ImpactEffect(collision);
                }
            }

        }
        public void ImpactEffect(Collision2D collision)
        {
            // lastImpact starts at zero, so nothing fires until timeBetweenImpacts seconds after
            // level load. The cooldown restarts even when the layer test below then fails.
            if (lastImpact + timeBetweenImpacts < Time.timeSinceLevelLoad)
            {
                lastImpact = Time.timeSinceLevelLoad;

                foreach (var contact in collision.contacts)
                {
                    // True only when the collided object's layer bit is in collisionLayers. The
                    // effect fires at the first contact, once per collision.
                    if (collisionLayers == (collisionLayers | (1 << collision.gameObject.layer)))
                    {
                        if (impactEffect != null)
                        {
                            impactEffect.StartEffect(contact.point);
                        }
                        source.Play();
                        ProCamera2DShake.Instance.Shake();
                        if (disableOnImpact)
                        {
                            gameObject.SetActive(false);
                        }
                        break;
                    }
                }
            }

        }
    }
}
