/*
 * Fires OnEnter on a 2D collision only when the other object's layer is included in
 * collisionLayers.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec
{
    public class OnCollisionTrigger : MonoBehaviour
    {
        public LayerMask collisionLayers;
        public UnityEvent OnEnter;

        void OnCollisionEnter2D(Collision2D collision)
        {
            // ORing the layer bit in leaves the mask unchanged exactly when that bit was already
            // set.
            if(OnEnter != null && collisionLayers == (collisionLayers | (1 << collision.gameObject.layer)))
            {
                OnEnter.Invoke();
            }
        }
    }
}
