using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// A property attribute for using enums with the `[Flags]` attribute as bitfields.
    /// </summary>
    public class EnumFlagAttribute : PropertyAttribute
    {
        public string enumName;

        /// <summary>
        /// enumName stays null here; the other constructor sets it.
        /// </summary>
        public EnumFlagAttribute() { }

        public EnumFlagAttribute(string name)
        {
            enumName = name;
        }
    }
}
