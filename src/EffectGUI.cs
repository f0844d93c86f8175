/*
 * Shows a pooled floating text on a UI canvas. The pooled object is placed at the parent's
 * position and given the text, then it is scaled and faded in while drifting 30 units up before
 * fading out.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace SolveTec
{
    public class EffectGUI : Effect
    {
        public void StartEffect(string value, Transform parent)
        {
            var effect = GetPool(parent).GetPooledObject();
            if (effect == null)
                return;
            effect.SetActive(true);
            effect.transform.position = parent.position;
            var text = effect.GetComponent<TextMeshProUGUI>();
            text.text = value;

            // With displayDuration 2 the fade-in takes 0.5 s. The fade-out starts at the fixed
            // time of 1 s and lasts 1.5 s.
            var displayInterval = displayDuration / 4;
            DOTween.Sequence()
                .Insert(0, effect.transform.DOScale(1, displayInterval))
                .Insert(0, text.DOFade(1, displayInterval))
                .Insert(0, effect.transform.DOMoveY(parent.position.y + 30, displayDuration))
                .Insert(1, text.DOFade(0, displayInterval * 3))
                .SetEase(Ease.OutFlash)
                .Play();
        }
    }
}
