using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// While spawning, every spawnTime seconds one of its spawn events, picked at random and
    /// taken by its spawnChance, spawns a creature here, while fewer than maxCreatures of its
    /// creatures are alive.
    /// </summary>
    public class CreatureSpawner : MonoBehaviour
    {
        public List<SpawnEvent> spawnEvents;
        public float spawnTime = 3;
        public int maxCreatures = 3;
        public bool isSpawning;

        List<GameObject> creatures = new List<GameObject>();

        public void StartSpawning()
        {
            if (!isSpawning)
            {
                isSpawning = true;
                StartCoroutine(SpawnRoutine());
            }
        }

        public void StopSpawning()
        {
            isSpawning = false;
            StopAllCoroutines();
        }

        void OnDisable()
        {
            // Its coroutine stops with the object, so spawning must be started again.
            isSpawning = false;
        }

        IEnumerator SpawnRoutine()
        {
            while (isSpawning)
            {
                yield return new WaitForSeconds(spawnTime);

                // Creatures that died (hidden or destroyed) no longer count.
                creatures.RemoveAll(x => x == null || !x.activeInHierarchy);

                if (creatures.Count < maxCreatures && spawnEvents.Count > 0)
                {
                    SpawnEvent spawnEvent = spawnEvents[Random.Range(0, spawnEvents.Count)];

                    if (Random.Range(0f, 1f) <= spawnEvent.spawnChance)
                        creatures.Add(spawnEvent.Spawn(transform.position, transform.rotation));
                }
            }
        }
    }
}
