using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Anything that swims: the player and every creature AI. Behaviours only look at creatures
    /// with cached set.
    /// </summary>
    public class Creature : MonoBehaviour
    {
        [HideInInspector] public Transform cTransform;
        [HideInInspector] public Rigidbody2D cRigidBody2D;
        public Animator animator;

        public Personality personality;

        /// <summary>
        /// Push given by each swim stroke and degrees turned by each turn.
        /// </summary>
        public Stat movementSpeed = new Stat();
        public Stat rotateSpeed = new Stat();

        [HideInInspector] public bool cached;

        public virtual void Awake()
        {
            cTransform = transform;
            cRigidBody2D = GetComponent<Rigidbody2D>();

            // An animator set in the scene (on a child, say) is kept.
            if (animator == null)
                animator = GetComponent<Animator>();

            cached = true;
        }
    }
}
