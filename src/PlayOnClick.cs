/*
 * Runs the main-menu play button: a star-locked level with no progress entry either opens the
 * unlock panel or shakes the star counter, and any other level starts the loading coroutine. That
 * coroutine fades the music, hides the menu panels, plays the camera exit transition, waits, then
 * loads the scene named by the level key. OnAdShown only raises a flag, and Update consumes it to
 * spend a retry and start the same load.
 */
namespace SolveTec
{
    using static Assets.Plugins.SmartLevelsMap.Scripts.LevelsMap;
    using Com.LuisPedroFonseca.ProCamera2D;
    using DG.Tweening;
    using DoozyUI;
    using System.Collections;
    using TMPro;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class PlayOnClick : MonoBehaviour
    {
        public LevelProgress             levelProgress;
        public TextMeshProUGUI           starLabel;
        public RectTransform             starIcon;
        public bool adShown;

        /// <summary>
        /// Checks the flag every frame and clears it before acting, so one ad call leads to one
        /// retry and one load.
        /// </summary>
        private void Update()
        {
            if (this.adShown)
            {
                this.adShown = false;
                Singleton<GameSettings>.Instance.UseRetry();
                this.StartCoroutine(this.StartLoadingRoutine());
            }
        }

        public void OnPlayClicked()
        {
            // The lock applies only while the level has a star lock and no progress entry, so
            // levels already played start directly.
            if (CharacterLevel.level.starLock && CharacterLevel.levelProgress == null)
            {
                if (PlayerStats.GetTotalStars() >= CharacterLevel.level.starLock.starsRequired)
                {
                    UIManager.ShowUiElement("UnlockLevel", "Main Menu");
                    UIManager.HideUiElement("Menu", "Main Menu");
                    UIManager.HideUiElement("Upgrades", "Main Menu");
                    UIManager.HideUiElement("Settings", "Main Menu");
                    UIManager.HideUiElement("Left Menu", "Main Menu");
                    ButtonController.mapIsLocked = true;
                }
                else
                {
                    // Gives feedback when stars are short by punching the label and icon 1.5 units
                    // over 1.5 seconds with 8 vibrations.
                    this.starLabel.rectTransform.DOPunchPosition(new Vector2(1.5f, 1.5f), 1.5f, 8, 1f);
                    this.starIcon.DOPunchPosition(new Vector2(1.5f, 1.5f), 1.5f, 8, 1f);
                }
            }
            else
            {
                Singleton<GameSettings>.Instance.LastPlayedLevel = CharacterLevel.level.levelKey;
                this.StartCoroutine(this.StartLoadingRoutine());
            }
        }

        public void OnAdShown()
        {
            this.adShown = true;
        }


        private IEnumerator StartLoadingRoutine()
        {
            Singleton<SoundManager>.Instance.musicSource.DOFade(0f, 0.33f);
            UIManager.HideUiElement("Stats", "Main Menu");
            UIManager.HideUiElement("Menu", "Main Menu");
            UIManager.HideUiElement("Upgrades", "Main Menu");
            UIManager.HideUiElement("Settings", "Main Menu");
            UIManager.HideUiElement("Left Menu", "Main Menu");
            Camera.main.GetComponent<ProCamera2DTransitionsFX>().TransitionExit();
            // The wait equals the 0.33-second music fade, so the scene loads after the audio
            // reaches silence.
            yield return new WaitForSeconds(0.33f);
            // Set here too because the retry path from Update never passes through OnPlayClicked.
            Singleton<GameSettings>.Instance.LastPlayedLevel = CharacterLevel.level.levelKey;
            SceneManager.LoadScene(CharacterLevel.level.levelKey);
        }
    }
}
