using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Every half second, spawns one creature from the active level's spawn events at a random
    /// point within radius. It spawns only while the player is farther than playerRadius from this
    /// spawner and fewer than maxCreatures of its creatures are alive.
    /// </summary>
    public class ProgressiveSpawner : MonoBehaviour
    {
        List<GameObject> creatures;
        public int maxCreatures;
        public float spawnTime;
        public float radius;
        public float playerRadius;

        private void Start()
        {            
            // The coroutine waits half a second before its first spawn, so creating the list
            // afterwards is still in time.
            StartCoroutine(SpawnRoutine());
            creatures = new List<GameObject>();
        }

        public void SpawnCreature()
        {
            // Integer Random.Range excludes the upper bound, so any index can be picked. The level
            // needs at least one spawn event.
            int randomIndex = Random.Range(0, Singleton<InfinityManager>.Instance.activeLevel.spawnEvents.Count);
            Vector3 offset = Random.insideUnitCircle * radius;
            Vector2 pos = transform.position + offset;

            Debug.Log("rnd: " + randomIndex);
            Debug.Log("activeLevel size: " + Singleton<InfinityManager>.Instance.activeLevel.spawnEvents[randomIndex]);

            creatures.Add(Singleton<InfinityManager>.Instance.activeLevel.spawnEvents[randomIndex].Spawn(pos, 
                Quaternion.Euler(0, 0, Random.Range(0f, 360f))));
        }

        public IEnumerator SpawnRoutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);

                // Distance is measured from the spawner's center, not from the random spawn point.
                float dist = Vector2.Distance(Player.currentPlayer.cTransform.position, transform.position);
                // Creatures that died (hidden or destroyed) no longer count.
                creatures.RemoveAll(x => x == null || !x.activeInHierarchy);
                if (dist > playerRadius && creatures.Count < maxCreatures)
                {
                    Debug.Log("spawning...");
                    SpawnCreature();
                }
            }
        }
    }
}
