using System.Collections;
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// A mine: its fuse ticks, then it explodes, hurting every destructible within blastRadius on
    /// the blast layers with its attack. A mine destroyed by a hit explodes too. A mine registered
    /// by a spawner has it launch the next one when it is gone.
    /// </summary>
    public class MineLife : Destructible
    {
        [HideInInspector] public MineSpawner mineSpawner;

        public Attack attack;
        public float blastRadius = 5;
        public LayerMask blastLayers;

        public int ticks = 6;
        public float tickInterval = .5f;
        public AudioClip tickSfx;
        public EffectParticle explosionEffect;

        bool exploded;

        public IEnumerator StartTimer()
        {
            for (int i = 0; i < ticks; i++)
            {
                SoundManager.PlayRandomSfx(tickSfx);
                yield return new WaitForSeconds(tickInterval);
            }

            Destroyed(null);
        }

        public override void Destroyed(Attack attacker)
        {
            if (exploded)
                return;

            exploded = true;

            if (explosionEffect != null)
                explosionEffect.StartEffect(cTransform.position);

            foreach (Collider2D hit in Physics2D.OverlapCircleAll(cTransform.position, blastRadius, blastLayers))
            {
                Destructible destructible = hit.GetComponent<Destructible>();

                if (destructible != null && destructible != this)
                    attack.DealDamage(destructible, destructible.cTransform.position);
            }

            base.Destroyed(attacker);
            Destroy(gameObject);

            if (mineSpawner != null && mineSpawner.gameObject.activeInHierarchy)
                mineSpawner.InitiateMine();
        }
    }
}
