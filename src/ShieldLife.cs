/*
 * Makes a decaying shield. ActivateShield sets its life and shows it. Each second LateUpdate sets
 * the particle emission rate to the current Life, subtracts 2 and destroys the shield once Life
 * reaches zero or below. Hits knock the shield back, punch its position and scale, and play a
 * sound.
 */
using UnityEngine;
using DG.Tweening;

namespace SolveTec
{
    public class ShieldLife : Destructible
    {
        [HideInInspector]
        public Rigidbody2D cRigidbody2D;

        float interval = 0;

        public EffectParticle shieldDestroyedEffect;
        public ParticleSystem ps;

        /// <summary>
        /// The emission module is a handle that writes through to ps, so setting rateOverTime here
        /// changes the live particle system.
        /// </summary>
        public ParticleSystem.EmissionModule emission;

        private void OnEnable()
        {
            // Each activation starts the shield from unit scale.
            transform.localScale = new Vector3(1, 1, 1);
        }

        private void Awake()
        {
            cTransform = GetComponent<Transform>();

            emission = ps.emission;
        }

        private void LateUpdate()
        {
            // Example with ActivateShield(10): the first frame sets rate 10 and Life 8. After
            // about a second it sets rate 8 and Life 6, and so on until the fifth tick leaves 0
            // and destroys the shield.
            if (interval >= 1f)
            {
                // Decreases 2 units per second, can be changed for gameplay balance
                emission.rateOverTime = Life;

                Life -= 2;
                interval = 0;

                if (Life <= 0)
                    Destroyed(null);
            }
            else
            {
                interval += Time.deltaTime;
            }
        }

        public void ActivateShield(float life)
        {
            // Awake has not run if the object has never been active, so the emission handle is
            // fetched here as well.
            emission = ps.emission;

            Life = life;

            emission.rateOverTime = Life;

            gameObject.SetActive(true);

            // An interval of 1 makes the very next LateUpdate tick, so the first drain happens
            // immediately.
            interval = 1;
        }

        public override void Destroyed(Attack attack)
        {
            // The base teardown runs first, and the burst then plays at the shield's last
            // position.
            base.Destroyed(attack);

            shieldDestroyedEffect.StartEffect(cTransform.position);

        }

        protected override void DamageTaken(Attack attack)
        {
            // The rebound points from the attacker to the shield.
            Vector2 reboundVector = (cTransform.position - attack.transform.position);

            if (cRigidbody2D != null)
                cRigidbody2D.AddForce(reboundVector.normalized * cRigidbody2D.mass * 25, ForceMode2D.Impulse);

            cTransform.DOPunchPosition(new Vector3(1.1f, 1.1f), .2f, 10);
            cTransform.DOPunchScale(new Vector3(1.1f, 1.1f), .2f, 10);

            if (damagedSfx != null)
                SoundManager.PlayRandomSfx(damagedSfx);
        }
    }
}
