// Stand-in for the DamageEffect plug-in (DamageEffect.DamageEffectScript): a blink of its object is
// counted; nothing is drawn.
using UnityEngine;

namespace DamageEffect
{
    public class DamageEffectScript : MonoBehaviour
    {
        public int blinkCount;

        public void Blink(float blinkDelay = 0.1f, float duration = 0f)
        {
            blinkCount++;
        }
    }
}
