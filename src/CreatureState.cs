/*
 * Four named states, numbered 0 to 3; Idle is the default value.
 */
namespace SolveTec
{
    public enum CreatureState
    {
        Idle,
        Seeking,
        Fleeing,
        Disabled
    }
}
