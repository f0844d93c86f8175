/*
 * Runs a boss that is stunned by damage and teleports to keep up with the player. StartEncounter
 * shows the boss, plays the encounter music and the intro, and starts CheckRangeRoutine, which
 * calls SpawnCloserToTarget every checkInterval seconds. OnDamaged puts the boss to sleep: the
 * mouth collider goes off and the AI stays locked until SleepRoutine wakes it after sleepDuration.
 * EndEncounter locks it for good and restores the level music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

namespace SolveTec
{
    public class Viciouz : MonoBehaviour
    {
        public List<Transform> spawnPositions;
        public Player player;
        public CreatureAI ai;
        public Animator animator;
        public Collider2D mouth;
        public GameObject sleepObject;
        public GameObject viciouzObject;
        public AudioClip encounterSFX;
        public AudioClip sleepingSFX;
        public AudioClip viciouzSFX;
        public bool isSleeping;
        public bool encounterStarted;
        public bool encounterEnded;
        public float sleepDuration = 5f;

        /// <summary>
        /// maxRange is how far away the player may be before a teleport is tried. closestRange is
        /// both the minimum gap a spawn point needs from the player, measured as distance to
        /// leftWall, and the minimum move worth making.
        /// </summary>
        public float maxRange = 100f;
        public float closestRange = 50f;
        public float checkInterval = 3f;

        public BossIntro bossIntro;

        public Transform leftWall;
        public Transform rightWall;

        void Start()
        {
            // Looks the player up at start, replacing any Inspector value, and makes it the AI's
            // target.
            player = FindObjectOfType<Player>();
            ai.targetCreature = player;
            ai.animator = animator;
        }

        public void OnDamaged()
        {
            // Hits taken while asleep are ignored and do not extend the sleep.
            if (!isSleeping)
            {
                isSleeping = true;
                mouth.enabled = false;
                sleepObject.SetActive(true);
                ai.actionLocked = true;
                StartCoroutine(SleepRoutine());
            }
        }
        public void SpawnCloserToTarget()
        {
            // Positions are compared by their distance to leftWall. The boss counts as left of the
            // player when it is nearer that wall. Only spawn points on the boss's side that fall
            // more than closestRange short of the player are eligible, and the one nearest the
            // player wins.
            var closestPosition = ai.cTransform.position;
            var currentDistance = Vector3.Distance(ai.cTransform.position, player.cTransform.position);
            var leftDist = Vector3.Distance(ai.cTransform.position, leftWall.position);
            var playerLeftDist = Vector3.Distance(player.cTransform.position, leftWall.position);
            var isFarLeft = leftDist < playerLeftDist;
            var closestDist = 0f;

            if (isFarLeft)
            {
                Debug.DrawLine(player.cTransform.position, leftWall.position, Color.red);
                // These start values let any left-side point win the first comparison, and any
                // right-side point under 1000.
                closestDist = -1f;
            }
            else
            {
                Debug.DrawLine(player.cTransform.position, leftWall.position, Color.green);
                closestDist = 1000f;
            }

            if (currentDistance > maxRange)
            {
                foreach (var spawnPos in spawnPositions)
                {
                    var spawnPosDist = Vector3.Distance(spawnPos.position, leftWall.position);

                    if (isFarLeft)
                    {
                        if (spawnPosDist < playerLeftDist)
                        {
                            // Example: the player is 200 from the wall, closestRange is 50, and
                            // points sit at 60, 140 and 180. 180 is only 20 short and is skipped;
                            // 140 beats 60 and is chosen.
                            if (Mathf.Abs(playerLeftDist - spawnPosDist) > closestRange)
                            {
                                if (closestDist < spawnPosDist)
                                {
                                    closestDist = spawnPosDist;
                                    closestPosition = spawnPos.position;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (spawnPosDist > playerLeftDist)
                        {
                            if (Mathf.Abs(spawnPosDist - playerLeftDist) > closestRange)
                            {
                                if (closestDist > spawnPosDist)
                                {
                                    closestDist = spawnPosDist;
                                    closestPosition = spawnPos.position;
                                }
                            }
                        }
                    }
                }
                // If no point qualified, closestPosition is still the current position and the
                // distance is zero, so the boss stays where it is.
                if(Vector3.Distance(ai.cTransform.position, closestPosition) > closestRange)
                {
                    ai.cTransform.position = closestPosition;
                }
            }
        }
        public void EndEncounter()
        {
            if (!encounterEnded)
            {
                ProCamera2DShake.Instance.Shake(1);
                encounterEnded = true;
                ai.actionLocked = true;
                mouth.enabled = false;
                sleepObject.SetActive(true);
                animator.SetTrigger("EndEncounter");
                // Shows zero life on the intro's bar.
                bossIntro.UpdateLife(0, 5);
                StartCoroutine(bossIntro.ScaleAway());
                // Stops this component's coroutines, ending any sleep and the range checks.
                StopAllCoroutines();
                LevelManager.Instance.StopAllCoroutines();
                SoundManager.Instance.PlayMusic(LevelManager.Instance.levelMusic, true);
                LevelManager.Instance.bossMusic = null;
                // Achievement
                if (LevelManager.Instance.level.achievement != null)
                {
                    LevelManager.Instance.level.achievement.UpdateAchievement(1);
                }
            }
        }
        public void StartEncounter()
        {
            if (!encounterStarted)
            {
                encounterStarted = true;
                viciouzObject.SetActive(true);
                animator.SetTrigger("StartEncounter");
                SoundManager.Instance.PlayMusic(encounterSFX, true);
                LevelManager.Instance.bossMusic = encounterSFX;
                StartCoroutine(CheckRangeRoutine());
                StartCoroutine(bossIntro.IntroRoutine());
            }
        }
        public void ActivateCreature()
        {
            ai.actionLocked = false;
        }
        public IEnumerator SleepRoutine()
        {
            SoundManager.Instance.PlayMusic(sleepingSFX, true);
            // Sleep music plays for sleepDuration, and waking switches back to the encounter
            // music.
            yield return new WaitForSeconds(sleepDuration);
            SoundManager.Instance.PlayMusic(encounterSFX, true);
            isSleeping = false;
            ai.actionLocked = false;
            sleepObject.SetActive(false);
            // The emoji effect is given sleepDuration as its length.
            ai.activeBehavior.emoji.StartEffect(ai.emojiPosition.gameObject, sleepDuration);
            SoundManager.PlayRandomSfx(viciouzSFX);
            ProCamera2DShake.Instance.Shake(1);
            mouth.enabled = true;
        }
        public IEnumerator CheckRangeRoutine()
        {
            // Checks are spaced checkInterval seconds apart, and the first one comes after a full
            // interval.
            while (gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(checkInterval);
                SpawnCloserToTarget();
            }
        }
        /// <summary>
        /// Returns the negated z of the 2D cross product. A (1,0) and B (0,1) give -1, so a
        /// negative result means B is counterclockwise from A.
        /// </summary>
        public static float AngleDir(Vector2 A, Vector2 B)
        {
            return -A.x * B.y + A.y * B.x;
        }
    }
}
