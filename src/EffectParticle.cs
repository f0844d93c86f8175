/*
 * Plays a pooled particle system at a point. Both StartEffect overloads take an object from the
 * pool for the optional parent, activate and place it, and play its ParticleSystem; the second
 * overload also applies a rotation. A null from the pool skips the effect.
 */
using UnityEngine;
using DG.Tweening;

namespace SolveTec
{
    public class EffectParticle : Effect
    {
        public void StartEffect(Vector3 effectPosition, Transform parent = null, bool spiral = false)
        {
            var effect = GetPool(parent).GetPooledObject();
            if (effect != null)
            {
                effect.SetActive(true);
                effect.transform.position = effectPosition;
                var system = effect.GetComponent<ParticleSystem>();
                system.Play();

                if (spiral)
                {
                    // The spiral adds a 3-second DOTween spiral around the forward axis on top of
                    // the placed position.
                    effect.transform.DOSpiral(3, Vector3.forward);
                }
            }
        }

        public void StartEffect(Vector3 effectPosition, Quaternion rotation, Transform parent = null, bool spiral = false)
        {
            var effect = GetPool(parent).GetPooledObject();
            if (effect != null)
            {
                effect.SetActive(true);
                effect.transform.position = effectPosition;
                effect.transform.rotation = rotation;
                var system = effect.GetComponent<ParticleSystem>();
                system.Play();

                if (spiral)
                {
                    effect.transform.DOSpiral(3, Vector3.forward);
                }
            }
        }
    }

}
