/*
 * Runs a three-phase boss fight that is driven by the damage it takes. OnDamaged receives a
 * Destructible, starts the encounter on the first hit and compares the remaining life with
 * secondPhaseLife and thirdPhaseLife to choose the phase. StartEncounterRoutine raises the walls,
 * swaps the music and waits for the intro before FirstPhase starts creature spawning. The second
 * and third phases each run GoInsideShell. It pulls the tongue in, drains objects into the mouth,
 * spits back what the Consumer collected and, depending on the phase, releases mines before
 * reopening. currentPhase is the shared state that DropEchinidaes, GoInsideShell and OnDamaged all
 * read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Com.LuisPedroFonseca.ProCamera2D;

namespace SolveTec
{
    public class Duartz : MonoBehaviour
    {
        [Header("Spawn Creatures")]
        public CreatureSpawner creatureSpawner;
        public bool spitObjects;
        public Collider2D mouthCollider;
        public Consumer consumer;
        [Header("Spit Objects")]
        public float spitTime = 1f;
        public float spitForce = 100f;

        [Header("Gameobjects")]
        public GameObject walls;
        public GameObject cover;
        public GameObject bubbles;
        public GameObject drain;
        public Player player;
        public List<Echinidae> echinidaes;
        public Transform pearlPosition;
        public Rigidbody2D pearlBody;

        [Header("Phase")]
        public Transform tongue;
        public Transform shellPosition;
        public Transform outPosition;
        public float shellDuration = 10f;
        public List<Collider2D> tongueColliders;

        /// <summary>
        /// Set by FirstPhase, SecondPhase and ThirdPhase. OnDamaged compares against it so that a
        /// phase already running is not started again.
        /// </summary>
        public Phase currentPhase;
        /// <summary>
        /// Used only in the second phase by DropEchinidaes. The count is checked after each drop
        /// with a strict greater-than, so the default 5 lets six fall before the loop stops.
        /// </summary>
        public int echinidaeFirstPhaseDrop = 5;

        /// <summary>
        /// Life thresholds checked by OnDamaged, third first. With the defaults, life 8 gives the
        /// second phase and 5 or less the third. A hit that takes life from above 10 to 4 goes
        /// straight to the third.
        /// </summary>
        public int secondPhaseLife = 10;
        public int thirdPhaseLife = 5;

        public MineSpawner mineSpawner;
        public float mineSpawnDuration = 3f;

        [Header("Events")]
        public UnityEvent OnFirstPhase;
        public UnityEvent OnSecondPhase;
        public UnityEvent OnThirdPhase;
        public BossDamagedEvent onDuarteDamaged;

        [Header("Audio")]
        public AudioClip stoneWallSfx;
        public AudioClip backgroundMusic;

        [Header("Other")]
        public Animator animator;
        public Animator algaeAnimator;
        public bool encounterStarted = false;
        public bool encounterEnded = false;
        public Attack attack;
        public BossIntro bossIntro;

        public void StartEncounter()
        {
            // encounterStarted is set in the routine's first step, which Unity runs before
            // StartCoroutine returns, so a second call in the same frame is already blocked.
            if (!encounterStarted)
            {
                StartCoroutine(StartEncounterRoutine());
            }
        }
        public IEnumerator StartEncounterRoutine()
        {
            encounterStarted = true;
            tongueColliders.ForEach(x => x.enabled = true);
            walls.SetActive(true);
            cover.SetActive(false);
            SoundManager.Instance.PlayMusic(backgroundMusic, true);
            // Recorded on the LevelManager while the fight lasts; OnDeath clears it again.
            LevelManager.Instance.bossMusic = backgroundMusic;
            yield return new WaitForSeconds(1f);
            // The first phase begins only after the whole intro has finished.
            yield return StartCoroutine(bossIntro.IntroRoutine());
            FirstPhase();
        }
        public IEnumerator DropEchinidaes()
        {
            var counter = 0;
            foreach (var ech in echinidaes)
            {
                // Missing or inactive urchins are skipped without waiting, so the 0.7 second gap
                // only separates real drops.
                if (ech != null && ech.gameObject.activeInHierarchy)
                {
                    yield return new WaitForSeconds(0.7f);
                    ech.Drop();
                    counter++;

                    if (currentPhase == Phase.Second && counter > echinidaeFirstPhaseDrop)
                    {
                        break;
                    }
                }
            }
        }
        public IEnumerator SpitObjects()
        {
            // Closes the mouth so that nothing new is consumed while the queue is emptied.
            mouthCollider.enabled = false;
            echinidaes.ForEach(x => x.sticky = true);
            // Empties consumedBodies front to back, one body per spitTime. A null entry is still
            // removed and still costs a wait.
            while (consumer.consumedBodies.Count != 0)
            {
                var body = consumer.consumedBodies[0];
                if (body != null)
                {
                    body.gameObject.SetActive(true);
                    // Aims at the player unless the player is inactive or the body is the player
                    // itself; in those cases it goes straight up. The impulse is spitForce times
                    // mass, so every body gets the same change in speed: with spitForce 100, each
                    // body gains 100 units per second whatever its mass.
                    body.AddForce(((player.gameObject.activeInHierarchy && body.gameObject.tag != "Player") ? ((player.cTransform.position - body.transform.position).normalized) : (Vector3.up)) * (spitForce * body.mass), ForceMode2D.Impulse);
                    animator.SetTrigger("Open");
                }
                consumer.consumedBodies.RemoveAt(0);
                yield return new WaitForSeconds(spitTime);
            }
        }
        public IEnumerator GoInsideShell()
        {
            tongueColliders.ForEach(x => x.enabled = false);
            // Runs alongside the shell sequence and is not waited on.
            StartCoroutine(DropEchinidaes());
            mouthCollider.enabled = true;
            bubbles.SetActive(false);
            creatureSpawner.StopSpawning();
            tongue.DOMove(shellPosition.position, 2f);
            animator.SetBool("IsOpen", true);
            // The tongue travels for one second before the drain switches on. The drain then runs
            // for shellDuration.
            yield return new WaitForSeconds(1f);
            drain.SetActive(true);
            algaeAnimator.SetBool("AffectedByForce", true);
            yield return new WaitForSeconds(shellDuration);
            drain.SetActive(false);
            animator.SetBool("IsOpen", false);
            algaeAnimator.SetBool("AffectedByForce", false);
            // Yielding the enumerator makes Unity run SpitObjects to completion before any mines
            // appear.
            yield return SpitObjects();
            // Second-phase mines spawn without ticking for 3 seconds; third-phase mines tick and
            // spawn for 6 seconds.
            if (currentPhase == Phase.Second)
            {
                yield return StartCoroutine(SpawnMines(false, 3f));
            }
            if (currentPhase == Phase.Third)
            {
                yield return StartCoroutine(SpawnMines(true, 6f));
            }
            mouthCollider.enabled = false;
            creatureSpawner.StartSpawning();
            animator.SetBool("IsOpen", true);
            bubbles.SetActive(true);
            // The tongue colliders stay off until the 2 second tween back out completes.
            tongue.DOMove(outPosition.position, 2f).OnComplete(() => tongueColliders.ForEach(x => x.enabled = true));
        }
        public void OnPhaseChange()
        {
            ProCamera2DShake.Instance.Shake();
        }
        public IEnumerator SpawnMines(bool startTicking, float duration)
        {
            // Set before the spawner object is activated. The object then stays active for
            // duration seconds.
            mineSpawner.startTicking = startTicking;
            mineSpawner.gameObject.SetActive(true);
            yield return new WaitForSeconds(duration);
            mineSpawner.gameObject.SetActive(false);
        }
        public void FirstPhase()
        {
            currentPhase = Phase.First;
            OnPhaseChange();
            creatureSpawner.StartSpawning();
            animator.SetBool("IsOpen", true);
            bubbles.SetActive(true);
            OnFirstPhase?.Invoke();
        }
        public void SecondPhase()
        {
            OnPhaseChange();
            currentPhase = Phase.Second;
            // The two later phases differ only in currentPhase and the event they raise.
            // GoInsideShell reads currentPhase to choose the mine pattern.
            SoundManager.PlayRandomSfx(stoneWallSfx);
            StartCoroutine(GoInsideShell());
            OnSecondPhase?.Invoke();
        }
        public void ThirdPhase()
        {
            OnPhaseChange();
            currentPhase = Phase.Third;
            SoundManager.PlayRandomSfx(stoneWallSfx);
            StartCoroutine(GoInsideShell());
            OnThirdPhase?.Invoke();
        }
        /// <summary>
        /// Ends the encounter. It stops spawning, restores the level music, clears bossMusic and,
        /// if the level has an achievement, advances it by one.
        /// </summary>
        public void OnDeath()
        {
            encounterEnded = true;
            bubbles.SetActive(false);
            creatureSpawner.StopSpawning();
            ProCamera2DShake.Instance.Shake(1);
            SoundManager.Instance.PlayMusic(LevelManager.Instance.levelMusic, true);
            LevelManager.Instance.bossMusic = null;
            // Achievement
            if (LevelManager.Instance.level.achievement != null)
            {
                LevelManager.Instance.level.achievement.UpdateAchievement(1);
            }
        }
        public void OnDamaged(Destructible destructible)
        {
            // The impulse scales with the offset rather than a unit vector: a pearl 0.5 units from
            // pearlPosition gets an impulse of 10 toward it.
            var dir = pearlPosition.position - pearlBody.transform.position;
            pearlBody.AddForce(dir * 20f, ForceMode2D.Impulse);

            // Any hit starts the encounter if it has not started yet.
            if (!encounterStarted)
            {
                Debug.Log("starting first phase");
                StartEncounter();
            }
            if (onDuarteDamaged != null)
            {
                // Sends the current and maximum life.
                onDuarteDamaged.Invoke(destructible.Life, destructible.MaxLife);
            }
            ProCamera2DShake.Instance.Shake();
            if (destructible.Life <= thirdPhaseLife)
            {
                if (currentPhase != Phase.Third)
                {
                    Debug.Log("starting third phase");
                    ThirdPhase();
                }
            }
            else if (destructible.Life <= secondPhaseLife)
            {
                if (currentPhase != Phase.Second)
                {
                    Debug.Log("starting second phase");
                    SecondPhase();
                }
            }
        }
        public void OnPressureBlast()
        {
            animator.SetTrigger("Open");
        }
        /// <summary>
        /// Only a consumed player takes damage, using the configured attack.
        /// </summary>
        public void OnConsume(Rigidbody2D consumedBody)
        {
            animator.SetTrigger("Open");
            if (consumedBody.tag == "Player")
            {
                consumedBody.gameObject.GetComponent<PlayerLife>().TakeDamage(attack);
            }
        }
    }
    /// <summary>
    /// A serializable UnityEvent&lt;float, float&gt; so that it can be wired in the Inspector. Its
    /// arguments are current life and maximum life.
    /// </summary>
    [System.Serializable]
    public class BossDamagedEvent : UnityEvent<float, float>
    {
    }
}
