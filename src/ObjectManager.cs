/*
 * A scene-wide singleton that holds every object pool, keyed by string, and loads two UI prefabs
 * from Resources at Start using the configured paths.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    public class ObjectManager : Singleton<ObjectManager>
    {    
        public string achievementPath;
        public GameObject achievementUI;
        public string abilityPath;

        public GameObject abilitytUI;

        Dictionary<string, ObjectPooler> objectPools;
        public Dictionary<string, ObjectPooler> ObjectPools
        {
            get
            {
                // The dictionary is created on first access, so pools can register before Start
                // has run.
                if(objectPools == null)
                {
                    objectPools = new Dictionary<string, ObjectPooler>();
                }
                return objectPools;
            }
        }

        void Start()
        {
            achievementUI = Resources.Load(achievementPath) as GameObject;
            abilitytUI = Resources.Load(abilityPath) as GameObject;
        }
    }
}
