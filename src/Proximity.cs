/*
 * Behaviour that keeps spawn positions and finds the scene's Player on Start; it overrides no
 * steps.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolveTec
{
    public class Proximity : CreatureBehaviour
    {
        public List<Transform> spawnPositions;
        public Player player;

        void Start()
        {
            player = FindObjectOfType<Player>();
        }
    }
}
