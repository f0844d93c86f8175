/*
 * When a collider tagged "Pearl" enters the trigger, the clam animates, freezes the pearl's
 * physics and tweens the pearl over one second to pearlTransform.
 */
using UnityEngine;
using DG.Tweening;

public class ClamBehaviour : MonoBehaviour
{
    public Animator animator;
    public Transform pearlTransform;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Pearl")
        {
            animator.SetTrigger("Has Pearl");

            Rigidbody2D rb = collision.GetComponent<Rigidbody2D>();
            // The body is made kinematic and its motion is zeroed first, so physics does not fight
            // the DOMove tween.
            rb.isKinematic = true;
            rb.velocity = new Vector2(0, 0);
            rb.angularVelocity = 0;

            rb.transform.DOMove(pearlTransform.position, 1);
        }
    }
}
