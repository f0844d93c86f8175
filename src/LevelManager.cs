/*
 * Drives one level scene. It sets camera limits from wall markers, runs a once-per-second timer
 * that ends the game when time runs out, loads saved progress and the three quests when a scene
 * loads, and saves results when a goal is reached. Progress comes from LocalRepository into the
 * static levelProgress, is raised by CompleteLevel when Goal.OnGoalCompleted fires, and is written
 * back with Insert or Update depending on isNewProgress. Infinity levels skip the walls, the timer
 * and quest events. The static Instance points at the most recently awakened manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Com.LuisPedroFonseca.ProCamera2D;
using System.Linq;
using Assets.Plugins.SmartLevelsMap.Scripts;

namespace SolveTec
{
    public class LevelManager : MonoBehaviour
    {
        public Player player;
        /// <summary>
        /// Set in Awake with no duplicate check, so the last LevelManager to wake wins.
        /// </summary>
        public static LevelManager Instance;
        public Transform leftWall, rightWall;

        //Fins
        public Level level;
        public int recordScore;
        public float recordTime;
        public int sumScore;
        public float sumTime;
        public bool isInfinityLevel;

        //audio
        public AudioClip levelMusic, bossMusic;

        //Timer
        public delegate void TimerTick(float time);
        public static event TimerTick OnTimerTick;
        /// <summary>
        /// Total time allowed in seconds, compared against Time.timeSinceLevelLoad; AddTime extends
        /// it during play.
        /// </summary>
        [SerializeField] private float levelTime;

        //Quests
        public Quest quest1, quest2, quest3;
        /// <summary>
        /// Static, so it outlives the manager; LoadLevelProgress replaces it, and CompleteLevel and
        /// BonusUpdate change that same object.
        /// </summary>
        public static LevelProgress levelProgress;
        /// <summary>
        /// True when no saved record existed, which tells CompleteLevel to insert rather than
        /// update.
        /// </summary>
        public bool isNewProgress;

        public delegate void LevelProgressLoaded();
        public static event LevelProgressLoaded OnLevelProgressLoaded;

        public delegate void LevelTimeChanged(float time);
        public static event LevelTimeChanged OnLevelTimeChanged;

        /// <summary>
        /// Seconds counted down by StartTimer, one per real-time second.
        /// </summary>
        public float timeUntilStart = 3;

        public delegate void StartTimeChanged(float time);
        public static event StartTimeChanged OnStartTimeChanged;

        private void Awake()
        {
            Instance = this;
            if (!isInfinityLevel)
            {
                leftWall = GameObject.FindWithTag("LeftWall").transform;
                rightWall = GameObject.FindWithTag("RightWall").transform;
                // Keeps the camera 5 units inside each wall; a left wall at x = -20 gives a left
                // limit of -15.
                Camera.main.GetComponent<ProCamera2DNumericBoundaries>().LeftBoundary = leftWall.position.x + 5f;
                Camera.main.GetComponent<ProCamera2DNumericBoundaries>().RightBoundary = rightWall.position.x - 5f;
            }

            // Fades the music in over 5 seconds only when the music setting is on (1).
            if (Singleton<GameSettings>.Instance.MusicSetting == 1)
                Singleton<SoundManager>.Instance.musicSource.DOFade(1, 5f);

            if (player == null)
                player = FindObjectOfType<Player>();
        }

        private void Start()
        {
            // Subscribed after every OnEnable of the scene, so QuestTime's own handler runs first.
            Goal.OnGoalCompleted += OnGoalCompleted;
            if(!isInfinityLevel)
                StartCoroutine(LevelTimer());
        }

        //Subscribe and unsubscribe when levels are updated
        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            GameManager.OnStateChanged += OnStateChanged;
            // The quest event is subscribed only outside infinity levels.
            if(!isInfinityLevel)
                Quest.OnQuestCompleted += OnQuestCompleted;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            // Removing a handler that was never added, such as the quest handler in infinity
            // levels or the goal handler before Start, does nothing in C#, so all four are removed
            // without checks.
            Quest.OnQuestCompleted -= OnQuestCompleted;
            Goal.OnGoalCompleted -= OnGoalCompleted;
            GameManager.OnStateChanged -= OnStateChanged;
        }        

        //Timer methods
        public void AddTime(float extraTime)
        {
            // Extends the limit rather than the clock: a levelTime of 60 plus 15 lets CheckTime
            // wait until 75 seconds after load.
            levelTime += extraTime;
            OnLevelTimeChanged?.Invoke(levelTime);
        }

        public float GetTime()
        {
            return levelTime;
        }

        public float GetTimeLeft()
        {
            // Returns whole seconds as a float: levelTime 60 at 12.4 seconds gives 47.6, which
            // rounds to 48; the value goes negative once time is up.
            return Mathf.RoundToInt(levelTime - Time.timeSinceLevelLoad);
        }

        public void CheckTime()
        {
            // Because the state moves to GameOver at once, this fires only once per timeout, and a
            // level that is not Active is never ended here.
            if (levelTime - Time.timeSinceLevelLoad <= 0f && GameManager.State == GameState.Active)
            {
                GameManager.State = GameState.GameOver;
                string key = "TIMEUP";
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "progress", player.getPlayerProgress()},
                    { "position", player.cTransform.position}
                };
                AnalyticsDispatcher.LogEvent(key, parameters);
            }
        }

        //Quest Methods       
        public int GetStarPoints(Quest quest)
        {
            // A null or unfinished quest gives 0, and each completed one gives questScore.
            if (quest != null && quest.IsCompleted)
                return Singleton<GameSettings>.Instance.questScore;
            else
                return 0;
        }

        public int GetNumberOfStarsCompleted()
        {
            // Counts completed quests, from 0 to 3; it reads all three quest fields directly, so
            // LoadQuests must have found each one.
            return (new bool[] { quest1.IsCompleted, quest2.IsCompleted, quest3.IsCompleted }.Count(x => x == true));
        }

        public int GetAllStarPoints()
        {
            // Uses the static Instance's quests, so with questScore 30 and two quests done it
            // returns 60.
            return GetStarPoints(Instance.quest1) + GetStarPoints(Instance.quest2) + GetStarPoints(Instance.quest3);
        }

        //Behavours
        public IEnumerator LevelTimer()
        {
            while (true)
            {
                // The tick, including the timeout check, runs only while something subscribes to
                // OnTimerTick; with no listener the level never times out here.
                if (OnTimerTick != null)
                {
                    CheckTime();
                    // Sends the seconds elapsed since load, not the time left.
                    OnTimerTick(Time.timeSinceLevelLoad);
                }
                yield return new WaitForSeconds(1f);
            }
        }

        public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Any scene other than Home, and every scene in an infinity level, loads progress and
            // quests and switches to Active; the music restarts with levelMusic in every case.
            if (scene.name != "Home" || isInfinityLevel)
            {
                LoadLevelProgress();
                LoadQuests();
                GameManager.State = GameState.Active;
            }

            Singleton<SoundManager>.Instance.musicSource.Stop();
            Singleton<SoundManager>.Instance.PlayMusic(levelMusic, true);
        }
        
        IEnumerator StartTimer()
        {
            while(timeUntilStart > 0)
            {
                Debug.Log(timeUntilStart);
                // Real-time waits keep the countdown running even when Time.timeScale is 0;
                // starting at 3, listeners get 2, 1 and 0, then the panel hides and the state
                // becomes Active.
                yield return new WaitForSecondsRealtime(1f); //start by one
                timeUntilStart--;
                OnStartTimeChanged?.Invoke(timeUntilStart);
            }
            DoozyUI.UIManager.HideUiElement("Quest Panel", "Player GUI");
            GameManager.State = GameState.Active;
        }

        public void OnStateChanged(GameState newState)
        {
            switch (newState)
            {
                case GameState.GameOver:
                    break;
                case GameState.Active:
                        break;
                case GameState.Paused:
                    break;
                case GameState.LevelCompleted:
                    break;
                default:
                    break;
            }
        }

        //Analytics Methods for level progress
        public void LoadLevelProgress()
        {
           // Takes the first saved record whose levelKey matches this scene's Level asset.
           levelProgress = LocalRepository.Instance.SearchFor<LevelProgress>
                (x => x.levelKey == level.levelKey).FirstOrDefault();

            if (levelProgress == null)
            {
                // A new record holds only the key; it is not stored until CompleteLevel inserts
                // it.
                levelProgress = new LevelProgress() { levelKey = level.levelKey };
                isNewProgress = true;
            }
            else
            {
                isNewProgress = false;
            }
            recordScore = levelProgress.bestScore;
            recordTime = levelProgress.bestTime;

            // The totals across all levels come from PlayerStats, not from this record.
            sumScore = PlayerStats.GetTotalScore();
            sumTime = PlayerStats.GetTotalTime();
             //Invoke later so score and UI can initialize first
            OnLevelProgressLoaded?.Invoke();
        }

        public void LoadQuests()
        {
            // Each quest is matched by its questNumber; the first of any duplicates is kept, and a
            // missing quest stays null.
            quest1 = FindObjectsOfType<Quest>().Where(x => x.questNumber == 1).FirstOrDefault();
            if (quest1 == null)
                Debug.Log("Quest1 not found");
            quest2 = FindObjectsOfType<Quest>().Where(x => x.questNumber == 2).FirstOrDefault();
            if (quest2 == null)
                Debug.Log("Quest2 not found");
            quest3 = FindObjectsOfType<Quest>().Where(x => x.questNumber == 3).FirstOrDefault();
            if (quest3 == null)
                Debug.Log("Quest3 not found");
        }

        public void OnQuestCompleted(Quest quest)
        {
            if (quest.playEffect)
            {          
            }
        }

        public void OnGoalCompleted(Player player)
        {
            // Switching to LevelCompleted first stops CheckTime, which acts only in Active, from
            // ending the game while results are saved.
            GameManager.State = GameState.LevelCompleted;
            // The score adds star points: a player score of 120 with two completed quests and
            // questScore 30 gives 180.
            CompleteLevel(player.GetScore() + GetAllStarPoints(), Time.timeSinceLevelLoad, GetNumberOfStarsCompleted(), player.GetSize());
        }

        public void CompleteLevel(int totalScore, float timeCompleted, int stars, float size)
        {            
            if (levelProgress != null)
            {
                // A bestTime of 0 means no time is recorded yet, and lower is better: with a best
                // of 40, a run of 42.5 keeps 40, while a best of 0 takes 42.5. Score, stars and
                // size keep the highest value.
                if (levelProgress.bestTime > timeCompleted || levelProgress.bestTime == 0f)
                    levelProgress.bestTime = timeCompleted;
                if (levelProgress.bestScore < totalScore)
                    levelProgress.bestScore = totalScore;
                if (levelProgress.stars < stars)
                    levelProgress.stars = stars;
                if (levelProgress.size < size)
                    levelProgress.size = size;

                //Mark level as completed
                levelProgress.isCompleted = true;

                //Analytics
                string key = "COMPLETED_LEVEL";
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "levelKey", Instance.level.levelKey },
                    { "score", totalScore },
                    { "time", timeCompleted },
                    { "stars", stars },
                    { "size", size }
                };
                AnalyticsDispatcher.LogEvent(key, parameters);
            }
            else
            {
                Debug.Log("CompleteLevel: levelProgress is null...?");
            }

            // Inserts a record that LoadLevelProgress had to create, and updates one it found.
            if (isNewProgress)
            {
                LocalRepository.Instance.Insert(levelProgress);
            }
            else
            {
                LocalRepository.Instance.Update(levelProgress);
            }
            // Once the saved records are at least as many as the entries in LevelsMap.levelKeyMap,
            // the completion achievements are updated with the running totals.
            if (LocalRepository.Instance.GetAll<LevelProgress>().Count() >= LevelsMap.levelKeyMap.Count)
            {
                Singleton<AchievementManager>.Instance.richestFin.UpdateAchievement(PlayerStats.GetTotalScore(), false);
                // The (int) cast truncates the total time, so 99.9 seconds counts as 99.
                if (Singleton<AchievementManager>.Instance.justInTime.untilComplete <= (int)PlayerStats.GetTotalTime())
                {
                    Singleton<AchievementManager>.Instance.justInTime.UpdateAchievement((int)PlayerStats.GetTotalTime(), false);
                }
            }
            // Looks up the level whose editor number follows this one; for the last level there is
            // none, so LastCompletedLevel is left unchanged.
            if (LevelsMap.editorNumberMap != null && LevelsMap.editorNumberMap.ContainsKey(LevelsMap.levelKeyMap[level.levelKey].editorNumber + 1))
            {                
                // Set the next level as the last completed one
                Singleton<GameSettings>.Instance.LastCompletedLevel = LevelsMap.editorNumberMap[LevelsMap.levelKeyMap[level.levelKey].editorNumber + 1].level.levelKey;
            }
            Singleton<GameSettings>.Instance.LastPlayedLevel = level.levelKey;
            // The ++ goes through the GameSettings setter, so each completion is saved at once.
            Singleton<GameSettings>.Instance.ShowRateDialogCount++;
            Singleton<AchievementManager>.Instance.allthestarfish.UpdateAchievement(PlayerStats.GetTotalStars(), false);
        }

        public void BonusUpdate(int totalScore)
        {
            // Saves only when the new total beats the stored best, and always through Update.
            if (levelProgress != null)
            {
                if (levelProgress.bestScore < totalScore)
                {
                    levelProgress.bestScore = totalScore;
                    LocalRepository.Instance.Update(levelProgress);
                }
            }
            else
            {
                Debug.Log("CompleteLevel: levelProgress is null...?");
            }
        }
    }
}
