/*
 * Drives the panel that unlocks the level at the map character, either after a rewarded ad or
 * directly for players who have purchased. OnEnable fills the panel from LevelsMap.CharacterLevel,
 * and UnlockLevelClicked logs an analytics event and picks the path. UnlockLevel saves the
 * progress and starts UnlockEffect, which swaps menu panels, releases the map lock and plays the
 * star unlock effect and sound. A flag set by AfterUnlockAdShown is consumed on the next Update,
 * so that unlock runs on the main loop.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Plugins.SmartLevelsMap.Scripts;
using DoozyUI;

namespace SolveTec
{
    public class UnlockLevelGUI : MonoBehaviour {
        public Image icon;
        public TextMeshProUGUI bossName;
        public TextMeshProUGUI adStatus;
        public bool unlockAdShown;

        private void Update()
        {
            if (unlockAdShown)
            {
                // Cleared before unlocking so each set of the flag unlocks once.
                unlockAdShown = false;
                UnlockLevel();
            }
        }

        private void OnEnable()
        {
            if (LevelsMap.CharacterLevel != null)
            {
                bossName.text = LevelsMap.CharacterLevel.level.levelKey;
                adStatus.text = "PLAY AD";
                icon.sprite = LevelsMap.CharacterLevel.level.spriteIcon;
            }
        }


        public void OnAdLoaded()
        {
            adStatus.text = "Ad ready";
        }

        public void OnAdLoading()
        {
            adStatus.text = "Loading...";
        }

        public void OnAdFailed()
        {
            UnlockLevel();
        }

        public void UnlockLevelClicked()
        {
            AnalyticsDispatcher.LogEvent("UNLOCK_LEVEL", new Dictionary<string, object>
            {
                {"levelKey", LevelsMap.CharacterLevel.level.levelKey},
                {"isPurchased", GameSettings.Instance.IsPurchased().ToString()},
            });
            if (!GameSettings.Instance.IsPurchased())
            {
                // Arguments map to finished, skipped and failed in that order. A finished ad
                // unlocks, a skip only changes the status text, and a failure still unlocks
                // through OnAdFailed.
                AdManager.Instance.ShowRewarded(UnlockLevel, OnAdLoaded, OnAdFailed);
            }
            else
            {
                UnlockLevel();
            }
        }

        public void AfterUnlockAdShown()
        {
            unlockAdShown = true;
        }

        public void UnlockLevel()
        {
            MapLevel levelToUnlock = LevelsMap.CharacterLevel;
            LevelProgress lp = new LevelProgress
            {
                levelKey = levelToUnlock.level.levelKey,
                isStarUnlocked = true
            };

            // Saved before the effect starts, so the unlock persists even if the coroutine stops
            // early.
            LocalRepository.Instance.Insert(lp);
            StartCoroutine(UnlockEffect(lp));
        }

        IEnumerator UnlockEffect(LevelProgress lp)
        {
            // The level marker updates 0.4 seconds after the click is handled: 0.2 before the
            // menus change and 0.2 more before UpdateState.
            yield return new WaitForSeconds(0.2f);
            DoozyUI.UIManager.HideUiElement("UnlockLevel", "Main Menu");
            DoozyUI.UIManager.ShowUiElement("Menu", "Main Menu");
            DoozyUI.UIManager.ShowUiElement("Settings", "Main Menu");
            DoozyUI.UIManager.ShowUiElement("Left Menu", "Main Menu");
            ButtonController.mapIsLocked = false;
            yield return new WaitForSeconds(0.2f);
            LevelsMap.CharacterLevel.UpdateState(lp, false);
            LevelsMap.CharacterLevel.level.starLock.unlockEffect.StartEffect(LevelsMap.CharacterLevel.transform.position, null, false);
            SoundManager.PlayRandomSfx(LevelsMap.CharacterLevel.level.starLock.unlockClip);
        }
    }
}
