/*
 * Fires OnEnter, after a debug log, when a 2D trigger is entered by an object whose layer bit is
 * already set in collisionLayers.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec
{
    public class OnEnterTrigger : MonoBehaviour
    {
        public LayerMask collisionLayers;
        public UnityEvent OnEnter;

        void OnTriggerEnter2D(Collider2D collision)
        {
            if(OnEnter != null && collisionLayers == (collisionLayers | (1 << collision.gameObject.layer)))
            {
                 Debug.Log("player entered");
                OnEnter.Invoke();
            }
        }
    }
}
