/*
 * Shows the current evolve point count from the GameSettings singleton in a text label and keeps
 * it up to date while enabled, refreshing whenever passive stats are updated or evolve points
 * change. When GameSettings reports insufficient evolves, it plays a notify sound and a
 * punch-and-shake animation across the label, the icon and the evolve button.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace SolveTec
{
    public class EvolvePointsAvailable : MonoBehaviour
    {

        public TextMeshProUGUI availableEvolvesText;
        public RectTransform iconTransform;
        public RectTransform evolveButton;
        public AudioClip notifySFX;

        private void OnEnable()
        {
            // Filling the label before subscribing means it is correct on enable even if no change
            // event fires afterwards.
            SetAvailableEvolves();
            PlayerStats.OnPassiveStatUpdated += UpdateValue;
            GameSettings.OnEvolvesChanged += UpdateValue;
            GameSettings.OnInsufficientEvolves += NotifyEffect;
        }

        private void OnDisable()
        {
            // Every handler added to the static events in OnEnable is removed here, so a disabled
            // component is not refreshed or animated.
            PlayerStats.OnPassiveStatUpdated -= UpdateValue;
            GameSettings.OnEvolvesChanged -= UpdateValue;
            GameSettings.OnInsufficientEvolves -= NotifyEffect;
        }

        private void SetAvailableEvolves()
        {
            availableEvolvesText.text = Singleton<GameSettings>.Instance.EvolvePoints.ToString();
        }

        private void UpdateValue()
        {
            SetAvailableEvolves();
        }

        /// <summary>
        /// This overload lets the refresh be subscribed to an event that passes an int; the
        /// argument is ignored and the count is reread from GameSettings.
        /// </summary>
        private void UpdateValue(int newValue)
        {
            UpdateValue();
        }

        private void NotifyEffect()
        {
            SoundManager.PlayRandomSfx(notifySFX);
            Sequence sequence = DOTween.Sequence();
            // The label punch and the icon punch (inserted at time 0) run together for one second,
            // then the button shake is appended after them for 1.5 seconds, for about 2.5 seconds
            // in total.
            sequence
                .Append(availableEvolvesText.rectTransform.DOPunchPosition(new Vector3(1.5f, 1.5f), 1f))
                .Insert(0, iconTransform.DOPunchPosition(new Vector3(1.5f, 1.5f), 1f))
                .Append(evolveButton.DOShakeAnchorPos(1.5f, 10, 5, 10f))
                .SetEase(Ease.InSine)
                .Play();
        }

        private void IncreaseEffect()
        {
            // Squashes horizontally and stretches vertically for 0.3 seconds with a vibrato of 2.
            availableEvolvesText.rectTransform.DOPunchScale(new Vector3(-0.1f, 0.1f), 0.3f, 2);
        }
    }
}
