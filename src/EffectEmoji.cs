/*
 * Shows an emoji effect that follows a GameObject. StartEffect configures a pooled copy from this
 * template and activates it. The copy then tracks its linkedObject every physics step, or counts
 * down and hides itself once it has no target.
 */
using UnityEngine;

namespace SolveTec
{
    public class EffectEmoji : Effect
    {
        public GameObject linkedObject;

        public float deActivationTime = 1;

        private void FixedUpdate()
        {
            Track();
        }

        private void Track()
        {
            // A destroyed target also compares equal to null under Unity's rules, so it starts the
            // fade-out countdown.
            if (linkedObject != null)
                transform.position = linkedObject.transform.position;
            else
            {
                // With no target it fades out after deActivationTime, which counts down and is
                // set again from this effect's own value on each reuse.
                deActivationTime -= Time.deltaTime;

                if (deActivationTime < 0)
                    gameObject.SetActive(false);
            }
        }

        public virtual void StartEffect(GameObject linkedObject, float duration = 1)
        {
            var pooledEffect = GetPool().GetPooledObject();

            if (pooledEffect != null)
            {
                var effectInstance = pooledEffect.GetComponent<EffectEmoji>();

                // Fields are set before SetActive(true) because Effect.OnEnable reads
                // displayDuration at activation.
                effectInstance.displayDuration = duration;
                effectInstance.linkedObject = linkedObject;
                effectInstance.deActivationTime = deActivationTime;

                // Passing on the template's pool lets the copy's GetPool return the same pool
                // instead of building another.
                effectInstance.pool = pool;
                pooledEffect.SetActive(true);
            }
        }
    }
}
