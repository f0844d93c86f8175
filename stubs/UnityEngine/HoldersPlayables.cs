// Stand-in for the engine's PlayableDirector (UnityEngine.Playables): a timeline player whose time
// runs by the scaled frame time while it plays. No timeline asset is evaluated.
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    /// <summary>
    /// Plays when its object first wakes if playOnAwake. A MonoBehaviour here (a Behaviour in the
    /// engine) only so the frame loop sends it Update.
    /// </summary>
    public class PlayableDirector : MonoBehaviour
    {
        public bool playOnAwake = true;
        public double time;

        [System.NonSerialized] PlayState playState = PlayState.Paused;

        public PlayState state { get { return playState; } }

        public void Play() { playState = PlayState.Playing; }
        public void Pause() { playState = PlayState.Paused; }
        public void Resume() { playState = PlayState.Playing; }

        public void Stop()
        {
            playState = PlayState.Paused;
            time = 0;
        }

        void Awake()
        {
            if (playOnAwake)
                Play();
        }

        void Update()
        {
            if (playState == PlayState.Playing)
                time += Time.deltaTime;
        }
    }
}
