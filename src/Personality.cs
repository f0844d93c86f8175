/*
 * Four personalities, numbered 0 to 3; Player is the default value.
 */
namespace SolveTec
{
    public enum Personality
    {
        Player,
        Hostile,
        Neutral,
        Freindly
    }
}
