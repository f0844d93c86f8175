/*
 * Runs a scripted conversation between the player and one creature. Once SetReady shows the
 * exclamation mark, the player's trigger entry starts StartConversation, which locks both
 * characters, adds this object as a camera target, turns the pair to face each other and then
 * enables each bubble in list order, one every bubbleDuration seconds. CompleteDialog ends it,
 * either at the end of the coroutine or when called earlier, restoring control, camera and UI and
 * setting delivered so it cannot start again.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DoozyUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    public class Dialog : MonoBehaviour
    {        
        public List<BubbleExpression> bubbleExpressions;
        public Player player;
        public Transform bubblePosition;
        public CreatureAI ai;
        public ProCamera2D cam;
        public AudioClip bubbleSFX;
        public float bubbleDuration = 2.5f;

        /// <summary>
        /// Only SetReady sets this, and no conversation can start until it is true.
        /// </summary>
        [SerializeField]
        private bool isReady;
        public bool delivered;
        public GameObject exclamationMark;

        private void Start()
        {
            if(player == null)
            {
                player = FindObjectOfType<Player>();
            }
            if(cam == null)
            {
                cam = Camera.main.GetComponent<ProCamera2D>();
            }
        }

        public void SetReady()
        {
            isReady = true;
            exclamationMark.SetActive(true);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.tag == "Player" && isReady && !delivered)
            {
                StartCoroutine(StartConversation());
            }
        }

        public void FixRotation()
        {
            // Setting transform.right aims each character's local x axis at the other, so the two
            // face each other.
            ai.cTransform.right = player.cTransform.position - ai.cTransform.position;
            player.cTransform.right = ai.cTransform.position - player.cTransform.position;

            player.inputController.FixPlayerRotation();
            ai.activeBehavior.FixRotation();
        }

        public IEnumerator StartConversation()
        {
            ai.actionLocked = true;
            player.inputController.enabled = false;
            cam.AddCameraTarget(gameObject.transform, 1, 1, 0);

            exclamationMark.SetActive(false);
            UIManager.HideUiElement("Controls Panel", "Player GUI");
            UIManager.ShowUiElement("Dialog", "Player GUI");

            // About one second of re-aiming (10 steps of 0.1 s) runs before the first bubble, so
            // with three bubbles and the default 2.5 s the whole conversation lasts about 8.5 s.
            for (int i = 0; i < 10; i++)
            {
                FixRotation();
                yield return new WaitForSeconds(0.1f);
            }

            foreach (var bubble in bubbleExpressions)
            {
                bubble.gameObject.SetActive(true);
                FixRotation();                
                SoundManager.PlayRandomSfx(bubbleSFX);

                // Player bubbles go to the player's emoji anchor. Creature bubbles go to
                // bubblePosition and play Happy instead of Talk when marked specialExpression.
                if (bubble.isPlayerBubble)
                {
                    player.animator.SetTrigger("Talk");
                    bubble.transform.position = player.emoji.transform.position;
                }
                else
                {
                    if (bubble.specialExpression)
                    {
                        ai.animator.SetTrigger("Happy");
                    }
                    else
                    {
                        ai.animator.SetTrigger("Talk");
                    }
                    bubble.transform.position = bubblePosition.position;
                }
                yield return new WaitForSeconds(bubbleDuration);
            }
            CompleteDialog();
        }

        public void CompleteDialog()
        {
            // This also stops the conversation coroutine, so calling it mid-conversation skips the
            // remaining bubbles.
            StopAllCoroutines();

            ai.actionLocked = false;
            delivered = true;
            player.inputController.enabled = true;
            // Every camera target, this dialog object included, is replaced by the player alone.
            cam.RemoveAllCameraTargets(0);
            cam.AddCameraTarget(player.cTransform, 1, 1, 0);

            UIManager.ShowUiElement("Controls Panel", "Player GUI");
            UIManager.HideUiElement("Dialog", "Player GUI");
        }
    }
}
