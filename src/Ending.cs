/*
 * Plays the closing sequence once: StartEnding switches the game state, music, camera and panels,
 * then OutroRoutine shows the outro panel and spawns pairs of babies at the love creature on a
 * timer.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    public class Ending : MonoBehaviour
    {
        public bool endingStarted = false;
        public int spawnCount = 15;
        public CreatureAI love;
        public CreatureAI hungryFin;
        public Com.LuisPedroFonseca.ProCamera2D.ProCamera2D cam;
        public AudioClip outroMusic;
        public AudioClip spawnClip;
        public GameObject hungryBaby;
        public GameObject loveBaby;

        void Start()
        {
        }

        public void StartEnding()
        {
            // endingStarted makes repeat calls do nothing, so only one OutroRoutine can run.
            if (!endingStarted)
            {
                // Set before the outro music and panel hiding, because entering Active plays the
                // level or boss music and shows the interface and controls panels; the following
                // lines then override both.
                GameManager.State = GameState.Active;
                Singleton<SoundManager>.Instance.PlayMusic(outroMusic);
                endingStarted = true;
                love.actionLocked = false;
                hungryFin.gameObject.SetActive(true);
                cam.RemoveAllCameraTargets(0);
                cam.AddCameraTarget(love.cTransform);
                cam.AddCameraTarget(hungryFin.cTransform);
                Player.currentPlayer.gameObject.SetActive(false);

                DoozyUI.UIManager.HideUiElement("Interface Panel", "Player GUI");
                DoozyUI.UIManager.HideUiElement("Highscore Panel", "Player GUI");
                DoozyUI.UIManager.HideUiElement("Controls Panel", "Player GUI");

                StartCoroutine(OutroRoutine());
            }
        }

        public IEnumerator OutroRoutine()
        {
            // WaitForSeconds uses scaled time, which entering Active has set to 1.
            yield return new WaitForSeconds(5);
            DoozyUI.UIManager.ShowUiElement("Outro Panel", "Player GUI");

            // With spawnCount 15 this spawns 15 pairs, 30 objects, the last about 50 seconds after
            // the routine starts (5 + 15 × 3).
            for (int i = 0; i < spawnCount; i++)
            {
                yield return new WaitForSeconds(3);
                Instantiate(hungryBaby, love.cTransform.position, love.cTransform.rotation);
                Instantiate(loveBaby, love.cTransform.position, love.cTransform.rotation);
                love.cTransform.DOPunchScale(new Vector3(.5f, .5f, .5f), 1, 10, 1);
                SoundManager.PlayRandomSfx(spawnClip);
            }
        }
    }

}
