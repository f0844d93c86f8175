/*
 * Plays a one-shot split moment. SplitFragments triggers the "Split" animation and a sound, then
 * adds the fragment transforms to the ProCamera2D targets. Two seconds later, FocusBack clears all
 * targets and follows the player again. Missing player or camera references are looked up at
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

namespace SolveTec
{
    public class FragmentTutorial : MonoBehaviour
    {
        public ProCamera2D cam;
        public Player player;
        public List<Transform> fragments;
        public Animator animator;
        public AudioClip sfx;
        public bool isTriggered;
        // Start is called before the first frame update
        void Start()
        {
            if (player == null)
            {
                player = FindObjectOfType<Player>();
            }

            if (cam == null)
            {
                cam = Camera.main.GetComponent<ProCamera2D>();
            }
        }

        public void SplitFragments()
        {
            // The flag makes later calls do nothing, so the split plays once per instance.
            if (!isTriggered)
            {
                isTriggered = true;
                animator.SetTrigger("Split");
                SoundManager.PlayRandomSfx(sfx);
                cam.AddCameraTargets(fragments);
                StartCoroutine(FocusBack());
            }
        }

        public IEnumerator FocusBack()
        {
            yield return new WaitForSeconds(2);
            // This removes every target, not only the fragments, before re-adding the player.
            cam.RemoveAllCameraTargets();
            cam.AddCameraTarget(player.cTransform);
        }
    }
}
