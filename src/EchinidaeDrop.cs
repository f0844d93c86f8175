/*
 * When a collider on one of collisionLayers enters the trigger, each Echinidae in the list is
 * dropped in list order, with timeBetweenDrop seconds after each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    public class EchinidaeDrop : MonoBehaviour
    {
        public LayerMask collisionLayers;

        public float timeBetweenDrop = 1;

        public List<Echinidae> echinidaes;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Each qualifying entry starts its own coroutine, so repeated entries run overlapping
            // drop sequences.
            if (collisionLayers == (collisionLayers | (1 << collision.gameObject.layer)))
                StartCoroutine(DropEchinidaes());
        }

        public IEnumerator DropEchinidaes()
        {
            foreach (var echinidae in echinidaes)
            {
                echinidae.Drop();
                yield return new WaitForSeconds(timeBetweenDrop);
            }
        }
    }
}
