/*
 * Shows objectToActivate while a collider tagged Player is inside this trigger, and hides it again
 * when that collider leaves. Other tags are ignored.
 */
using UnityEngine;

namespace SolveTec
{
    public class ToggleTrigger : MonoBehaviour
    {
        public GameObject objectToActivate;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag == "Player")
            {
                objectToActivate.SetActive(true);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.tag == "Player")
            {
                objectToActivate.SetActive(false);
            }
        }
    }
}
