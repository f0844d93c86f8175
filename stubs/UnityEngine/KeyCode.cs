// Stand-in for the engine's KeyCode enum (UnityEngine): the keys the game reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }
}
