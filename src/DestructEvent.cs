/*
 * A concrete, serializable UnityEvent with a Destructible argument, so Unity can show it in the
 * inspector.
 */
using UnityEngine.Events;

namespace SolveTec
{
    [System.Serializable]
    public class DestructEvent : UnityEvent<Destructible>
    {
    }
}
