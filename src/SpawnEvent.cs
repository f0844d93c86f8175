/*
 * Defines spawn assets: the abstract SpawnEvent holds the prefab, a 0 to 1 position range and
 * spawn limits, and SpawnCreature reuses pooled creatures and throws each one off with a random
 * impulse.
 */
using UnityEngine;


namespace SolveTec
{
    [CreateAssetMenu(menuName = "Spawn/Creature")]
    public class SpawnCreature : SpawnEvent
    {
        [MinMaxRange(0, 100)]
        public MinMaxRange spawnForce;

        public override GameObject Spawn(Vector2 position, Quaternion rotation)
        {
            // Pools are keyed by the prefab's name, so the first spawn creates the pool, and
            // prefabs that share a name share a pool.
            if(!Singleton<ObjectManager>.Instance.ObjectPools.ContainsKey(objectToSpawn.name))
            {
                ObjectPooler.CreatePool(objectToSpawn, objectToSpawn.name, Singleton<ObjectManager>.Instance.transform, true);               
            }
            GameObject creature = Singleton<ObjectManager>.Instance.ObjectPools[objectToSpawn.name].GetPooledObject();
            creature.transform.position = position;
            creature.transform.rotation = rotation;

            //If its  a creature its time to unlock the pathAi
            CreatureAI creatureAI = creature.GetComponent<CreatureAI>();
            creatureAI.hasSpawnPoint = false;
            
            creature.SetActive(true);

            Rigidbody2D rb = creature.GetComponent<Rigidbody2D>();
            // This is the up axis plus random x and y offsets, not normalised: up (0, 1) with
            // offsets (0.5, -0.3) gives (0.5, 0.7).
            Vector3 direction = (creature.transform.up + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0));
            rb.AddForce(direction * spawnForce.GetRandomValue() * rb.mass, ForceMode2D.Impulse);
            return creature;
        }
    }

    public abstract class SpawnEvent : ScriptableObject
    {
        [MinMaxRange(0, 1)]
        public MinMaxRange positionRange;
        public GameObject objectToSpawn;
        public abstract GameObject Spawn(Vector2 position, Quaternion rotation);
        public float spawnChance = 1;
        public int maxCount = 2;
    }
}
