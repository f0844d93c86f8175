/*
 * Kinds of collectable items; Fragment is the only kind defined.
 */
namespace SolveTec
{
    public enum CollectableType
    {
        Fragment
    }
}
