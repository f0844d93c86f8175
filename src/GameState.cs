/*
 * Four game states, numbered 0 to 3; Active is the default value.
 */
namespace SolveTec
{
    public enum GameState
    {
        Active,
        Paused,
        GameOver,
        LevelCompleted
    }
}
