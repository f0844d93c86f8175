using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// A range of floats, such as a time or a force, drawn at random.
    /// </summary>
    [System.Serializable]
    public struct MinMaxRange
    {
        public float rangeStart;
        public float rangeEnd;

        public float GetRandomValue()
        {
            return Random.Range(rangeStart, rangeEnd);
        }
    }

    /// <summary>
    /// The limits of a MinMaxRange field in the inspector.
    /// </summary>
    public class MinMaxRangeAttribute : PropertyAttribute
    {
        public float minLimit;
        public float maxLimit;

        public MinMaxRangeAttribute(float min, float max)
        {
            minLimit = min;
            maxLimit = max;
        }
    }
}
