/*
 * Lets a 2D body simulate once ActivateBody is called, and afterwards pauses it while no camera
 * renders it. Leaving view stores the velocity and makes the body kinematic; returning restores
 * both. Activation also fires OnActivated and moves the object onto the "Object" layer.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class ActivateRigidbody : MonoBehaviour
    {
        /// <summary>
        /// Stays false until ActivateBody runs, so visibility changes before that leave the body
        /// untouched.
        /// </summary>
        private bool hasBeenActivated;
        private Vector3 velocity;
        private Rigidbody2D body;
        public UnityEvent OnActivated;

        void OnBecameInvisible()
        {
            if (hasBeenActivated)
            {
                velocity = body.velocity;
                body.velocity = new Vector3(0, 0, 0);
                body.isKinematic = true;
            }
        }

        void OnBecameVisible()
        {
            if (hasBeenActivated)
            {
                body.velocity = velocity;
                body.isKinematic = false;
            }
        }

        private void Start()
        {
            body = GetComponent<Rigidbody2D>();
        }

        public void ActivateBody()
        {
            hasBeenActivated = true;
            body.isKinematic = false;

            if (OnActivated != null)
            {
                OnActivated.Invoke();
            }

            gameObject.layer = LayerMask.NameToLayer("Object");
        }
    }
}
