/*
 * Spawns a fresh copy of its prefab, not a pooled one, at the given point pushed offset units
 * along the copy's up axis, then sets the rotation.
 */
using UnityEngine;

namespace SolveTec
{
    [CreateAssetMenu(menuName = "Spawn/Stationary")]
    public class SpawnStationary : SpawnEvent
    {
        public float offset;

        public override GameObject Spawn(Vector2 position, Quaternion rotation)
        {
            int count = Random.Range(0, maxCount);
            GameObject thing = Instantiate(objectToSpawn);
            thing.transform.position = position;
            thing.transform.position += thing.transform.up * offset;
            thing.transform.rotation = rotation;
            thing.SetActive(true);
            return thing;
        }
    }

}
