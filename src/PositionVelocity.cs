/*
 * Tracks how far origin moved over each velocityUpdate interval and pushes colliding bodies on
 * chosen layers in that direction.
 */
using UnityEngine;

namespace SolveTec
{
    public class PositionVelocity : MonoBehaviour
    {
        Vector3 velocity;
        Vector3 lastPosition;
        public Transform origin;
        public LayerMask collisionLayers;
        public float mass;
        float time;
        public float velocityUpdate = 5f;

        void Start()
        {
            lastPosition = origin.position;
        }

        void Update()
        {
            if (time > velocityUpdate)
            {
                // This is a displacement, not divided by time; only its direction is used on
                // collision.
                velocity = origin.position - lastPosition;
                lastPosition = origin.position;
                time = 0;
            }

            time += Time.deltaTime;
            Debug.DrawRay(origin.position, velocity * mass);
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            var consumedBody = collision.gameObject.GetComponent<Rigidbody2D>();
            if (consumedBody != null)
            {
                if (collisionLayers == (collisionLayers | (1 << collision.gameObject.layer)))
                {
                    // The force is mass times the body's own mass, applied in ForceMode2D.Force,
                    // so the resulting acceleration does not depend on the body's weight. A zero
                    // displacement gives no push.
                    consumedBody.AddForce(velocity.normalized * mass * consumedBody.mass);
                }
            }
        }
    }
}
