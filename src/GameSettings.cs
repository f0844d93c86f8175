/*
 * Keeps the player's settings and progress counters in one singleton, each mirrored between a
 * private field and a PlayerPrefs key. Every property setter updates the field, writes the key and
 * calls PlayerPrefs.Save at once, and several setters also raise a static event so UI and gameplay
 * can react. Awake first pulls tuning numbers from RemoteSettings, then reads every saved key back
 * through the setters, so a missing key gets its default and is written out on the first run. The
 * getters return the cached field without touching PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Monetization;

namespace SolveTec
{
    public class GameSettings : Singleton<GameSettings>
    {
        //URLs
        public string playStoreUrl;
        public string IOSUrl;

        //Controls settings
        private int musicSetting, sfxSetting;

        //Shortcuts
        private string lastPlayedLevel, lastCompletedLevel;

        //Analytics vars
        private int evolvePoints;
        private int retryLeft;
        /// <summary>
        /// Stored as 0 or 1; only the value 1 counts as purchased, both in IsPurchased and in the
        /// AdFree setter.
        /// </summary>
        private int adFree;
        private int unlockLevels;
        private string primaryAbility, secondaryAbility;
        private int shareCount;

        //Misc
        private int samsamsGrace;
        private int showRateDialogCount;
        private int hasRated;

        //Abilities
        private int dash;
        private int blaster;
        private int bubble;
        private int spin;

        //Ratings
        public int questScore = 30;
        /// <summary>
        /// retryPerAd, evolvesPerAd and rateInterval keep these inspector values only until Awake
        /// replaces them from RemoteSettings, whose fallbacks (4, 5 and 4) differ from the first
        /// two initializers here.
        /// </summary>
        public int retryPerAd = 3;
        public int evolvesPerAd = 3;
        public int rateInterval = 4;
        #region Events
        /// <summary>
        /// All events are static, so handlers subscribe without an instance and stay attached until
        /// removed; each is raised through a null-conditional call, so having no subscriber is
        /// fine.
        /// </summary>
        public delegate void InsufficientEvolves();
        public static event InsufficientEvolves OnInsufficientEvolves;

        public delegate void EvolveChanged();
        public static event EvolveChanged OnEvolvesChanged;

        public delegate void MusicSettingChanged(int newValue);
        public static event MusicSettingChanged OnMusicSettingChanged;

        public delegate void SFXSettingChanged(int newValue);
        public static event SFXSettingChanged OnSFXSettingChanged;

        public delegate void PurchasedAdFree();
        public static event PurchasedAdFree OnPurchasedAdFree;

        public delegate void NoRetryLeft();
        public static event NoRetryLeft OnNoRetryLeft;
        #endregion

        #region Getters and Setters

        public int MusicSetting
        {
            get
            {
                return musicSetting;
            }
            set
            {
                musicSetting = value;
                // The value is saved before the event fires, so a handler that reads PlayerPrefs
                // already sees the new value.
                PlayerPrefs.SetInt("SETTING_MUSIC", value);
                PlayerPrefs.Save();
                OnMusicSettingChanged?.Invoke(value);
            }
        }

        public int SFXSetting
        {
            get
            {
                return sfxSetting;
            }
            set
            {
                sfxSetting = value;
                PlayerPrefs.SetInt("SETTING_SFX", value);
                PlayerPrefs.Save();
                OnSFXSettingChanged?.Invoke(value);
            }
        }

        public string LastPlayedLevel
        {
            get
            {
                return lastPlayedLevel;
            }
            set
            {
                lastPlayedLevel = value;
                PlayerPrefs.SetString("LAST_PLAYED", value);
                PlayerPrefs.Save();
            }
        }

        public string LastCompletedLevel
        {
            get
            {
                return lastCompletedLevel;
            }
            set
            {
                lastCompletedLevel = value;
                PlayerPrefs.SetString("LAST_COMPLETED_PLAYED", value);
                PlayerPrefs.Save();
            }
        }

        public int EvolvePoints
        {
            get
            {
                return evolvePoints;
            }

            set
            {
                evolvePoints = value;
                PlayerPrefs.SetInt("EVOLVE_POINTS", value);
                PlayerPrefs.Save();
                // Raised on every assignment, including the reload in Awake, whether or not the
                // number changed.
                OnEvolvesChanged?.Invoke();
            }
        }

        //To consume evolves from purchases
        public bool CanConsumeEvolves(int cost)
        {
            // Only checks and never subtracts; the caller lowers EvolvePoints itself. With 2
            // points, a cost of 3 raises OnInsufficientEvolves and returns false, while a cost of
            // 2 returns true.
            if (cost > EvolvePoints)
            {
                OnInsufficientEvolves?.Invoke();
                return false;
            }else
            {
                return true;
            }
        }

        public int RetryLeft
        {
            get
            {
                return retryLeft;
            }

            set
            {
                retryLeft = value;
                PlayerPrefs.SetInt("RETRY_LEFT", value);
                PlayerPrefs.Save();
                // Fires for zero and for negative values alike, and also from Awake when the
                // stored count is already 0.
                if (retryLeft <= 0)
                    OnNoRetryLeft?.Invoke();
            }
        }

        public bool HasRetryLeft { get { return RetryLeft > 0; } }

        public void UseRetry()
        {
            // Does not decrement: it sets the counter back to retryPerAd, so with the remote
            // fallback the player has 4 retries again.
            RetryLeft = retryPerAd;
        }

        public int AdFree
        {
            get
            {
                return adFree;
            }

            set
            {
                adFree = value;
                PlayerPrefs.SetInt("AD_FREE", value);
                PlayerPrefs.Save();
                // Only a value of 1 raises the event and 0 stays silent; because Awake assigns the
                // stored value, a saved purchase raises it again on every launch.
                if (adFree == 1)
                    OnPurchasedAdFree?.Invoke();
            }
        }

        public bool IsPurchased()
        {
            return adFree == 1;
        }

        public int UnlockLevels
        {
            get
            {
                return unlockLevels;
            }

            set
            {
                unlockLevels = value;
                PlayerPrefs.SetInt("UNLOCK_LEVELS", value);
                PlayerPrefs.Save();
            }
        }

        public string PrimaryAbility
        {
            get
            {
                return primaryAbility;
            }

            set
            {
                primaryAbility = value;
                PlayerPrefs.SetString("PRIMARY_ABILITY", value);
                PlayerPrefs.Save();
            }
        }

        public string SecondaryAbility
        {
            get
            {
                return secondaryAbility;
            }

            set
            {
                secondaryAbility = value;
                PlayerPrefs.SetString("SECONDARY_ABILITY", value);
                PlayerPrefs.Save();
            }
        }

        public int ShareCount
        {
            get
            {
                return shareCount;
            }

            set
            {
                shareCount = value;
                PlayerPrefs.SetInt("SHARE_COUNT", value);
                PlayerPrefs.Save();
            }
        }
        #endregion
        public int SamSamsGrace
        {
            get
            {
                return samsamsGrace;
            }

            set
            {
                samsamsGrace = value;
                PlayerPrefs.SetInt("SAMSAMS_GRACE", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// LevelManager.CompleteLevel increments this once per finished level, and the ++ goes
        /// through this setter, so each increment is saved.
        /// </summary>
        public int ShowRateDialogCount
        {
            get
            {
                return showRateDialogCount;
            }

            set
            {
                showRateDialogCount = value;
                PlayerPrefs.SetInt("SHOW_RATE_DIALOG", value);
                PlayerPrefs.Save();
            }
        }

        public int HasRated
        {
            get
            {
                return hasRated;
            }

            set
            {
                hasRated = value;
                PlayerPrefs.SetInt("HAS_RATED", value);
                PlayerPrefs.Save();
            }
        }

        public int Dash
        {
            get
            {
                return dash;
            }

            set
            {
                dash = value;
                PlayerPrefs.SetInt("DASH", value);
                PlayerPrefs.Save();
            }
        }

        public int Blaster
        {
            get
            {
                return blaster;
            }

            set
            {
                blaster = value;
                PlayerPrefs.SetInt("BLASTER", value);
                PlayerPrefs.Save();
            }
        }

        public int Bubble
        {
            get
            {
                return bubble;
            }

            set
            {
                bubble = value;
                PlayerPrefs.SetInt("BUBBLE", value);
                PlayerPrefs.Save();
            }
        }

        public int Spin
        {
            get
            {
                return spin;
            }

            set
            {
                spin = value;
                PlayerPrefs.SetInt("SPIN", value);
                PlayerPrefs.Save();
            }
        }

        #region Awake/Start/Destroy
        public override void Awake()
        {
            base.Awake();
            //Remote Settings
            retryPerAd = RemoteSettings.GetInt("RETRY_PER_AD", 4);
            evolvesPerAd = RemoteSettings.GetInt("EVOLVE_PER_AD", 5);
            rateInterval = RemoteSettings.GetInt("RATE_INTERVAL", 4);

            //Save states (loads defaults if these entries do not exist i.e. first timer)
            LastPlayedLevel = PlayerPrefs.GetString("LAST_PLAYED", "Cave Entrance");
            LastCompletedLevel = PlayerPrefs.GetString("LAST_COMPLETED_PLAYED", string.Empty);
            SFXSetting = PlayerPrefs.GetInt("SETTING_SFX", 1); //1 is true, 0 is false
            MusicSetting = PlayerPrefs.GetInt("SETTING_MUSIC", 1);
            AdFree = PlayerPrefs.GetInt("AD_FREE", 0);
            UnlockLevels = PlayerPrefs.GetInt("UNLOCK_LEVELS", 0);
            // A first-time player starts with 5 evolve points and 5 retries.
            EvolvePoints = PlayerPrefs.GetInt("EVOLVE_POINTS", 5);
            RetryLeft = PlayerPrefs.GetInt("RETRY_LEFT", 5);
            SamSamsGrace = PlayerPrefs.GetInt("SAMSAMS_GRACE", 3);
            ShareCount = PlayerPrefs.GetInt("SHARE_COUNT", 0);
            ShowRateDialogCount = PlayerPrefs.GetInt("SHOW_RATE_DIALOG", 0);
            HasRated = PlayerPrefs.GetInt("HAS_RATED", 0);
            PrimaryAbility = PlayerPrefs.GetString("PRIMARY_ABILITY", string.Empty);
            SecondaryAbility = PlayerPrefs.GetString("SECONDARY_ABILITY", string.Empty);
            
            //Abilities
            Dash = PlayerPrefs.GetInt("DASH", 0); //access these abilties by player prefs later on
            Blaster = PlayerPrefs.GetInt("BLASTER", 0);
            Bubble = PlayerPrefs.GetInt("BUBBLE", 0);  
            Spin = PlayerPrefs.GetInt("SPIN", 0);
        }
        #endregion

        #region Support Methods
        public bool HasAbility(string abilityType)
        {
            // Takes the raw PlayerPrefs key, such as "DASH", and treats only a stored 1 as owned;
            // any other number, or a missing key, gives false.
            if (PlayerPrefs.GetInt(abilityType, 0) == 1)
                return true;
            else
                return false;
        }
        #endregion
    }
}
