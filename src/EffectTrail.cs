/*
 * Starts a pooled trail under a parent. The pooled copy's displayDuration is set to the requested
 * duration, and the copy is reset to local position zero before being switched on.
 */
using UnityEngine;

namespace SolveTec
{
    public class EffectTrail : Effect
    {
        public void StartEffect(Transform parent, float duration)
        {
            var effect = GetPool(parent).GetPooledObject();
            if (effect == null)
                return;
            var effectObj = effect.GetComponent<EffectTrail>();
            effectObj.displayDuration = duration;
            effect.transform.localPosition = new Vector3(0, 0);
            effect.SetActive(true);
        }
    }
}
