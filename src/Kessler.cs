/*
 * Runs a boss that loses each Attack's damage and changes behavior at two life thresholds.
 * StartEncounter enables the claws and switches on the ForceManipulator and the boss music.
 * TakeDamage reports every hit through onDamaged. On crossing a threshold it starts ShieldRoutine
 * and that phase's creature spawner; at zero it shuts everything down and raises onDestroyed.
 * ShieldRoutine switches the ForceManipulator off for shieldDuration, then back on, and stops both
 * spawners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.Events;

namespace SolveTec
{
    public class Kessler : MonoBehaviour
    {
        public float totalLife;
        float maxLife;
        /// <summary>
        /// Checked after each hit, third first. With the defaults, life 7 starts the second phase
        /// and 4 the third. A single hit from 12 to 3 skips the second phase.
        /// </summary>
        public float secondPhaseLife = 10f;
        public float thirdPhaseLife = 5f;

        public Collider2D leftClaw;
        public Collider2D rightClaw;
        public Animator animator;

        public AudioClip backgroundMusic;
        public AudioClip defeatedClip;
        public AudioClip destructionClip;
        public AudioClip screechClip;

        public UnityEvent onEncounterStarted;
        public UnityEvent onSecondPhase;
        public UnityEvent onThirdPhase;
        public DestructEvent onDestroyed;
        public BossDamagedEvent onDamaged;

        public GameObject invisibleWall;
        public GameObject cover;
        public CreatureLife life;

        public bool encounterStarted;

        public Phase currentPhase;
        /// <summary>
        /// Seconds that the ForceManipulator stays off, and that the phase's spawner runs, after a
        /// phase change.
        /// </summary>
        public float shieldDuration;
        public BossIntro intro;

        public ForceManipulator forceMan;

        public CreatureSpawner secondPhaseCreatureSpawner;
        public CreatureSpawner thirdPhaseCreatureSpawner;

        /// <summary>
        /// maxLife, the denominator sent to onDamaged, is the life the boss starts with.
        /// </summary>
        void Awake()
        {
            maxLife = totalLife;
        }

        public void StartEncounter()
        {
            if (!encounterStarted)
            {
                // Set first so that a repeated trigger does nothing.
                encounterStarted = true;
                Debug.Log("Player Entered");
                animator.SetBool("EncounterStarted", true);
                leftClaw.enabled = true;
                rightClaw.enabled = true;
                forceMan.Activate();
                SoundManager.Instance.PlayMusic(backgroundMusic, true);
                LevelManager.Instance.bossMusic = backgroundMusic;
                if(onEncounterStarted != null)
                {
                    onEncounterStarted.Invoke();
                }
            }
        }
        /// <summary>
        /// HighImpact, Groan, Screech and Disable are public hooks that take no arguments. Screech
        /// replays the intro routine.
        /// </summary>
        public void HighImpact()
        {
            SoundManager.PlayRandomSfx(destructionClip);
            ProCamera2DShake.Instance.Shake();
        }
        public void Groan()
        {
            SoundManager.PlayRandomSfx(defeatedClip);
            ProCamera2DShake.Instance.Shake();
        }
        public void Screech()
        {
            StartCoroutine(intro.IntroRoutine());
        }
        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public void TakeDamage(Attack attacker)
        {
            // Damage applies even before the encounter starts; a defeated boss takes no more.
            if (totalLife <= 0)
                return;
            // Damage is whatever the attack carries. Life can go below zero, and the check above
            // then ignores all later hits.
            totalLife -= attacker.damage;
            if (onDamaged != null)
            {
                Debug.Log("TAKING DMG");
                // maxLife stays at the starting life, so a 20-life boss hit for 3 reports 17 of
                // 20.
                onDamaged.Invoke(totalLife, maxLife);
            }
            if (totalLife <= 0)
            {
                // On defeat the ForceManipulator is switched off, the level music returns,
                // bossMusic is cleared and the invisible wall is removed.
                forceMan.Deactivate();
                animator.SetTrigger("Defeated");
                ProCamera2DShake.Instance.Shake(1);
                SoundManager.PlayRandomSfx(defeatedClip);
                SoundManager.Instance.PlayMusic(LevelManager.Instance.levelMusic, true);
                LevelManager.Instance.bossMusic = null;
                invisibleWall.SetActive(false);
                if(onDestroyed != null)
                {
                    // Passes the CreatureLife component rather than this object.
                    onDestroyed.Invoke(life);
                }
                // Achievement
                if (LevelManager.Instance.level.achievement != null)
                {
                    LevelManager.Instance.level.achievement.UpdateAchievement(1);
                }
            }
            else if (totalLife <= thirdPhaseLife)
            {
                if (currentPhase != Phase.Third)
                {
                    currentPhase = Phase.Third;
                    Debug.Log("starting third phase");
                    animator.SetTrigger("Damaged");
                    // The third phase also plays every animation ten percent faster, and this
                    // speed is never reset here.
                    animator.speed = 1.1f;
                    ProCamera2DShake.Instance.Shake();

                    StartCoroutine(ShieldRoutine());
                    thirdPhaseCreatureSpawner.StartSpawning();
                    if(onThirdPhase != null)
                    {
                        onThirdPhase.Invoke();
                    }
                }
            }
            else if (totalLife <= secondPhaseLife)
            {
                if (currentPhase != Phase.Second)
                {
                    currentPhase = Phase.Second;
                    Debug.Log("starting second phase");
                    animator.SetTrigger("Damaged");
                    // The second phase sets the animator's Phase integer to 1; the third phase
                    // does not change it.
                    animator.SetInteger("Phase", 1);
                    ProCamera2DShake.Instance.Shake();

                    StartCoroutine(ShieldRoutine());
                    secondPhaseCreatureSpawner.StartSpawning();
                    if (onSecondPhase != null)
                    {
                        onSecondPhase.Invoke();
                    }
                }
            }
        }

        public IEnumerator ShieldRoutine()
        {
            forceMan.Deactivate();
            yield return new WaitForSeconds(shieldDuration);
            forceMan.Activate();
            // Both spawners are stopped whichever one was started, so creatures spawn only during
            // the shield window.
            secondPhaseCreatureSpawner.StopSpawning();
            thirdPhaseCreatureSpawner.StopSpawning();
        }
    }
}
