/*
 * Lets a pearl attach to a Player it hits. While attached, the pearl follows the player each frame
 * and lowers the player's movementSpeed by 50. It detaches when the player moves too fast, taking
 * half of the player's velocity, and must then stay free for timeUntilAttachable seconds before it
 * can attach again.
 */
using UnityEngine;

namespace SolveTec
{
    public class PearlAttach : MonoBehaviour
    {
        public float timeUntilAttachable = .5f; // once detached, takes 0.5s to attach again
        public float timeDetached = 0;          // record the time detached

        /// <summary>
        /// This value is compared against the squared speed, so 400 means a speed of 20.
        /// </summary>
        public float maxVelocity = 400;

        public Player player;

        public CircleCollider2D pearlCollider;

        public Rigidbody2D cRigidBody2D;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // timeDetached starts at 0, so a new pearl also waits timeUntilAttachable before its
            // first attach.
            if (timeDetached >= timeUntilAttachable)
            {
                // A collision with a non-player object sets player to null, which keeps the pearl
                // detached.
                player = collision.gameObject.GetComponent<Player>();

                if (player != null)
                {
                    Attach();
                }
            }
        }

        private void Update()
        {
            if (player != null)
            {
                if (player.cRigidBody2D.velocity.sqrMagnitude < maxVelocity)
                {
                    transform.position = player.cTransform.position;
                }
                else
                {
                    Detach();
                }
            }
            else
            {
                // Time only accumulates while detached; Detach resets it to 0.
                timeDetached += Time.deltaTime;
            }
        }

        public void Attach()
        {
            // The collider is off while carried, so the pearl does not collide with the player it
            // sits on.
            pearlCollider.enabled = false;

            // Attach and Detach add -50 and +50 in pairs, so each attach-detach cycle leaves the
            // speed's added value where it started.
            player.movementSpeed.AddValue(-50);

            player.animator.SetBool("IsGrabbing", true);

            Debug.Log("ATTACHED");
        }

        public void Detach()
        {
            // This runs before player is cleared because it reads the player's rigidbody.
            cRigidBody2D.velocity = player.cRigidBody2D.velocity / 2;

            player.movementSpeed.AddValue(50);

            pearlCollider.enabled = true;
            timeDetached = 0;

            player.animator.SetBool("IsGrabbing", false);

            player = null;

            Debug.Log("DETACHED");
        }
    }
}
