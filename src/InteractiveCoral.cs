/*
 * Switches a coral's effects on or off together: particles at 5 per second, the linked
 * ForceManipulator's blast loop, and the audio source.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec
{
    public class InteractiveCoral : MonoBehaviour
    {
        public ParticleController particleController;
        public ForceManipulator forceManipulator;
        public AudioSource source;
        public bool startActive = true;

        /// <summary>
        /// Runs on every enable, so re-enabling the object returns it to its startActive state.
        /// </summary>
        private void OnEnable()
        {
            if (startActive)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        public void Activate()
        {
            particleController.SetParticleEmissionRate(5);
            forceManipulator.Activate();
            source.Play();
        }

        public void Deactivate()
        {
            particleController.SetParticleEmissionRate(0);
            forceManipulator.Deactivate();
            source.Stop();
        }
    }
}
