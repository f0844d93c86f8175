/*
 * Four named colours, numbered 0 to 3; White is the default value.
 */
namespace SolveTec
{
    public enum EffectColor
    {
        White,
        Green,
        Yellow,
        Red
    }
}
