/*
 * Spawns a pooled object whose EffectEmoji receives the linked object and this pool. Each physics
 * step, any instance of this class that has a linkedObject snaps to that object's position.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace SolveTec
{
    public class ScaleEffect : Effect
    {
        public GameObject linkedObject;

        private void FixedUpdate()
        {
            Track();
        }

        private void Track()
        {
            if (linkedObject != null)
            {
                this.transform.position = linkedObject.transform.position;
            }
        }

        public virtual void StartEffect(GameObject linkedObject)
        {
            // The pooled prefab needs an EffectEmoji component. A null from the pool skips the
            // effect.
            var effect = GetPool(null).GetPooledObject();
            if (effect != null)
            {
                var emoji = effect.GetComponent<EffectEmoji>();
                emoji.linkedObject = linkedObject;
                emoji.pool = this.pool;
                effect.SetActive(true);
            }
        }
    }
}
