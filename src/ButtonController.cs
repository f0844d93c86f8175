/*
 * Collects button handlers for level flow: resurrecting, retrying, scene loading, the outro, pause
 * state, a static map lock, rating, quitting and screenshot sharing. Ad completion callbacks only
 * set a flag, and Update performs the resurrection or retry on its next call. Most handlers log an
 * analytics event before acting. Sharing deletes the previous screenshot and starts a capture,
 * then a coroutine waits for the file before opening the native share sheet.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DoozyUI;

namespace SolveTec
{
	public class ButtonController: MonoBehaviour
	{
		public bool resurrectAdShown;
		public bool retryAdShown = false;
		public static bool mapIsLocked = false;
		public AudioClip outro;

		void Update() {
			
			// Each flag is cleared before acting, so the action runs once per callback.
			if (resurrectAdShown) {
				
				resurrectAdShown = false;
				RessurectPlayer();
			}

			if (retryAdShown) {
				
				retryAdShown = false;
				// An ad-backed retry consumes a retry before restarting, unlike Retry.
				Singleton<GameSettings>.Instance.UseRetry();
				Singleton<GameManager>.Instance.RestartLevel();	
			}
		}

		void RessurectPlayer() {

			Debug.Log("Ressurecting Player");
			// Acts on the first active PlayerLife found in the scene.
			FindObjectOfType<PlayerLife>().Ressurect();
		}

		public void AfterResurrectAdShown() {

			resurrectAdShown = true;
		}

		public void Resurrect() {

			// Costs one evolve point. With too few points nothing changes and nothing is logged.
			if (Singleton<GameSettings>.Instance.CanConsumeEvolves(1) == false) {
				return;
			}

			Singleton<GameSettings>.Instance.EvolvePoints -= 1;
			Singleton<GameSettings>.Instance.SamSamsGrace = 0;
            // Resurect
            string analyticsEvent = "RESURECT";
			var parameters = new Dictionary<string, object>();

			parameters.Add("levelkey", LevelManager.Instance.level.levelKey);
			
            AnalyticsDispatcher.LogEvent(analyticsEvent, parameters, 1f);
		
			RessurectPlayer();
		}

		public void Retry() {

			// Retry
            string analyticsEvent = "RETRY";
			var parameters = new Dictionary<string, object>();

			parameters.Add("levelkey", LevelManager.Instance.level.levelKey);
			
            AnalyticsDispatcher.LogEvent(analyticsEvent, parameters, 1f);

			if (Singleton<GameSettings>.Instance.IsPurchased()) {

				Singleton<GameManager>.Instance.RestartLevel();
				return;
			}

			Singleton<GameManager>.Instance.RestartLevel();
		}

		public void AfterRetryAdShown() {

			retryAdShown = true;
		}

		public void LoadSceneByName(string sceneName) {
			
			// For this level key the ending sequence runs instead, and sceneName is not loaded.
			if (LevelManager.Instance.level.levelKey == "Viciouz") {

				Ending ending = UnityEngine.Object.FindObjectOfType<Ending>();
				ending.StartEnding();
			} else {

				SceneManager.LoadScene(sceneName);
			}
		}

		public void LoadHomeScene() {

			SceneManager.LoadScene("Home");
		}

		public void ShowOutro() {
			
			UIManager.ShowUiElement("Outro Panel", "Player GUI");
			UIManager.HideUiElement("Interface Panel", "Player GUI");
			UIManager.HideUiElement("Highscore Panel", "Player GUI");

			Singleton<SoundManager>.Instance.PlayMusic(outro, true);
		}

		public void GameStateActive() {

			GameManager.State = GameState.Active;
		}

		public void GameStatePaused() {

			GameManager.State = GameState.Paused;
		}

		public void LockMap() {

			// The field is static, so the lock is shared by every ButtonController and can be read
			// without an instance.
			ButtonController.mapIsLocked = true;
		}

		public void UnlockMap() {

			ButtonController.mapIsLocked = false;
		}

		public void Rate() {

            // Rate
            string analyticsEvent = "RATE";
            var parameters = new Dictionary<string, object>();

            parameters.Add("completed_levels", LocalRepository.Instance.GetAll<LevelProgress>().Count());
            parameters.Add("total_score", PlayerStats.GetTotalScore());
            parameters.Add("achievement_points", PlayerStats.GetAchievementPoints());
            parameters.Add("stars", PlayerStats.GetTotalStars());

            AnalyticsDispatcher.LogEvent(analyticsEvent, parameters, 1f);

            // Marks the player as having rated before the store page opens, whether or not they
            // leave a rating.
            Singleton<GameSettings>.Instance.HasRated = 1;

			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.fishgame");
		}

		public void Quit() {

			Application.Quit();
		}

		public void ShareScreenshotWithLevelName () {

			string filename 		 	 = "screenshot.png";
		 	string screenShotPath    	= Application.persistentDataPath + "/" + filename;
		 	 
		 	// Deleting the old file makes the existence check in delayedShare wait for the new
		 	// capture instead of sharing a stale image.
		 	if (File.Exists(screenShotPath)) {

		 		File.Delete(screenShotPath);
		 	}
		 	ScreenCapture.CaptureScreenshot (filename);

		 	string text 			= "I completed the level " + LevelManager.Instance.level.levelKey + " on Hungry FIN!";
		 	text 					+= "\nDownload HungryFIN " + Singleton<GameSettings>.Instance.playStoreUrl;

		 	StartCoroutine (delayedShare (screenShotPath, text));

            // Share
            string analyticsEvent = "SHARE";
            var parameters = new Dictionary<string, object>();

            parameters.Add("levelkey", LevelManager.Instance.level.levelKey);

            AnalyticsDispatcher.LogEvent(analyticsEvent, parameters, 1f);

            // The share achievement is credited when sharing starts, before the share sheet has
            // opened.
            Singleton<AchievementManager>.Instance.share.UpdateAchievement(1, true);
         }

		public void ShareScreenshotWithText (string text) {

			string filename 			= "screenshot.png";
			string screenShotPath    	= Application.persistentDataPath + "/" + filename;
			 
			if (File.Exists(screenShotPath)) {

				File.Delete(screenShotPath);
			}
			ScreenCapture.CaptureScreenshot (filename);

			StartCoroutine (delayedShare (screenShotPath, text));

            Singleton<AchievementManager>.Instance.share.UpdateAchievement(1, true);
        }

		private IEnumerator delayedShare(string screenShotPath, string text) {
			
			while (!File.Exists (screenShotPath)) {

				// Realtime waits keep polling while time scale is zero, such as when the game is
				// paused. Checks are 0.05 s apart.
				yield return new WaitForSecondsRealtime (0.05f);
			}

			NativeShare.Share (text, screenShotPath, string.Empty, string.Empty,"image/png", true, string.Empty);
		}
	}
}
