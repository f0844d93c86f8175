/*
 * When a SpawnPoint enters this trigger it is told to spawn; leaving the trigger only looks up a
 * CreatureAI.
 */
using UnityEngine;

namespace SolveTec
{
    public class SpawnRange : MonoBehaviour
    {
        public void OnTriggerEnter2D(Collider2D collision)
        {
            var spawn = collision.gameObject.GetComponent<SpawnPoint>();

            if (spawn != null)
            {
                Debug.Log(spawn);
                // SpawnAI only activates an inactive ai, so entering the trigger again does
                // nothing, and a spawn point with no ai destroys itself.
                spawn.SpawnAI();
            }
        }

        public void OnTriggerExit2D(Collider2D collision)
        {
            var ai = collision.gameObject.GetComponent<CreatureAI>();

            if (ai != null)
            {
            }
        }
    }
}
