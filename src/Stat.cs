using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace SolveTec
{
    /// <summary>
    /// Systematically modifies player stats
    /// </summary>
    [System.Serializable]
    public class Stat
    {
        [SerializeField]
        private int baseValue = 0;

        public List<Modifier> modifiers = new List<Modifier>();

        private int addedValue = 0;

        private int baseCount = 0;

        /// <summary>
        /// Get the summed values of all modifiers
        /// Returns base value summed with added value and modifier values
        /// </summary>
        /// <returns></returns>
        public int GetValue()
        {
            // Stacks additively: with base 10, added 5 and modifiers +3 and -2 the result is 16.
            if (modifiers.Count > 0)
                return baseValue + addedValue + modifiers.Sum(x => x.value);
            else
                return baseValue + addedValue;
        }

        /// <summary>
        /// Get how many times a value was added
        /// </summary>
        /// <returns></returns>
        public int GetBaseCount()
        {
            return baseCount;
        }

        /// <summary>
        /// Get base value
        /// </summary>
        /// <returns></returns>
        public int GetBaseValue()
        {
            return baseValue;
        }

        /// <summary>
        /// Player story stats increase permanently
        /// They serve as an addition to the original value, the base value
        /// </summary>
        /// <param name="addedValue">Values that the player gets when unlocking a story stat</param>
        public void AddValue(int addedValue)
        {
            // Counts calls, not amounts, so negative additions are counted too.
            baseCount++;
            this.addedValue += addedValue;
        }

        public bool HasModifier()
        {
            return modifiers.Any();
        }

        /// <summary>
        /// Add stat modifier
        /// </summary>
        /// <param name="modifier">e.g. boost plan, slow player temporarily, break wings</param>
        public void AddModifier(Modifier modifier)
        {
            if (modifier != null)
                modifiers.Add(modifier);
        }

        public void RemoveModifier(Modifier modifier)
        {
            if (modifier != null)
                modifiers.Remove(modifier);
        }

        public void ResetStat()
        {
            // Keeps baseValue and baseCount; only the added value and the modifiers are dropped.
            addedValue = 0;
            Clear();
        }

        /// <summary>
        /// Clear modifiers
        /// </summary>
        public void Clear()
        {
            modifiers.Clear();
        }
    }
}
