/*
 * Tests walk the game's flow through the example's scenes (Intro, Home and the two levels) using
 * EngineHost to load scenes and advance time. Progress is written and read as LevelProgress rows
 * through LocalRepository and SQLMapProgressManager, and settings through GameSettings; the map,
 * the Play button and level completion are checked against those rows. Results are read from the
 * recorded outputs the code exposes, such as UIManager.Calls and Shown, Analytics.Events,
 * Monetization.Shown, NativeShare.Shared and Application.LastOpenedUrl. The helpers Home, Play and
 * Escape bundle a load, a click or a key press with the frames or time each needs before its
 * results can be read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Plugins.SmartLevelsMap.Scripts;
using Com.LuisPedroFonseca.ProCamera2D;
using ControlFreak2;
using DoozyUI;
using Example;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Monetization;
using UnityEngine.SceneManagement;
using Xunit;
using Obj = UnityEngine.Object;

namespace SolveTec.Tests
{
    /// <summary>
    /// The game's flow through the example's scenes: start, settings, the map, playing, unlocking,
    /// a level's start, pause, time limit, completion, share/rate/quit; and the rules they rest on.
    /// </summary>
    public class FlowTests : World
    {
        const string Level1 = Scenes.Level1, Level2 = Scenes.Level2;

        public FlowTests()
        {
            // xUnit creates a new instance for each test, so the scenes are registered before
            // every test.
            Scenes.Register();
        }

        // ---------------- helpers ----------------

        static void Save(string key, bool completed, int stars = 0, int score = 0)
        {
            // A row saved as not completed is marked star-unlocked: Save(Level2, false) gives a
            // Level2 row that opens the map level without any stars.
            LocalRepository.Instance.Insert(new LevelProgress { levelKey = key, isCompleted = completed, stars = stars, bestScore = score, isStarUnlocked = !completed });
        }

        static LevelProgress Row(string key)
        {
            // Single fails unless exactly one row has the key, so the row checks also prove that
            // saves did not duplicate rows.
            return LocalRepository.Instance.GetAll<LevelProgress>().Single(p => p.levelKey == key);
        }

        static void Home()
        {
            EngineHost.LoadScene("Home");
            EngineHost.Frame();
        }

        static MapLevel Map(int number)
        {
            // Map levels are looked up by their editor number, starting at 1 as used here.
            return LevelsMap.editorNumberMap[number];
        }

        static T Find<T>() where T : Obj
        {
            return Obj.FindObjectOfType<T>();
        }

        static string Scene()
        {
            return SceneManager.GetActiveScene().name;
        }

        static bool Logged(string name)
        {
            return Analytics.Events.Any(e => e.name == name);
        }

        /// <summary>From Home, Play on the level where the character stands, as the player does.</summary>
        static LevelManager Play()
        {
            Home();
            Find<PlayOnClick>().OnPlayClicked();
            // 0.5 s covers the exit transition and the load; Job04 shows Home still active at 0.2
            // s and Level1 by 0.5 s.
            EngineHost.Advance(0.5f);
            Assert.Equal(Level1, Scene());
            return LevelManager.Instance;
        }

        static void Escape()
        {
            CF2Input.SetKeyDown(KeyCode.Escape);
            // Two frames let the key press be handled before the state is read.
            EngineHost.Frames(2);
        }

        // ---------------- jobs ----------------

        [Fact]
        public void Job01_StartTheGame()
        {
            // A completed Level1 with one star is saved before startup, so the map reads it on its
            // first load.
            Save(Level1, true, 1);
            EngineHost.LoadScene("Intro");
            EngineHost.Frame();
            Assert.Equal("Intro", Scene());

            // A click on the Intro leads on to Home within two frames.
            EngineHost.ClickMouse();
            EngineHost.Frames(2);

            Assert.Equal("Home", Scene());
            Assert.NotNull(Find<GameSettings>());
            Assert.NotNull(Find<SoundManager>());
            Assert.NotNull(Find<AchievementManager>());
            Assert.NotNull(Find<AdManager>());
            Assert.True(LevelsMap.Instance != null);
            Assert.True(Map(1).levelProgress.isCompleted);
            // Because Level1 is completed, Level2 is unlocked with no lock icon, and the character
            // stands on it as the first level not completed.
            Assert.False(Map(2).isLocked);
            Assert.False(Map(2).lockIcon.activeSelf);
            Assert.Same(Map(2), LevelsMap.CharacterLevel);
            Assert.Equal(Map(2).transform.position, LevelsMap.Instance.character.position);

            // Home's managers are kept into a level, before anything asks for them.
            var ads = Find<AdManager>();
            EngineHost.LoadScene(Level1);
            EngineHost.Frame();
            // The same AdManager instance survives the load of the level.
            Assert.Same(ads, Find<AdManager>());
        }

        [Fact]
        public void Job02_SettingsAndSound()
        {
            Home();
            var settings = GameSettings.Instance;
            // Defaults on an empty data folder: 5 evolve points, 5 retries, Level1 last played,
            // nothing completed, music and sound effects on, and retryPerAd 4, evolvesPerAd 5,
            // rateInterval 4.
            Assert.Equal(5, settings.EvolvePoints);
            Assert.Equal(5, settings.RetryLeft);
            Assert.Equal(Level1, settings.LastPlayedLevel);
            Assert.Equal("", settings.LastCompletedLevel);
            Assert.Equal((1, 1), (settings.MusicSetting, settings.SFXSetting));
            Assert.Equal((4, 5, 4), (settings.retryPerAd, settings.evolvesPerAd, settings.rateInterval));
            var sound = SoundManager.Instance;
            Assert.False(sound.musicSource.mute || sound.sfxSource.mute);

            settings.MusicSetting = 0;
            settings.SFXSetting = 0;
            // A setting of 0 mutes its audio source at once, and 1 unmutes it.
            Assert.True(sound.musicSource.mute && sound.sfxSource.mute);
            settings.MusicSetting = 1;
            Assert.False(sound.musicSource.mute);
            settings.EvolvePoints = 9;
            settings.PrimaryAbility = "DASH";

            // A restart: a new world on the same data folder.
            string data = EngineHost.DataPath;
            // Logging is turned off and the saved data folder restored after the reset, and the
            // scenes registered again, before Home is loaded.
            EngineHost.Reset();
            EngineHost.LogEnabled = false;
            EngineHost.DataPath = data;
            Scenes.Register();
            Home();

            settings = GameSettings.Instance;
            Assert.Equal(9, settings.EvolvePoints);
            Assert.Equal("DASH", settings.PrimaryAbility);
            // Music 1 and SFX 0 were the last values set, and they come back with the matching
            // mute states.
            Assert.Equal((1, 0), (settings.MusicSetting, settings.SFXSetting));
            Assert.False(SoundManager.Instance.musicSource.mute);
            Assert.True(SoundManager.Instance.sfxSource.mute);

            // Music off in Home is heard again when switched on in the level, after the play fade.
            settings.MusicSetting = 0;
            Find<PlayOnClick>().OnPlayClicked();
            EngineHost.Advance(1);
            Assert.Equal(Level1, Scene());
            settings.MusicSetting = 1;
            // Unmuted in the level, the music plays at full volume 1.
            Assert.Equal((false, 1f), (SoundManager.Instance.musicSource.mute, SoundManager.Instance.musicSource.volume));
        }

        [Fact]
        public void Job03_TheLevelMap()
        {
            Home();
            var select = Find<LevelSelectManager>();
            var character = LevelsMap.Instance.character;
            int reached = 0;
            EventHandler<LevelReachedEventArgs> onReached = (sender, e) => reached++;
            // LevelReached is static; the handler is removed in finally, so a failed assertion
            // does not leave it attached for other tests.
            LevelsMap.LevelReached += onReached;
            try
            {
                // A locked level is selected, but the character stays.
                Map(2).OnMouseDown();
                // Clicking a locked level selects its key but neither moves the character nor
                // raises LevelReached.
                Assert.Equal(Level2, select.selectedLevelKey);
                Assert.Equal(0, reached);
                Assert.Equal(Map(1).transform.position, character.position);

                // The character is moved off first, so the walk back onto Map(1) shows up in its
                // position.
                character.position = new Vector3(3, 3, 0);
                Map(1).OnMouseDown();
                Assert.Equal(Level1, select.selectedLevelKey);
                Assert.Equal(1, reached);
                Assert.Same(Map(1), LevelsMap.CharacterLevel);
                Assert.Equal(Map(1).transform.position, character.position);

                // While a menu locks the map, clicks do nothing.
                Find<ButtonController>().LockMap();
                Map(2).OnMouseDown();
                // The selection stays Level1 while the map is locked.
                Assert.Equal(Level1, select.selectedLevelKey);
                Find<ButtonController>().UnlockMap();
            }
            finally
            {
                LevelsMap.LevelReached -= onReached;
            }

            // The select button loads the selected level within one frame.
            select.OnSelectButtonClick();
            EngineHost.Frame();
            Assert.Equal(Level1, Scene());
        }

        [Fact]
        public void Job04_PlayALevel()
        {
            Home();
            // Level2 is set as last played, yet Play stores and loads Level1, the level where the
            // character stands.
            GameSettings.Instance.LastPlayedLevel = Level2;
            Find<PlayOnClick>().OnPlayClicked();

            Assert.Equal(Level1, PlayerPrefs.GetString("LAST_PLAYED"));
            // The hide call for the main menu is recorded as a (action, element, category) tuple.
            Assert.Contains(("hide", "Menu", "Main Menu"), UIManager.Calls);
            Assert.Equal(1, ProCamera2DTransitionsFX.ExitCount);
            // The scene changes between 0.2 s and 0.5 s after the click, once the camera's exit
            // transition has run.
            EngineHost.Advance(0.2f);
            Assert.Equal("Home", Scene());
            EngineHost.Advance(0.3f);
            Assert.Equal(Level1, Scene());
        }

        [Fact]
        public void Job05_UnlockALevelByAd()
        {
            // One star on a completed Level1 meets Level2's requirement, so Play shows the unlock
            // panel and locks the map instead of loading a level.
            Save(Level1, true, 1);
            Home();
            Find<PlayOnClick>().OnPlayClicked();
            Assert.True(ButtonController.mapIsLocked);

            Find<UnlockLevelGUI>().UnlockLevelClicked();
            Assert.True(Logged("UNLOCK_LEVEL"));
            // Exactly one ad was shown, and it ran to the end.
            Assert.Equal(ShowResult.Finished, Monetization.Shown.Single().result);
            // A finished ad writes a star-unlocked Level2 row at once.
            Assert.True(Row(Level2).isStarUnlocked);

            EngineHost.Advance(0.5f);
            // Half a second later the map is unlocked, the main menu is back, the unlock panel is
            // hidden and an unlock sound has played.
            Assert.False(ButtonController.mapIsLocked);
            Assert.Contains(("Menu", "Main Menu"), UIManager.Shown);
            Assert.DoesNotContain(("UnlockLevel", "Main Menu"), UIManager.Shown);
            Assert.True(Map(2).levelProgress.isStarUnlocked);
            Assert.Contains(SoundManager.Instance.sfxSource.OneShots, c => c.name == "unlock");
        }

        [Fact]
        public void Job06_ALevelStarts()
        {
            var level = Play();

            Assert.Equal(GameState.Active, GameManager.State);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(Level1, LevelManager.levelProgress.levelKey);
            // No Level1 row existed before this run, so the progress is new.
            Assert.True(level.isNewProgress);
            Assert.NotNull(level.quest1);
            Assert.NotNull(level.quest2);
            Assert.NotNull(level.quest3);
            var bounds = Camera.main.GetComponent<ProCamera2DNumericBoundaries>();
            // The camera is held between x 5 and 95; Job15 puts the player at x 95 to finish the
            // level.
            Assert.Equal((5f, 95f), (bounds.LeftBoundary, bounds.RightBoundary));
            Assert.True(SoundManager.Instance.musicSource.isPlaying);
            // The music clip is named after the level, followed by " music".
            Assert.Equal(Level1 + " music", SoundManager.Instance.musicSource.clip.name);

            float left = level.GetTimeLeft();
            EngineHost.Advance(3);
            // The remaining time drops by exactly the 3 s advanced, since the float comparison is
            // exact.
            Assert.Equal(left - 3, level.GetTimeLeft());
        }

        [Fact]
        public void Job11_Pause()
        {
            Play();
            // Escape pauses: the clock stops and the quest panel is shown.
            Escape();
            Assert.Equal(GameState.Paused, GameManager.State);
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains(("Quest Panel", "Player GUI"), UIManager.Shown);
            float time = Time.timeSinceLevelLoad;
            EngineHost.Advance(1);
            // While paused, timeSinceLevelLoad does not advance.
            Assert.Equal(time, Time.timeSinceLevelLoad);

            Find<ButtonController>().GameStateActive();
            Assert.Equal(GameState.Active, GameManager.State);
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain(("Quest Panel", "Player GUI"), UIManager.Shown);

            Escape();
            // A second Escape undoes the first, leaving the state Active.
            Escape();
            Assert.Equal(GameState.Active, GameManager.State);

            GameManager.State = GameState.GameOver;
            // Escape is ignored during game over.
            Escape();
            Assert.Equal(GameState.GameOver, GameManager.State);
        }

        [Fact]
        public void Job12_TimeLimit()
        {
            // The level's own timer display is what listens to the ticks.
            var level = Play();
            var timer = Find<TimerDisplay>().timerText;
            // The timer shows minutes and seconds: 120 s at start is "02:00", and 117 s after 3 s
            // is "01:57".
            Assert.Equal("02:00", timer.text);
            EngineHost.Advance(3);
            Assert.Equal("01:57", timer.text);

            float left = level.GetTimeLeft();
            level.AddTime(10);
            Assert.Equal(left + 10, level.GetTimeLeft());

            // Adding 2 minus the time left sets the remainder to 2 s: 117 + 10 = 127 left, so
            // AddTime(-125); a negative amount is accepted.
            level.AddTime(2 - level.GetTimeLeft());
            EngineHost.Advance(1);
            Assert.Equal(GameState.Active, GameManager.State);
            // With 1 s left the level is still active; at 0 it ends with GameOver, a stopped
            // clock, a TIMEUP event and "00:00".
            EngineHost.Advance(2);
            Assert.Equal(GameState.GameOver, GameManager.State);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Logged("TIMEUP"));
            Assert.Equal("00:00", timer.text);
        }

        [Fact]
        public void Job15_CompleteTheLevel()
        {
            var level = Play();
            var player = level.player;
            player.transform.position = new Vector3(95, 0, 0);
            // Three frames at x 95 are enough for the level to complete.
            EngineHost.Frames(3);

            Assert.Equal(GameState.LevelCompleted, GameManager.State);
            Assert.True(level.quest3.IsCompleted);
            var row = Row(Level1);
            Assert.True(row.isCompleted);
            // The best score stored is the player's score plus the quest bonus from GameSettings.
            Assert.Equal(player.GetScore() + GameSettings.Instance.questScore, row.bestScore);
            Assert.Equal(1, row.stars);
            // The best time is the time since the level loaded, to within 0.05 s.
            Assert.Equal(Time.timeSinceLevelLoad, row.bestTime, 0.05);
            // LastCompletedLevel holds the next level, Level2, not the one just completed.
            Assert.Equal(Level2, GameSettings.Instance.LastCompletedLevel);
            // Completing a level raises the rate-dialog count to 1.
            Assert.Equal(1, GameSettings.Instance.ShowRateDialogCount);
            Assert.True(Logged("COMPLETED_LEVEL"));
        }

        [Fact]
        public void Job27_ShareRateQuit()
        {
            Play();
            var buttons = Find<ButtonController>();
            buttons.ShareScreenshotWithLevelName();
            // The screenshot and the share are given five frames to finish.
            EngineHost.Frames(5);

            string shot = Path.Combine(EngineHost.DataPath, "screenshot.png");
            Assert.True(File.Exists(shot));
            // The shared file is the screenshot.png written into the data folder, and the share
            // text names the level.
            Assert.Equal(shot, Path.GetFullPath(NativeShare.Shared.Single().file));
            Assert.Contains(Level1, NativeShare.Shared.Single().text);
            Assert.True(Logged("SHARE"));
            // Sharing also completes the SHARE achievement and logs that an achievement was
            // gained.
            Assert.True(AchievementManager.achievementMap["SHARE"].isCompleted);
            Assert.True(Logged("GAINED_ACHIEVEMENT"));

            buttons.Rate();
            Assert.True(Logged("RATE"));
            // Rate logs RATE, sets HasRated to 1 and opens an https address.
            Assert.Equal(1, GameSettings.Instance.HasRated);
            Assert.StartsWith("https://", Application.LastOpenedUrl);

            buttons.Quit();
            Assert.True(Application.QuitRequested);
        }

        /// <summary>The example run in-process on a few commands.</summary>
        [Fact]
        public void Example_IntroHomeLevelSwimStatus()
        {
            string commands = Path.Combine(EngineHost.DataPath, "commands.txt");
            // The script clicks past the Intro, presses Play, holds the stick right for 3 s, then
            // pauses and unpauses with Escape and prints the status.
            File.WriteAllLines(commands, new[]
            {
                "click", "wait 0.5", "call Play PlayOnClick.OnPlayClicked", "wait 1",
                "stick 1 0", "wait 3", "release", "key escape", "key escape", "status",
            });
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is captured and, in finally, restored even when Main throws or the
            // assertion fails.
            Console.SetOut(output);
            try
            {
                // Main takes "--data" with a save folder, then the command file, and returns 0 on
                // success.
                Assert.Equal(0, Program.Main(new[] { "--data", Path.Combine(EngineHost.DataPath, "save"), commands }));
            }
            finally
            {
                Console.SetOut(console);
            }

            string text = output.ToString();
            Assert.DoesNotContain("error:", text);
            Assert.Contains("scene Intro loaded", text);
            Assert.Contains("scene Home loaded", text);
            Assert.Contains("scene Cave Entrance loaded", text);
            Assert.Contains("state Paused", text);
            Assert.Contains("scene: Cave Entrance, state Active, time scale 1", text);
            Assert.Contains("end of input", text);
            // The pattern captures the player's x from the status line; invariant parsing reads
            // "." as the decimal point in every locale, and x beyond 12 shows the stick moved the
            // player right.
            var at = Regex.Match(text, @"player: .* at \((-?[0-9.]+),");
            Assert.True(at.Success);
            Assert.True(float.Parse(at.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) > 12);
        }

        // ---------------- rules ----------------

        [Fact]
        public void CompleteLevel_KeepsTheBestAndOpensTheNext()
        {
            Home();
            EngineHost.LoadScene(Level1);
            // Arguments as the row checks below read them: score, time, stars, size.
            LevelManager.Instance.CompleteLevel(100, 50, 2, 1.5f);
            EngineHost.LoadScene(Level1);
            // Loading Level1 again after a completion finds existing progress.
            Assert.False(LevelManager.Instance.isNewProgress);
            LevelManager.Instance.CompleteLevel(80, 40, 1, 1.2f);

            var row = Row(Level1);
            // Each field keeps its best: score max(100, 80), time min(50, 40), stars max(2, 1),
            // size max(1.5, 1.2).
            Assert.Equal((100, 40f, 2, 1.5f, true), (row.bestScore, row.bestTime, row.stars, row.size, row.isCompleted));
            Assert.Equal(Level2, GameSettings.Instance.LastCompletedLevel);
            // The riches achievement has no progress while Level2 still has no row.
            Assert.False(AchievementManager.achievementMap["RICHEST_FIN"].hasProgress);

            // A star-unlocked row has no time yet: the first completion's time is kept. The last
            // level has no next one.
            Save(Level2, false);
            EngineHost.LoadScene(Level2);
            LevelManager.Instance.CompleteLevel(10, 70, 0, 1);
            row = Row(Level2);
            Assert.Equal((10, 70f, true), (row.bestScore, row.bestTime, row.isCompleted));
            Assert.Equal(Level2, GameSettings.Instance.LastCompletedLevel);
            // Level2 is also recorded as the last played level.
            Assert.Equal(Level2, GameSettings.Instance.LastPlayedLevel);
            // Every map level has a row now: the riches achievement counts the total.
            Assert.Equal(110, AchievementManager.achievementMap["RICHEST_FIN"].progress.progress);
        }

        [Fact]
        public void ProgressManager_CacheMergesRows()
        {
            var repository = LocalRepository.Instance;
            repository.Insert(new LevelProgress { levelKey = "A", bestScore = 50 });
            repository.Insert(new LevelProgress { levelKey = "A", bestScore = 90 });
            repository.Insert(new LevelProgress { levelKey = "A", bestScore = 80, isCompleted = true });
            repository.Insert(new LevelProgress { levelKey = "A", bestScore = 60, isCompleted = true });
            // A row without a key is dropped by the cache, which leaves one entry for "A".
            repository.Insert(new LevelProgress { levelKey = null, bestScore = 999, isCompleted = true });
            var manager = new SQLMapProgressManager();

            Assert.Single(manager.cachedLevelProgress);
            // Completed rows win over higher scores that are not completed: of 80 and 60
            // (completed) the higher 80 is taken, not 90.
            Assert.Equal(80, manager.LoadLevelProgress("A").bestScore);
            Assert.False(manager.IsLevelLocked("A"));
            Assert.True(manager.IsLevelLocked("B"));

            // Only the cache is read, until it is refreshed.
            repository.Insert(new LevelProgress { levelKey = "B", bestScore = 5 });
            // A row inserted after construction is not seen until refreshCache.
            Assert.Null(manager.LoadLevelProgress("B"));
            manager.refreshCache();
            Assert.Equal(5, manager.LoadLevelProgress("B").bestScore);
            // A row for B that is neither completed nor star-unlocked still leaves B locked.
            Assert.True(manager.IsLevelLocked("B"));
        }

        [Fact]
        public void ProgressManager_SaveUnlockClear()
        {
            var manager = new SQLMapProgressManager();
            manager.SaveLevelProgress("C", 30, 100, 3, 1.5f);
            manager.SaveLevelProgress("C", 20, 150, 2, 1.2f);
            var row = Row("C");
            // Two saves leave one row, and each field keeps its best: score 150 from the second
            // save, stars 3 and size 1.5 from the first.
            Assert.Equal((150, 3, 1.5f), (row.bestScore, row.stars, row.size));

            manager.UnlockStar("C");
            // A new manager sees the unlock, so UnlockStar writes to storage and not only to the
            // cache.
            Assert.True(new SQLMapProgressManager().LoadLevelProgress("C").isStarUnlocked);

            manager.ClearLevelProgress("C");
            Assert.Empty(LocalRepository.Instance.GetAll<LevelProgress>());
            // Clearing removes the stored rows and the cached entry.
            Assert.Null(manager.LoadLevelProgress("C"));
        }

        [Fact]
        public void Map_LocksUnlessFirstPreviousCompletedOrOwnProgress()
        {
            Home();
            Assert.False(Map(1).isLocked);
            Assert.True(Map(2).isLocked);
            // On fresh data only Map(1) is open, Map(2) shows its lock icon, and the character
            // stands on Map(1).
            Assert.True(Map(2).lockIcon.activeSelf);
            Assert.Same(Map(1), LevelsMap.CharacterLevel);

            // Its own progress opens a level after one not completed.
            Save(Level2, false);
            Home();
            Assert.False(Map(2).isLocked);
            Assert.Same(Map(1), LevelsMap.CharacterLevel);

            // A completed previous level opens it; the character stands on the first not completed.
            LocalRepository.Instance.DeleteAll<LevelProgress>();
            Save(Level1, true);
            Home();
            Assert.False(Map(2).isLocked);
            Assert.Same(Map(2), LevelsMap.CharacterLevel);

            // The last completed level, when set, is where the character stands.
            GameSettings.Instance.LastCompletedLevel = Level1;
            Home();
            // With LastCompletedLevel set to Level1, the character stands on Map(1) even though
            // Map(2) is open.
            Assert.Same(Map(1), LevelsMap.CharacterLevel);
        }

        [Fact]
        public void StarLock_UnlockPanelShakeOrPlay()
        {
            // Too few stars: the star counter shakes, nothing else.
            Save(Level1, true, 0);
            Home();
            var play = Find<PlayOnClick>();
            play.OnPlayClicked();
            EngineHost.Frames(5);
            // After five frames the star label is still shaking, away from its resting position.
            Assert.NotEqual(Vector3.zero, play.starLabel.transform.localPosition);
            Assert.DoesNotContain(("UnlockLevel", "Main Menu"), UIManager.Shown);
            Assert.False(ButtonController.mapIsLocked);

            // Enough stars (exactly the number required): the unlock panel, the map locked.
            var row = Row(Level1);
            row.stars = 1;
            // Raising the stored row to 1 star meets Level2's requirement exactly.
            LocalRepository.Instance.Update(row);
            Home();
            Find<PlayOnClick>().OnPlayClicked();
            EngineHost.Advance(0.5f);
            Assert.Contains(("UnlockLevel", "Main Menu"), UIManager.Shown);
            Assert.True(ButtonController.mapIsLocked);
            Assert.Equal("Home", Scene());

            // With progress of its own the lock no longer applies, stars or not.
            ButtonController.mapIsLocked = false;
            row.stars = 0;
            LocalRepository.Instance.Update(row);
            Save(Level2, false);
            Home();
            Find<PlayOnClick>().OnPlayClicked();
            EngineHost.Advance(0.5f);
            // Level2 now has a row of its own, so Play loads it directly even though Level1 has 0
            // stars.
            Assert.Equal(Level2, Scene());
        }

        [Fact]
        public void UnlockByAd_SkippedWaitsFailedUnlocks()
        {
            Save(Level1, true, 1);
            Home();
            Find<PlayOnClick>().OnPlayClicked();
            var unlock = Find<UnlockLevelGUI>();

            // NextResult decides how the next ad shown ends.
            Monetization.NextResult = ShowResult.Skipped;
            unlock.UnlockLevelClicked();
            EngineHost.Advance(0.5f);
            // A skipped ad writes no row, leaves the map locked and shows the ad as ready again.
            Assert.Equal("Ad ready", unlock.adStatus.text);
            Assert.DoesNotContain(LocalRepository.Instance.GetAll<LevelProgress>(), p => p.levelKey == Level2);
            Assert.Null(Map(2).levelProgress);
            Assert.True(ButtonController.mapIsLocked);

            Monetization.NextResult = ShowResult.Failed;
            unlock.UnlockLevelClicked();
            EngineHost.Advance(0.5f);
            // A failed ad still unlocks Level2 and frees the map.
            Assert.True(Row(Level2).isStarUnlocked);
            Assert.NotNull(Map(2).levelProgress);
            Assert.False(ButtonController.mapIsLocked);
        }
    }
}
