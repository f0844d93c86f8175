/*
 * Counts each enable of this object and pauses the tutorial timeline once that count reaches the
 * tutorial's state, which Tutorial.Continue raises before resuming.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace SolveTec
{
    public class PauseTimeline : MonoBehaviour
    {
        public int timelineProgress;
        public PlayableDirector playableDirector;
        public Tutorial tutorial;

        private void OnEnable()
        {
            Pause();
        }

        public void Pause()
        {
            timelineProgress += 1;
            Debug.Log(timelineProgress);
            Debug.Log((int)tutorial.state);
            Debug.Log(timelineProgress >= (int)tutorial.state);

            // It never pauses in the first 0.1 s of playback.
            if (playableDirector.time > 0.1 && timelineProgress >= (int)tutorial.state)
            {
                playableDirector.Pause();
            }
        }
    }
}
