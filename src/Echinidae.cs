/*
 * Makes an object that sticks to surfaces. While sticky, a collision with an object on a layer in
 * attachableLayers freezes this body. It also subscribes Drop to the host's destroy and
 * rigidbody-activation events. Drop restores physics, clears sticky and, when timeUntilSticky is
 * positive, re-arms stickiness after that delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec
{
    public class Echinidae : MonoBehaviour
    {
        public Rigidbody2D body;

        public Animator animator;

        public LayerMask attachableLayers;

        public AudioSource stickSFX;

        public bool sticky;
        /// <summary>
        /// Seconds after a drop before the object can stick again; at zero or below it never
        /// becomes sticky again after a drop.
        /// </summary>
        public float timeUntilSticky;

        private void Start()
        {
            if (body == null)
                body = GetComponent<Rigidbody2D>();
        }

        public void OnCollisionEnter2D(Collision2D collision)
        {
            // OR-ing the layer's bit into the mask leaves the mask unchanged only when that bit is
            // already set. For example, layer 8 is bit 256, which must already be in
            // attachableLayers.
            if (sticky && attachableLayers == (attachableLayers | (1 << collision.gameObject.layer)))
            {
                var destructible = collision.gameObject.GetComponent<Destructible>();
                var rb = collision.gameObject.GetComponent<ActivateRigidbody>();

                // Sticks until the host is destroyed or its rigidbody activates; sticking again to
                // the same host replaces its listeners rather than adding more.
                if (destructible != null)
                {
                    destructible.OnDestroyed.RemoveListener(Drop);
                    destructible.OnDestroyed.AddListener(Drop);
                }

                if (rb != null)
                {
                    rb.OnActivated.RemoveListener(Drop);
                    rb.OnActivated.AddListener(Drop);
                }

                // Zeroing velocity and making the body kinematic holds it in place on the host
                // until Drop clears isKinematic.
                body.velocity = new Vector3(0, 0, 0);
                body.angularVelocity = 0;
                body.isKinematic = true;

                animator.SetTrigger("Stick");

                stickSFX.Play();
            }
        }

        public void Drop()
        {
            // `this != null` uses Unity's overloaded comparison, so a destroyed component that
            // still receives a host event does nothing.
            if (this != null && gameObject.activeInHierarchy)
            {
                sticky = false;

                body.isKinematic = false;

                if (timeUntilSticky > 0)
                    StartCoroutine(MakeSticky());
            }
        }

        /// <summary>
        /// This overload matches the Destructible argument that OnDestroyed passes and ignores it.
        /// </summary>
        public void Drop(Destructible destructible)
        {
            Drop();
        }

        private IEnumerator MakeSticky()
        {
            yield return new WaitForSeconds(timeUntilSticky);
            sticky = true;
        }
    }
}
