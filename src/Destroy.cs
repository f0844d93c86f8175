/*
 * Destroys the GameObject it sits on whenever DestroyObject is called.
 */
using UnityEngine;

namespace SolveTec
{
    public class Destroy : MonoBehaviour
    {
        public void DestroyObject()
        {
            Destroy(this.gameObject);
        }
    }
}
