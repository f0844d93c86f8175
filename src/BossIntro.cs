/*
 * Runs a boss introduction on the HUD and then drives the boss life bar. Start hides everything
 * and reads the boss name from the current level's key. IntroRoutine, started elsewhere, pops the
 * icon in, types the name, and shakes the icon and the camera. After three seconds it shrinks the
 * name and icon into their HUD spot and grows the life bar. UpdateLife tweens the bar on each
 * change and, once life reaches zero, scales the display away and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;

namespace SolveTec
{
    public class BossIntro : MonoBehaviour
    {
        public Image bossIconBackgroundImg, bossIconFillingImg, lifebarFillingImg, lifebarBackgroundImg;
        public TextMeshProUGUI introText;
        public AudioClip screechClip;
        public Sprite roundIconSprite;
        public Transform iconPos;

        string bossName;

        public float delayTime;
        public GameObject visualElement;

        // Use this for initialization
        void Start()
        {
            introText.text = string.Empty;
            // An X scale of 0 keeps the bar invisible until IntroRoutine stretches it back to full
            // width.
            lifebarBackgroundImg.rectTransform.localScale = new Vector3(0f, 1f, 1f);
            bossIconBackgroundImg.transform.localScale = new Vector3(0f, 0f, 0f);
            visualElement.SetActive(false);
            bossName = LevelManager.Instance.level.levelKey;
        }

        public IEnumerator IntroRoutine()
        {
            yield return new WaitForSeconds(delayTime);
            visualElement.SetActive(true);
            bossIconBackgroundImg.transform.DOScale(1f, 0.3f);
            yield return new WaitForSeconds(0.3f);
            // The name is also passed as the scramble characters, but with ScrambleMode.None it is
            // simply typed in over one second.
            introText.DOText(bossName, 1f, false, ScrambleMode.None, bossName);
            bossIconBackgroundImg.transform.DOShakeScale(2f, 1f, 10, 90f, true);
            if (screechClip != null)
                SoundManager.PlayRandomSfx(screechClip);
            ProCamera2DShake.Instance.Shake(1);
            // The name stays large for three seconds before it shrinks to the HUD size.
            yield return new WaitForSeconds(3f);
            introText.DOFontSize(14f, 0.33f);
            introText.DOColor(Color.white, 0.33f);
            introText.enableAutoSizing = false;
            bossIconBackgroundImg.transform.DOScale(0.7f, 1f);
            bossIconBackgroundImg.transform.DOMove(iconPos.position, 0.33f);
            bossIconBackgroundImg.sprite = roundIconSprite;
            bossIconFillingImg.transform.DOScale(0.75f, 1f);
            lifebarBackgroundImg.rectTransform.DOScaleX(1f, 0.33f);
        }

        public void UpdateLife(float currentLife, float totalLife)
        {
            // Negative life is clamped so the fill never goes below zero. For example, -5 of 100
            // tweens the bar to 0 and triggers ScaleAway.
            if (currentLife < 0)
                currentLife = 0;

            lifebarFillingImg.DOFillAmount(currentLife / totalLife, 0.5f);
            bossIconFillingImg.rectTransform.DOPunchScale(new Vector3(0.5f, 0.5f, 0f), 1f, 10, 2f);

            if (currentLife <= 0)
            {
                StartCoroutine(ScaleAway());
            }
        }

        public void UpdateLife(Destructible destructible)
        {
            UpdateLife(destructible.Life, destructible.MaxLife);
        }

        public IEnumerator ScaleAway()
        {
            // This delay leaves time for the last hit's punch and fill tweens to play out before
            // the display shrinks; the object is then destroyed 1.3 s later.
            yield return new WaitForSeconds(3.3f);
            lifebarBackgroundImg.rectTransform.DOScale(0f, 0.3f);
            bossIconBackgroundImg.rectTransform.DOScale(0f, 0.3f);
            introText.rectTransform.DOScale(0f, 0.3f);
            yield return new WaitForSeconds(1.3f);
            Destroy(gameObject);
        }
    }
}
