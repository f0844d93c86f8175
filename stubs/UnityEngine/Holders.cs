// Stand-in for the engine's Animator, AudioSource, AudioClip and Sprite (UnityEngine): state holders
// that keep what the game sets, for the game and the host to read. No animation and no sound run.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the parameters the game sets. Host: TriggerLog lists every SetTrigger call in order;
    /// GetBool / GetInteger / GetFloat and speed read the rest.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;

        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>Host: every trigger set, in order.</summary>
        public readonly List<string> TriggerLog = new List<string>();

        public void SetTrigger(string name) { TriggerLog.Add(name); }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }

        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
    }

    /// <summary>A sound asset, known by its name. Host: AudioClip.Create(name, 44100, 1, 44100, false).</summary>
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    /// <summary>An image asset, known by its name. Host: Sprite.Create(name).</summary>
    public sealed class Sprite : Object
    {
        Sprite() { }

        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    /// <summary>
    /// Keeps its clip and settings. Play makes it playing until Stop or Pause (no sound, clips do
    /// not end); a disabled or inactive source plays nothing and reads as not playing. Host:
    /// OneShots lists every PlayOneShot clip in order.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;

        [System.NonSerialized] bool playing;

        /// <summary>Host: every clip played with PlayOneShot, in order.</summary>
        public readonly List<AudioClip> OneShots = new List<AudioClip>();

        public bool isPlaying { get { return playing && isActiveAndEnabled; } }

        public void Play()
        {
            if (isActiveAndEnabled)
                playing = true;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (isActiveAndEnabled && clip != null)
                OneShots.Add(clip);
        }

        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }
}
