/*
 * Advances the tutorial state that PauseTimeline compares against and resumes the paused timeline.
 * RemoveCamera makes the camera follow only the player.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace SolveTec
{
    public class Tutorial : MonoBehaviour
    {        
        public PlayableDirector playableDirector;
        public PauseTimeline pauseTimeline;
        public UnityEvent OnContinue;
        public TutorialState state;

        public void RemoveCamera()
        {
            ProCamera2D cam = Camera.main.GetComponent<ProCamera2D>();
            cam.RemoveAllCameraTargets(0);
            cam.AddCameraTarget(FindObjectOfType<Player>().cTransform, 1, 1, 0);
        }

        public void Continue()
        {
            // The state advances on every call, even when the timeline was not paused and so is
            // not resumed.
            state += 1;

            if (playableDirector.state == PlayState.Paused)
            {
                playableDirector.Play();
                if (OnContinue != null)
                {
                    OnContinue.Invoke();
                }
            }
        }
    }
}
