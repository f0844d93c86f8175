/*
 * A serializable UnityEvent whose listeners each receive an Attack argument.
 */
using UnityEngine.Events;

namespace SolveTec
{
    [System.Serializable]
    public class AttackEvent : UnityEvent<Attack>
    {
    }
}
