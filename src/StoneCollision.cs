/*
 * Stone that becomes a projectile hitting on the player's behalf. While it is on screen and its
 * squared speed exceeds velocityDamageLimit, a coroutine plays a sound, shows a direction marker
 * and samples the velocity until the stone slows. A collision during that motion damages a
 * destructible only at contacts within damageAngle of the sampled travel direction, once per
 * collision.
 */
using UnityEngine;
using System;
using System.Collections;

namespace SolveTec
{
    /// <summary>
    /// Damages objects it collides with, effect location is the collision point
    /// </summary>
	public class StoneCollision : Attack {
        public Transform damageDirectionEffect;
        public Rigidbody2D cRigidBody2D;
        public bool visible = false;
        public bool inMotion = false;
        public AudioClip collisionSFX;
        public AudioSource source;
        public Vector2 velocity;
        /// <summary>
        /// Compared with the squared speed, so 15 means a speed above about 3.87.
        /// </summary>
        public float velocityDamageLimit = 15;
        public float damageAngle = 45;

        void OnBecameVisible()
        {
            visible = true;
        }

        void OnBecameInvisible()
        {
            visible = false;
        }

        /// <summary>
        /// Clears the flag so that a later Update can start the routine again if it was stopped.
        /// </summary>
        void OnDisable()
        {
            inMotion = false;
        }

        void Update()
        {
            if (visible && inMotion == false)
            {
                if (cRigidBody2D.velocity.sqrMagnitude > velocityDamageLimit)
                {
                    // The routine sets inMotion before its first yield, so later frames do not
                    // start a second copy.
                    StartCoroutine(InMotionRoutine());
                }
            }
            Debug.DrawRay(transform.position, cRigidBody2D.velocity, Color.red);
        }


        void Start()
        {
            if(cRigidBody2D == null)
            {
                cRigidBody2D = GetComponent<Rigidbody2D>();
            }
            // Hits are credited to the Player found in the scene, replacing whatever the creature
            // field held before.
            creature = FindObjectOfType<Player>();
        }

        IEnumerator InMotionRoutine()
        {
            source.Play();
            inMotion = true;
            damageDirectionEffect.gameObject.SetActive(true);
            while(cRigidBody2D.velocity.sqrMagnitude > velocityDamageLimit)
            {
                // The marker sits 4 units ahead along the travel direction, and subtracting 90
                // degrees turns its local up axis onto that direction.
                var directionVector = cRigidBody2D.velocity.normalized * 4;
                damageDirectionEffect.position = transform.position + new Vector3(directionVector.x, directionVector.y, 0);
                damageDirectionEffect.transform.rotation = Quaternion.Euler(0, 0, StoneCollision.AngleInDeg(directionVector) - 90);
                // Kept for OnCollisionEnter2D, which compares contacts against this sampled
                // velocity rather than the body's current one.
                velocity = cRigidBody2D.velocity;
                yield return new WaitForSeconds(0.01f);
            }
            inMotion = false;
            damageDirectionEffect.gameObject.SetActive(false);

            source.Stop();
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (inMotion)
            {
                foreach (ContactPoint2D contact in collision.contacts)
                {
                    // Vector from the stone's centre to the contact. When moving right (0 degrees)
                    // with damageAngle 45, a contact at 30 degrees hits and one at 60 does not.
                    Vector2 collisionVector = contact.point - new Vector2(transform.position.x, transform.position.y);
                    Debug.DrawLine(transform.position, contact.point, Color.yellow);
                    var v1_deg = StoneCollision.AngleInDeg(velocity);
                    var v2_deg = StoneCollision.AngleInDeg(collisionVector.normalized);
                    // The difference is wrapped, so 179 and -179 differ by 2.
                    if (Mathf.Abs(Mathf.DeltaAngle(v1_deg, v2_deg)) < damageAngle){
                        SoundManager.PlayRandomSfx(collisionSFX);
                        // The search goes from the collider upward, so a collider on a child of
                        // the destructible still counts.
                        Destructible destructible = contact.collider.gameObject.GetComponentInParent<Destructible>();
                        if (destructible != null)
                        {
                            DealDamage(destructible, contact.point);
                            // One collision damages once, however many contacts it has.
                            break;
                        }
                    }
                    else
                    {
                        Debug.Log("Not within angle");
                    }
                }
            }
        }

        public static float AngleInRad(Vector3 vec1)
        {
            return Mathf.Atan2(vec1.y, vec1.x);
        }


        public static float AngleInDeg(Vector3 vec1)
        {
            // Atan2 returns -pi to pi, so the result runs from -180 to 180 degrees; (0, 1) gives
            // 90.
            return AngleInRad(vec1) * 180 / (float)Math.PI;
        }

    }
}
