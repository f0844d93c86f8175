using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Plays the music on musicSource and the effects on sfxSource; each is muted while its setting
    /// in GameSettings is 0.
    /// </summary>
    public class SoundManager : Singleton<SoundManager>
    {
        public AudioSource musicSource;
        public AudioSource sfxSource;

        /// <summary>
        /// Instance may make the manager on a bare object, so missing sources are added here.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            if (musicSource == null)
                musicSource = GetComponent<AudioSource>();
            if (musicSource == null)
                musicSource = gameObject.AddComponent<AudioSource>();
            if (sfxSource == null)
                sfxSource = gameObject.AddComponent<AudioSource>();

            // A GameSettings that wakes later raises both settings on its load; one already
            // there is read now (found, not made, so a scene's own copy is kept).
            GameSettings.OnMusicSettingChanged += OnMusicSettingChanged;
            GameSettings.OnSFXSettingChanged += OnSFXSettingChanged;
            GameSettings settings = FindObjectOfType<GameSettings>();
            if (settings != null)
            {
                OnMusicSettingChanged(settings.MusicSetting);
                OnSFXSettingChanged(settings.SFXSetting);
            }
        }

        void OnDestroy()
        {
            GameSettings.OnMusicSettingChanged -= OnMusicSettingChanged;
            GameSettings.OnSFXSettingChanged -= OnSFXSettingChanged;
        }

        void OnMusicSettingChanged(int newValue)
        {
            // Music switched back on is heard, though a fade may have left it silent meanwhile.
            if (musicSource.mute && newValue == 1)
                musicSource.volume = 1;
            musicSource.mute = newValue == 0;
        }

        void OnSFXSettingChanged(int newValue)
        {
            sfxSource.mute = newValue == 0;
        }

        public void PlayMusic(AudioClip clip, bool loop = false)
        {
            musicSource.clip = clip;
            musicSource.loop = loop;
            musicSource.Play();
        }

        public static void PlayRandomSfx(params AudioClip[] clips)
        {
            PlayRandomSfx(Instance.sfxSource, clips);
        }

        /// <summary>
        /// Plays one of the clips, picked at random, on the source given; no clip plays nothing.
        /// </summary>
        public static void PlayRandomSfx(AudioSource source, params AudioClip[] clips)
        {
            if (source == null || clips == null || clips.Length == 0)
                return;

            AudioClip clip = clips[Random.Range(0, clips.Length)];
            if (clip == null)
                return;

            // A creature's own source follows the effects setting too.
            source.mute = Instance.sfxSource.mute;
            source.PlayOneShot(clip);
        }

        public static void PlaySingle(AudioClip clip)
        {
            PlayRandomSfx(clip);
        }
    }
}
