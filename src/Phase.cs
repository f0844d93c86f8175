/*
 * Three phases in order, numbered 0 to 2; First is the default.
 */
namespace SolveTec
{
    public enum Phase
    {
        First,
        Second,
        Third
    }
}
