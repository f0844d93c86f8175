/*
 * Runs a vent that blasts nearby bodies inside a cone. BlastRoutine waits delay, then each cycle
 * waits cooldown, optionally shows warning particles, and fires the blast effect, sound and
 * OnBlast. It then calls PushTargets every forcePulseInterval until pressureDuration is covered.
 * PushTargets pushes each body in targetMasks that lies within radius and angle of the object's up
 * direction, unless a platform is in between. The push goes away from the vent, or toward it when
 * forceInwards is set. OnEnable and Activate start the routine, and Deactivate stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace SolveTec
{
    public class ForceManipulator : MonoBehaviour
    {
        public UnityEvent OnBlast;
        public Transform effectSfx;
        public ParticleSystem preBlastPs;
        /// <summary>
        /// These module copies still drive the live particle system, so setting them in the routine
        /// changes preBlastPs directly.
        /// </summary>
        ParticleSystem.EmissionModule emission;
        ParticleSystem.MainModule main;
        /// <summary>
        /// A fresh random strength is drawn per target per pulse, and rangeEnd also scales the
        /// pre-blast emission.
        /// </summary>
        [MinMaxRange(0, 100)]
        public MinMaxRange force;
        public float cooldown;
        public float warningDuration;
        public float pressureDuration;
        public float forcePulseInterval;
        public float delay;
        public float angle;
        public float radius;
        public AudioSource blastSource;
        public bool isActive = true;
        public bool forceInwards;
        public bool disableOnInvisibility;
        public bool blastOnce;
        public EffectParticle blastEffect;
        public LayerMask targetMasks;
        public LayerMask platformMasks;

        private void OnEnable()
        {
            if(preBlastPs != null)
            {
                emission = preBlastPs.emission;
                main = preBlastPs.main;
            }

            if (isActive)
            {
                StartCoroutine(BlastRoutine());
            }
            else
            {
                if(preBlastPs != null)
                {
                    main.startSpeed = 0;
                    emission.rateOverTime = 0;
                }
            }
        }

        public void Activate()
        {
            isActive = true;

            StartCoroutine(BlastRoutine());
        }

        public void Deactivate()
        {
            isActive = false;
            StopAllCoroutines();
        }

        public IEnumerator BlastRoutine()
        {
            yield return new WaitForSeconds(delay);

            // The active-in-hierarchy check only runs after a full cycle, and blastOnce ends the
            // loop after the first cycle.
            do
            {
                yield return new WaitForSeconds(cooldown);

                // With radius 8 and rangeEnd 80, the warning runs at speed 2 and 10 particles per
                // second. The blast then runs at speed 8 and 40 particles per second.
                if(preBlastPs != null && warningDuration > 0)
                {
                    main.startSpeed = radius / 4;
                    emission.rateOverTime = force.rangeEnd / 8;

                    yield return new WaitForSeconds(warningDuration);
                }

                if(preBlastPs != null)
                {
                    main.startSpeed = radius;
                    emission.rateOverTime = force.rangeEnd / 2;
                }

                var pressureTime = 0f;

                if(blastEffect != null)
                {
                    blastEffect.StartEffect(effectSfx.position, this.transform.rotation);
                }

                if(blastSource != null)
                {
                    blastSource.Play();
                }

                if(OnBlast != null)
                {
                    OnBlast.Invoke();
                }

                // pressureTime grows before each push, so duration 1 with interval 0.3 gives four
                // pushes, 0.3 s apart, and 1.2 s of pressure.
                while (pressureDuration > pressureTime)
                {
                    pressureTime += forcePulseInterval;
                    PushTargets();
                    yield return new WaitForSeconds(forcePulseInterval);
                }

                if(preBlastPs != null)
                {
                    main.startSpeed = 0;
                    emission.rateOverTime = 0;
                }
            } while (gameObject.activeInHierarchy && !blastOnce);
        }

        /// <summary>
        /// An angle of 0 degrees points along +x. A local angle adds the object's z rotation, so 90
        /// degrees on an object turned 90 gives (-1, 0).
        /// </summary>
        public Vector2 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
        {
            if (!angleIsGlobal)
            {
                angleInDegrees += transform.eulerAngles.z;
            }

            return new Vector2(Mathf.Cos(angleInDegrees * Mathf.Deg2Rad), Mathf.Sin(angleInDegrees * Mathf.Deg2Rad));
        }

        /// <summary>
        /// Detects all objects in a certain radius and pushes them using a vent function
        /// </summary>
        public List<Transform> PushTargets()
        {
            List<Transform> positions = new List<Transform>();
            Collider2D[] targetsInViewRadius = Physics2D.OverlapCircleAll(transform.position, radius, targetMasks);

            for (int i = 0; i < targetsInViewRadius.Length; i++)
            {
                Transform target = targetsInViewRadius[i].transform;
                Debug.DrawLine(transform.position, target.position, Color.white);

                Vector2 dirToTarget = target.position - transform.position;

                // Vector2.Angle is unsigned, so an angle of 30 admits targets up to 30 degrees
                // either side of up.
                if (Vector2.Angle(dirToTarget, transform.up) < angle)
                {
                    float distToTarget = Vector2.Distance(transform.position, target.position);
                    Debug.DrawLine(transform.position, target.position, Color.blue);

                    // Any platform collider on the straight line to the target shields it from the
                    // push.
                    if (!Physics2D.Raycast(transform.position, dirToTarget, distToTarget, platformMasks))
                    {
                        Debug.DrawLine(transform.position, target.position, Color.yellow);

                        Rigidbody2D targetRb = target.GetComponent<Rigidbody2D>();

                        if (targetRb != null)
                        {
                            Debug.DrawLine(transform.position, target.position, Color.red);
                            if (forceInwards)
                            {
                                // The impulse is scaled by half the mass, so every body's speed
                                // changes by about force/2 whatever its weight. For example, force
                                // 10 on mass 4 gives an impulse of 20, which is a speed change of
                                // 5.
                                targetRb.AddForce(dirToTarget.normalized * -1 * force.GetRandomValue() * (targetRb.mass / 2), ForceMode2D.Impulse);
                            }
                            else
                            {
                                targetRb.AddForce(dirToTarget.normalized * force.GetRandomValue() * (targetRb.mass / 2), ForceMode2D.Impulse);
                            }
                        }
                    }

                }
            }
            return positions;
        }
    }
}
