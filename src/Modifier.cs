using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace SolveTec
{
    /// <summary>
    /// Use this unity event to create events in the inspector
    /// </summary>
    [System.Serializable]
    public class ModifierEvent : UnityEvent<Modifier> { }

    public class Modifier : MonoBehaviour
    {
        public ModifierEvent OnRemoveEvent;

        // Enter values
        public int value;

        // Enter duration > 0 for TIMED MODIFIERS
        public float duration;
        
        /// <summary>
        /// Any non-zero duration is timed, including negative ones, which end on the next frame; 0
        /// keeps the modifier until it is removed some other way.
        /// </summary>
        private void Start()
        {
            if (duration != 0)
                StartCoroutine(RemoveModifier());
        }

        private IEnumerator RemoveModifier()
        {
            // Listeners are told before the component goes away, so they can take it out of a
            // Stat's list.
            yield return new WaitForSeconds(duration);

            if (OnRemoveEvent != null)
                OnRemoveEvent.Invoke(this);

            Destroy(this);
        }
    }
}
