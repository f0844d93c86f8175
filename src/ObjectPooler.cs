/*
 * Recycles GameObjects. GetPooledObject hands out the first inactive instance, and if none is free
 * and the pool may grow, it instantiates a new one under poolParent. CreatePool builds one pooler
 * per key as a component on the ObjectManager singleton and registers it in
 * ObjectManager.ObjectPools.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    public class ObjectPooler : MonoBehaviour
    {
        public GameObject pooledObject;
        public bool canGrow;
        public Transform poolParent;
        public List<GameObject> pooledObjects;

        public GameObject GetPooledObject()
        {
            for (int i = 0; i < pooledObjects.Count; i++)
            {
                // Destroyed entries compare equal to null and are skipped. Returned objects stay
                // inactive, so the caller must activate them, which also takes them out of the
                // free set.
                if(pooledObjects[i] != null && pooledObjects[i].activeInHierarchy == false)
                {
                    return pooledObjects[i];
                }
            }

            if (canGrow)
            {
                if (pooledObject == null)
                {
                    return null;
                }

                GameObject obj = Instantiate(pooledObject, poolParent);
                pooledObjects.Add(obj);
                return obj;
            }

            return null;
        }

        //Static function for initializing a pool
        public static ObjectPooler CreatePool(GameObject obj, string key, Transform poolParent = null, bool canGrow = true)
        {
            // For an existing key the stored pool is returned unchanged, and the obj, poolParent
            // and canGrow arguments are ignored.
            if(Singleton<ObjectManager>.Instance.ObjectPools.ContainsKey(key) == false)
            {
                ObjectPooler objectPooler = Singleton<ObjectManager>.Instance.gameObject.AddComponent<ObjectPooler>();
                objectPooler.pooledObject = obj;
                objectPooler.canGrow = canGrow;
                objectPooler.poolParent = poolParent;

                objectPooler.pooledObjects = new List<GameObject>();

                Singleton<ObjectManager>.Instance.ObjectPools.Add(key, objectPooler);
                return objectPooler;
            }
            return Singleton<ObjectManager>.Instance.ObjectPools[key];
        }
    }
}
