/*
 * Holds the global game state in a static property whose setter runs the matching handler before
 * storing the value, then raises OnStateChanged. Paused, GameOver and LevelCompleted all stop time
 * with a time scale of 0, while Active restores it to 1, switches music and toggles panels. Other
 * code drives the game by assigning State.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using DoozyUI;

namespace SolveTec
{
    public class GameManager : Singleton<GameManager>
    {
        public delegate void StateChanged(GameState state);
        public static event StateChanged OnStateChanged;

        static GameState state;
        public static GameState State
        {
            get
            {
                return state;
            }
            // Handlers and OnStateChanged subscribers run before the field is written, so reading
            // State inside them still gives the old value; assigning the current state again still
            // runs everything.
            set
            {
                OnStateChange(value);
                state = value;
            }
        }

        void Start()
        {
            // Makes tweens ignore Time.timeScale, so they keep playing while time scale is 0.
            DOTween.defaultTimeScaleIndependent = true;
        }

        static void OnStateChange(GameState newState)
        {
            // A state with no case here only raises the event.
            switch (newState)
            {
                case GameState.Active: OnGameActive(); break;
                case GameState.Paused: OnGamePaused(); break;
                case GameState.GameOver: OnGameOver(); break;
                case GameState.LevelCompleted: OnLevelCompleted(); break;

            }

            if (OnStateChanged != null)
                OnStateChanged.Invoke(newState);

        }

        static void OnLevelCompleted()
        {
            PausGame();
        }

        static void OnGameOver()
        {
            PausGame();
        }

        static void OnGamePaused()
        {
            PausGame();
            DoozyUI.UIManager.ShowUiElement("Quest Panel", "Player GUI");
            DoozyUI.UIManager.HideUiElement("Controls Panel", "Player GUI");
        }

        static void OnGameActive()
        {
            ContinueGame();

            // Without a LevelManager the music is left unchanged; a boss clip, when set, wins over
            // the level clip.
            if (LevelManager.Instance != null) 
            {
                if (LevelManager.Instance.bossMusic != null)
                {

                    Singleton<SoundManager>.Instance.PlayMusic(LevelManager.Instance.bossMusic); 
                }
                else
                {
                    Singleton<SoundManager>.Instance.PlayMusic(LevelManager.Instance.levelMusic);
                }
            }

            DoozyUI.UIManager.HideUiElement("Gameover Panel", "Player GUI");
            DoozyUI.UIManager.HideUiElement("Quest Panel", "Player GUI");
            DoozyUI.UIManager.ShowUiElement("Interface Panel", "Player GUI");
            DoozyUI.UIManager.ShowUiElement("Controls Panel", "Player GUI");
        }
        public void RestartLevel()
        {
            // Reloads by name, which resets scene objects; static fields such as state keep their
            // values.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        static void PausGame()
        {
            Time.timeScale = 0;
        }

        static void ContinueGame()
        {
            Time.timeScale = 1;
        }

    }
}
