/*
 * A serializable UnityEvent that passes an AbilityCooldown to each listener.
 */
using UnityEngine.Events;

namespace SolveTec
{
    [System.Serializable]
    public class AbilityActivatedEvent : UnityEvent<AbilityCooldown> { }
}
