/*
 * Runs an endless level. A ScriptableObject asset holds one level's spawn events, colour and
 * music, and the manager applies the first asset in its list on Start. A coroutine then spawns
 * every half second, using a random spawn event placed between the ends of the top and bottom
 * terrain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SolveTec
{
    [CreateAssetMenu(menuName = "Level/Infinity")]
    public class InfinityLevel : ScriptableObject
    {
        public int level;
        public float speed = 1;
        public List<SpawnEvent> spawnEvents;
        public Color colorTheme;
        public AudioClip backgroundMusic;

        /// <summary>
        /// Applies the colour theme and music through the singletons and returns itself, so Start
        /// can initialise the level and assign it in one expression.
        /// </summary>
        public InfinityLevel InitLevel()
        {
            Singleton<InfinityManager>.Instance.SetColorTheme(colorTheme);
            Singleton<SoundManager>.Instance.PlayMusic(backgroundMusic, true);
            return this;
        }
    }

    public class InfinityManager : Singleton<InfinityManager>
    {
        public InfiniteTerrain top, bottom;
        public List<InfinityLevel> levels;
        public InfinityLevel activeLevel;
        public SpriteRenderer backgroundSprite;

        private void Start()
        {
            activeLevel = levels[0].InitLevel();
            StartCoroutine(SpawnRoutine());
        }

        public IEnumerator SpawnRoutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(.5f);
                Debug.Log("spawning...");
                SpawnCreature();
            }
        }

        public void SetColorTheme(Color colorTheme)
        {
            Camera.main.backgroundColor = colorTheme;
            backgroundSprite.color = colorTheme;
            top.terrain.vertexColor = colorTheme;
            bottom.terrain.vertexColor = colorTheme;
        }

        public void SpawnCreature()
        {
            int idx = Random.Range(0, activeLevel.spawnEvents.Count);
            // Direction of the last top-terrain segment; a tangent of (1, 1) gives Atan2 of 45
            // degrees, so the spawned object follows the slope.
            Vector3 tangent = top.lastPoint - top.secondLastPoint;
            float rotZ = Mathf.Atan2(tangent.y, tangent.x) * Mathf.Rad2Deg;

            // The event's position range picks a point between the top (0) and the bottom (1).
            Vector3 spawnPos = Vector2.Lerp(top.lastPoint, bottom.lastPoint, activeLevel.spawnEvents[idx].positionRange.GetRandomValue());
            activeLevel.spawnEvents[idx].Spawn(spawnPos, Quaternion.Euler(0, 0, rotZ));
        }
    }
}
