/*
 * Plays a creature death burst from the pool. A pooled copy is placed on the creature, and its
 * particle systems are sized, counted and colored from that creature's fields.
 */
using UnityEngine;
using DG.Tweening;

namespace SolveTec
{
    public class EffectCreatureDeath : Effect
    {
        public ParticleSystem clouds;
        public ParticleSystem root;

        public void StartEffect(CreatureLife creature, Transform target = null)
        {
            GameObject effectInstance = GetPool().GetPooledObject();

            // If the pool yields nothing, the effect is skipped silently.
            if (effectInstance == null)
                return;

            effectInstance.transform.position = creature.cTransform.position;

            EffectCreatureDeath effectScript = effectInstance.GetComponent<EffectCreatureDeath>();

            // ParticleSystem module structs write through to their system, so assigning fields on
            // these locals changes the pooled instance.
            var mainModule = effectScript.clouds.main;
            var shapeModule = effectScript.clouds.shape;
            var colorModule = effectScript.clouds.colorOverLifetime;

            // The cloud's particle cap equals the creature's scorePoints, so creatures worth more
            // points burst with more particles.
            mainModule.maxParticles = creature.scorePoints;
            shapeModule.radius = creature.effectSize;
            colorModule.color = creature.baseGradient;

            var rootColorModule = effectScript.root.colorOverLifetime;

            rootColorModule.color = creature.baseGradient;

            effectInstance.SetActive(true);
            effectScript.root.Play();
        }
    }
}
