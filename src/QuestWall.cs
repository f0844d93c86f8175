/*
 * A locked barrier that opens in two stages. UnlockQuestWall runs once, called directly or, if
 * gameManagerEvents is set, when GameManager switches to Paused. It can point the camera at the
 * wall for two seconds before FocusBack returns it to the player, and it tints and punch-scales
 * the sprites and plays a sound. After that, the first player collision calls OpenQuestWall, which
 * makes the body dynamic, shows the open effects, plays sounds, shakes the camera and raises
 * OnQuestWallOpened.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec
{
    public class QuestWall : MonoBehaviour
    {       
        public UnityEvent OnQuestWallOpened;
        public Rigidbody2D body;
        public AudioClip iconSFX;
        public AudioClip crumbleSFX;
        public GameObject openEffects;
        public Player player;
        public ProCamera2D cam;

        public bool isLocked = true;
        public bool cameraFocusOnComplete = true;
        public bool gameManagerEvents;

        /// <summary>
        /// This is set before opening, so only the first qualifying collision opens the wall.
        /// </summary>
        public bool hasBeenOpened;
        public List<SpriteRenderer> spriteRenderers;  
        
        public Color activatedColor;

        void Start()
        {            
            if (gameManagerEvents)
            {
                GameManager.OnStateChanged += OnStateChanged;
            }
            if (cam == null)
            {
                cam = Camera.main.GetComponent<ProCamera2D>();
            }
            if(player == null)
            {
                player = FindObjectOfType<Player>();
            }
        }

        void OnDestroy()
        {
            // Unsubscribing unconditionally does no harm, since removing a handler that was never
            // added does nothing.
            GameManager.OnStateChanged -= OnStateChanged;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if(collision.gameObject.tag == "Player" && isLocked == false && hasBeenOpened == false)
            {
                hasBeenOpened = true;                
                OpenQuestWall();
            }
        }

        public void OnStateChanged(GameState newState)
        {
            if(newState == GameState.Paused)
            {
                UnlockQuestWall();
            }
        }

        public void UnlockQuestWall()
        {
            // Once isLocked is false, repeated calls do nothing, so the camera focus and tweens
            // run once.
            if (isLocked == true)
            {
                isLocked = false;

                if (cameraFocusOnComplete)
                {
                    cam.RemoveAllCameraTargets(0);
                    cam.AddCameraTarget(transform, 1, 1, 0);
                    StartCoroutine(FocusBack());
                }

                foreach (var renderer in spriteRenderers)
                {
                    // The colour fades over one second, and the 0.2 scale punch runs for two
                    // seconds with five vibrations.
                    renderer.DOColor(activatedColor, 1);
                    renderer.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 2, 5);
                }

                SoundManager.PlayRandomSfx(iconSFX);
            }            
        }

        public IEnumerator FocusBack()
        {
            yield return new WaitForSeconds(2);
            cam.RemoveAllCameraTargets(0);
            cam.AddCameraTarget(player.cTransform, 1, 1, 0);
        }

        public void OpenQuestWall()
        {
            // Turning off kinematic mode lets physics move the body.
            body.isKinematic = false;
            openEffects.SetActive(true);

            SoundManager.PlayRandomSfx(iconSFX);
            SoundManager.PlayRandomSfx(crumbleSFX);
            ProCamera2DShake.Instance.Shake(0);

            if (OnQuestWallOpened != null)
            {
                OnQuestWallOpened.Invoke();
            }            
        }
    }
}
