/*
 * Pops a world-space label from a pool. The pooled copy's own EffectLabel receives the text, one
 * of four preset colors and an optional sprite. A DOTween sequence then grows it to size, drifts
 * it to a random point up to 10 units away in the chosen direction, swells it by 10 percent, and
 * finally shrinks and fades it out. The pooled prefab has to carry an EffectLabel with label and
 * spriteRenderer assigned.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

namespace SolveTec
{
    public class EffectLabel : Effect
    {
        public SpriteRenderer spriteRenderer;
        public TextMeshPro label;

        /// <summary>
        /// Starts the effect label.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="effectPosition">Effect position.</param>
        public void StartEffect(string value, Vector3 effectPosition, Sprite sprite = null,
            EffectColor color = EffectColor.White, float size = 2, Direction direction = Direction.Up)
        {
            //get pool object
            var effect = GetPool(null).GetPooledObject();
            // When the pool returns null, the label is skipped without any other effect.
            if (effect == null)
                return;
            //set position
            effect.transform.position = effectPosition;
            effect.SetActive(true);
            //set text
            var effectLabel = effect.GetComponent<EffectLabel>();
            effectLabel.label.text = value;
            effectLabel.label.color = GetColor(color);
            effectLabel.spriteRenderer.sprite = sprite;

            // The later inserts sit at fixed times of 1 and 2 seconds. With displayDuration 2 the
            // interval is 0.5, so the swell runs from 1 to 2 and the shrink and fade run from 2 to
            // 2.5, just after the 2-second drift ends.
            var displayInterval = displayDuration / 4;
            //tween functions
            DOTween.Sequence()
                .Insert(0, effect.transform.DOScale(size, displayInterval))
                .Insert(0, effectLabel.label.DOFade(1, displayInterval))
                .Insert(0, effect.transform.DOMove(GetDirectionVector(effectPosition, direction, 10), displayDuration))
                .Insert(1, effect.transform.DOScale(size * 1.1f, displayInterval * 2))
                .Insert(2, effect.transform.DOScale(0, displayInterval))
                .Insert(2, effectLabel.label.DOFade(0, displayInterval))
                .SetEase(Ease.OutFlash)
                .Play();
        }

        /// <summary>
        /// Picks a random end point near effectPosition, biased to one side. For Up, y rises by 0
        /// to range and x shifts by up to range either way; Left keeps the x offset between -range
        /// and 0, and the other cases follow the same pattern. Any other direction lands exactly
        /// range above. The z value is always 0.
        /// </summary>
        public Vector3 GetDirectionVector(Vector3 effectPosition, Direction direction, float range)
        {
            switch (direction)
            {
                case Direction.Up:
                    return new Vector3(effectPosition.x + Random.Range(range * -1, range), effectPosition.y + Random.Range(0, range));
                case Direction.Down:
                    return new Vector3(effectPosition.x + Random.Range(range * -1, range), effectPosition.y + Random.Range(range * -1, 0));
                case Direction.Right:
                    return new Vector3(effectPosition.x + Random.Range(0, range), effectPosition.y + Random.Range(range * -1, range));
                case Direction.Left:
                    return new Vector3(effectPosition.x + Random.Range(range * -1, 0), effectPosition.y + Random.Range(range * -1, range));
                default:
                    return new Vector3(effectPosition.x + Random.Range(range * -1, range), effectPosition.y + range);
            }
        }

        /// <summary>
        /// Colors not listed here fall back to white.
        /// </summary>
        private Color GetColor(EffectColor color)
        {
            switch (color)
            {
                case EffectColor.White:
                    return Color.white;
                case EffectColor.Green:
                    return Color.green;
                case EffectColor.Yellow:
                    return Color.yellow;
                case EffectColor.Red:
                    return Color.red;
                default:
                    return Color.white;
            }
        }
    }
}
