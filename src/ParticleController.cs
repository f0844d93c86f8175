/*
 * Sets the same rate-over-time emission on every listed particle system. Writing through the
 * emission module struct changes the live system.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    public class ParticleController : MonoBehaviour
    {
        public List<ParticleSystem> particles;

        public void SetParticleEmissionRate(float count)
        {
            foreach (var particle in particles)
            {
                var emission = particle.emission;
                emission.rateOverTime = count;
            }
        }
    }
}
