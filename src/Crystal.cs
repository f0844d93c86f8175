/*
 * Puts a crystal into a timed active state. ActivateCrystal plays a sound, fades the sprite to
 * activatedColor, starts a particle effect and fires OnCrystalActivated. A coroutine then waits
 * out the active time before DeactivateCrystal fades back to the color captured at Start and fires
 * OnCrystalDeactivated. While isTicking is set, the sound repeats at each interval, and the
 * interval shortens in the second half.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace SolveTec
{
    public class Crystal : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public Color activatedColor;
        Color startingColor;
        public EffectParticle activationEffect;
        public AudioClip activatedSFX;
        public float normalTickInterval = 1f;
        public float fastTickInterval = 0.5f;
        public float activeStateDuration;
        public bool isTicking = true;
        public bool isActive;

        public UnityEvent OnCrystalActivated;
        public UnityEvent OnCrystalDeactivated;

        private void Start()
        {
            startingColor = spriteRenderer.color;
        }

        public void ActivateCrystal()
        {
            // Calls made while already active are ignored, so the timer is neither restarted nor
            // run twice.
            if (!isActive)
            {
                SoundManager.PlayRandomSfx(activatedSFX);
                isActive = true;
                spriteRenderer.DOColor(activatedColor, .3f);
                activationEffect.StartEffect(this.transform.position);
                StartCoroutine(ActivatedRoutine());

                if(OnCrystalActivated != null)
                {
                    OnCrystalActivated.Invoke();
                }
            }
        }

        public void DeactivateCrystal()
        {
            spriteRenderer.DOColor(startingColor, .3f);
            isActive = false;

            if (OnCrystalDeactivated != null)
            {
                OnCrystalDeactivated.Invoke();
            }
        }

        IEnumerator ActivatedRoutine()
        {
            if (isTicking)
            {
                var counter = 0f;
                // The counter is checked with <= before each wait. With duration 4 and intervals 1
                // and 0.5, the ticks land at 1 and 2, then at 2.5, 3, 3.5, 4 and 4.5. That gives
                // seven sounds over 4.5 seconds.
                while (counter <= activeStateDuration)
                {
                    if (counter < activeStateDuration / 2)
                    {
                        yield return new WaitForSeconds(normalTickInterval);
                        counter += normalTickInterval;
                    }
                    else
                    {
                        yield return new WaitForSeconds(fastTickInterval);
                        counter += fastTickInterval;
                    }
                    SoundManager.PlayRandomSfx(activatedSFX);
                }
            }
            else
            {
                yield return new WaitForSeconds(activeStateDuration);
            }

            DeactivateCrystal();
        }
    }
}
