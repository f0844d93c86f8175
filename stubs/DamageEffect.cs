// Stand-in for the DamageEffect plug-in (DamageEffect.DamageEffectScript): a blink of its object for the
// time given is recorded (count and end time); nothing is drawn.
using UnityEngine;

namespace DamageEffect
{
    public class DamageEffectScript : MonoBehaviour
    {
        public int blinkCount;
        public float blinkUntil;

        public bool IsBlinking
        {
            get { return Time.time < blinkUntil; }
        }

        public void Blink(float blinkDelay = 0.1f, float duration = 0f)
        {
            blinkCount++;
            blinkUntil = Time.time + blinkDelay + duration;
        }
    }
}
