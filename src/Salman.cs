/*
 * Runs a multi-part boss whose fight opens in two steps. StartEncounter closes the entry walls,
 * stops the level music, shakes the covers and records maxLife. ActivateRoutine later turns on the
 * force manipulators, the boss music and the AI, and makes every child rigidbody dynamic; after
 * that fightStarted is true. TakeDamage subtracts damage and, once the fight has started, reports
 * it. At two thresholds it switches phase and runs ShieldRoutine; at zero it destroys head, tail
 * and fin. ShieldRoutine locks the AI and pulls it down under heavy gravity for shieldDuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.Events;
using DG.Tweening;

namespace SolveTec
{
    [System.Serializable]
    public class Salman : MonoBehaviour
    {
        public float totalLife;
        /// <summary>
        /// Set from totalLife in StartEncounter, so it stays zero until the encounter starts.
        /// </summary>
        float maxLife;
        public float secondPhaseLife = 6f;
        public float thirdPhaseLife = 3f;

        public CreatureAI ai;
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

        public GameObject exitWalls;
        public GameObject enterWalls;
        public List<GameObject> covers;
        public List<GameObject> coverEffects;
        public CreatureLife head;
        public CreatureLife tail;
        public CreatureLife fin;
        public EffectCreatureDeath deathEffect;

        public bool encounterStarted;
        public bool fightStarted;

        public Phase currentPhase;
        public float shieldDuration;
        public BossIntro intro;

        public List<ForceManipulator> forceManipulators;

        public void StartEncounter()
        {
            // Activates Encounter
            if (!encounterStarted)
            {
                enterWalls.SetActive(true);
                encounterStarted = true;
                maxLife = totalLife;
                SoundManager.Instance.musicSource.Stop();
                animator.SetTrigger("EncounterStarted");
                foreach(var coverEff in coverEffects)
                {
                    coverEff.SetActive(true);
                }
                foreach (var cover in covers)
                {
                    // DOTween shake lasting 3 seconds, with strength 1 on x and y, vibrato 30,
                    // randomness 90, no snapping and no fade-out.
                    cover.transform.DOShakePosition(3f, new Vector3(1f, 1f, 0f), 30, 90, false, false);
                }
                if (onEncounterStarted != null)
                {
                    onEncounterStarted.Invoke();
                }
            }
        }
        public void ActivateCreature()
        {
            StartCoroutine(ActivateRoutine());
        }
        public void RemoveCover()
        {
            foreach(var cover in covers)
            {
                cover.SetActive(false);
            }
        }
        public IEnumerator ActivateRoutine()
        {
            // Half a second passes before the fight starts.
            yield return new WaitForSeconds(0.5f);
            foreach(var manipulator in forceManipulators)
            {
                manipulator.Activate();
            }
            SoundManager.Instance.PlayMusic(backgroundMusic, true);
            LevelManager.Instance.bossMusic = backgroundMusic;
            ai.actionLocked = false;
            // Every child rigidbody becomes dynamic, so the body parts respond to physics from
            // here on.
            foreach (var body in GetComponentsInChildren<Rigidbody2D>())
            {
                body.isKinematic = false;
            }
            fightStarted = true;
            animator.SetBool("FightStarted", true);
        }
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
            // Shows the life bar with the current values when the intro plays.
            intro.UpdateLife(totalLife, maxLife);
        }
        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public void TakeDamage(Attack attacker)
        {
            // Damage counts before fightStarted but raises no events and causes no phase change. A
            // boss brought to zero early only dies on the first hit after the fight starts.
            totalLife -= attacker.damage;
            if(!fightStarted)
            {
                return;
            }
            if(onDamaged != null)
            {
                onDamaged.Invoke(totalLife, maxLife);
            }
            if (totalLife <= 0)
            {
                // On death the AI is locked, gravity scale goes to 100 and the exit walls are
                // removed. Each part gets a death effect and is destroyed with the killing attack,
                // then onDestroyed is raised with the head.
                animator.SetTrigger("Defeated");
                ProCamera2DShake.Instance.Shake(1);
                SoundManager.PlayRandomSfx(defeatedClip);
                SoundManager.Instance.PlayMusic(LevelManager.Instance.levelMusic, true);
                LevelManager.Instance.bossMusic = null;
                ai.actionLocked = true;
                ai.cRigidBody2D.gravityScale = 100f;
                exitWalls.SetActive(false);
                // Cancels any running ShieldRoutine so that it cannot restore gravity and unlock
                // the AI after death.
                StopAllCoroutines();
                deathEffect.StartEffect(head);
                deathEffect.StartEffect(tail);
                deathEffect.StartEffect(fin);
                head.Destroyed(attacker);
                tail.Destroyed(attacker);
                fin.Destroyed(attacker);
                // Achievement
                if (LevelManager.Instance.level.achievement != null)
                {
                    LevelManager.Instance.level.achievement.UpdateAchievement(1);
                }
                if (onDestroyed != null)
                {
                    onDestroyed.Invoke(head);
                }
            }
            else if (totalLife <= thirdPhaseLife)
            {
                // With the defaults, life 5 starts the second phase and 2 the third. From 7, a hit
                // of 5 goes straight to the third.
                if (currentPhase != Phase.Third)
                {
                    currentPhase = Phase.Third;
                    StartCoroutine(ShieldRoutine());
                    if (onThirdPhase != null)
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
                    StartCoroutine(ShieldRoutine());
                    if (onSecondPhase != null)
                    {
                        onSecondPhase.Invoke();
                    }
                }
            }
        }

        public IEnumerator ShieldRoutine()
        {
            ai.actionLocked = true;
            animator.SetTrigger("Shell");
            // Gravity scale 100 drops the body quickly while it is locked. Afterwards the scale is
            // set to 1, not to its earlier value.
            ai.cRigidBody2D.gravityScale = 100f;
            ProCamera2DShake.Instance.Shake();
            yield return new WaitForSeconds(shieldDuration);
            ai.cRigidBody2D.gravityScale = 1f;
            ai.actionLocked = false;
        }
    }
}
