/*
 * Drives the player creature and broadcasts its changes through static events. AddScore runs a
 * combo timer, shows a score label and adds the points. It also checks levelCaps, which leads to
 * AddSize and ChangeSizeLevel, and those raise life, play effects and fire their events. Start
 * applies the passive stats from PlayerStats, and the emote helpers spawn EffectManager emojis
 * over the emote transform with a sound.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;

namespace SolveTec
{
    public class Player : Creature
    {
        public delegate void SizeChanged(float addedSize, Player player);
        /// <summary>
        /// Events are static, so subscribers need no Player reference and receive the instance as
        /// an argument.
        /// </summary>
        public static event SizeChanged OnSizeChanged;

        public delegate void ScoreChanged(Player player);
        public static event ScoreChanged OnScoreChanged;

        public delegate void SizeLevelChanged (Player player);
        public static event SizeLevelChanged OnSizeLevelChanged;

        [Header("Effects")]
        public EffectEmoji sizeLevelEffect;
        public EffectParticle starEffect;

        public AudioClip sizeLevelSFX;
        public AudioClip starSFX;

        public GameObject body;
        public Transform emoji;

        public Transform emote;

        public InputController inputController;

        [Header("Score")]
        [SerializeField]
        int score = 0; // Current level kills

        /// <summary>
        /// Bonus added to each kill during a combo, from 0 up to a cap of 3.
        /// </summary>
        public int comboPoints;
        /// <summary>
        /// Seconds left in the current combo; every AddScore sets it back to 2.
        /// </summary>
        public float comboTimeLeft;

        public bool isCombo;

        [Header("Size")]
        [SerializeField]
        float size = 0;

        /// <summary>
        /// Indexes levelCaps in AddScore, so levelCaps needs an entry for every level the player
        /// can reach.
        /// </summary>
        int sizeLevel = 0;

        /// <summary>
        /// Cumulative score thresholds: reaching levelCaps[n] moves the player from level n to n+1.
        /// </summary>
        public float[] levelCaps;

        /// <summary>
        /// Set while the level-up shake plays, so level-ups in that window skip the visuals.
        /// </summary>
        public bool sizeEffectIsPlaying;

        /// <summary>
        /// Grows by abilityMultiplier for each Ability passive; two of them give 0.14.
        /// </summary>
        public float cooldownReduction = 0;

        [Header("Skills")]
        [SerializeField]
        public ShieldLife shieldLife;

        public BlasterParticle blaster;

        /// <summary>
        /// PASSIVES
        /// </summary>

        [Header("Passives")]
        public int sizeMultiplier = 25;
        public int speedMultiplier = 22;
        public int timeMultiplier = 5;
        public float damageMultiplier = .4f;
        public float abilityMultiplier = .07f;

        /// <summary>
        /// Assigned in Awake, so it refers to the last Player that woke.
        /// </summary>
        public static Player currentPlayer;

        [Header("General")]
        public PlayerLife playerLife;

        //On comboTimeLeft < 0 remove all combo values

        public BiteAttack biteAttack;
        public BiteAttack spinAttack;

        public AudioClip angryEmoteSFX;
        public AudioClip coolEmoteSFX;
        public AudioClip cryEmoteSFX;
        public AudioClip dissapointedEmoteSFX;
        public AudioClip droolEmoteSFX;
        public AudioClip happyEmoteSFX;
        public AudioClip kissEmoteSFX;
        public AudioClip sadEmoteSFX;
        public AudioClip shockedEmoteSFX;
        public AudioClip sickEmoteSFX;
        public AudioClip sillyEmoteSFX;
        public AudioClip smileEmoteSFX;

        public override void Awake()
        {
            base.Awake();

            playerLife = GetComponent<PlayerLife>();
			
            // This uses cTransform after base.Awake has run. The main camera must carry a
            // ProCamera2D component.
            Camera.main.GetComponent<ProCamera2D>().AddCameraTarget(cTransform);

            currentPlayer = this;
        }

        private void Start()
        {
            // Passives load in Start, after every Awake, and need playerLife, the attacks and
            // LevelManager.Instance to be ready.
            LoadPassiveStats();
        }

        public void OnEnable()
        {
            // The subscription is removed in OnDisable, so a disabled player ignores completed
            // quests.
            Quest.OnQuestCompleted += PlayStarfishEffect;
        }

        public void OnDisable()
        {
            Quest.OnQuestCompleted -= PlayStarfishEffect;
        }

        public void PlayStarfishEffect(Quest q)
        {
            // A chance of 100 always passes the roll in randomPositiveEmote.
            randomPositiveEmote(100);
        }

        private IEnumerator StartCombo()
        {
            // Each 0.1-second tick removes 0.1 from comboTimeLeft, so a combo ends about 2 seconds
            // after the last score, because AddScore keeps resetting the timer. When it ends, the
            // combo state is cleared for the next kill.
            while (isCombo && comboTimeLeft > 0)
            {
                comboTimeLeft -= .1f;
                yield return new WaitForSeconds(.1f);
            }

            isCombo = false;
            comboPoints = 0;
        }

        /// <summary>
        /// Player incurs in this score when a enemy is eaten
        /// </summary>
        public void AddScore(int addedScore)
        {
            comboTimeLeft = 2;

            // Only the first kill of a combo starts the coroutine; later kills just extend
            // comboTimeLeft.
            if (!isCombo)
            {
                isCombo = true;

                StartCoroutine(StartCombo());

                Singleton<EffectManager>.Instance.labelEffect.StartEffect(string.Format("{0}", addedScore), cTransform.position, Singleton<EffectManager>.Instance.goldIcon, EffectColor.White, 2);
            }
            else
            {
                // Example with 5-point kills: the first adds 5, then 6 shown as "5+1", then 7,
                // then 8. Every later kill also adds 8 because the bonus stays at 3.
                if (comboPoints < 3)
                    comboPoints += 1;

                Singleton<EffectManager>.Instance.labelEffect.StartEffect(string.Format("{0}<size=70%>+{1}</size>", addedScore, comboPoints), cTransform.position, Singleton<EffectManager>.Instance.goldIcon, EffectColor.White, 2);
            }

            // The combo bonus counts toward the level-up threshold.
            score += (addedScore + comboPoints);

            if (OnScoreChanged != null)
                OnScoreChanged(this);

            // At most one level is gained per call, even if the score passes several caps. Example
            // with caps {10, 25}: a score of 12 reaches level 1, and the next kill is compared
            // with 25.
            if (score >= levelCaps[sizeLevel])
            {
                AddSize(sizeMultiplier);

                ChangeSizeLevel(sizeLevel + 1);
            }
        }

        /// <summary>
        /// Gets player score 
        /// </summary>
        /// <returns></returns>
        public int GetScore()
        {
            return score;
        }

        /// <summary>
        /// Make entity grow
        /// </summary>
        /// <param name="addedSize">Increase size size percentage</param>
        public void AddSize(float addedSize)
        {
            // Growth is applied to the absolute scale and the sign is restored afterwards, so a
            // flipped sprite keeps its facing. Example: a scale of (-1, 1) with addedSize 25
            // becomes (-1.25, 1.25).
            var newXScale = Mathf.Abs(cTransform.localScale.x) + (addedSize / 100);
            var newYScale = Mathf.Abs(cTransform.localScale.y) + (addedSize / 100);

            // size keeps the unsigned x scale.
            size = newXScale;

            if (cTransform.localScale.x < 0)
                newXScale *= -1;

            if (cTransform.localScale.y < 0)
                newYScale *= -1;

            // Subscribers run before the new scale is applied, so localScale still holds the old
            // value when they are called.
            if (OnSizeChanged != null)
                OnSizeChanged(addedSize, this);

            // z is always set to -1, whatever it was before.
            cTransform.localScale = new Vector3(newXScale, newYScale, -1);
        }

        /// <summary>
        /// Gets player GetSize
        /// </summary>
        /// <returns></returns>
        public float GetSize()
        {
            return size;
        }

        /// <summary>
        /// Change player size level
        /// </summary>
        public void ChangeSizeLevel(int newSizeLevel, bool noEffect = false)
        {
            sizeLevel = newSizeLevel;

            // This goes through PlayerLife's setter, which ignores values above MaxLife. With
            // MaxLife 3 and Life 3, the player gains nothing.
            playerLife.Life++;

            // noEffect skips only the visuals and sound; life and the event still change.
            if (!noEffect)
            {
                if (!sizeEffectIsPlaying)
                {
                    sizeEffectIsPlaying = true;

                    sizeLevelEffect.StartEffect(gameObject, 2);

                    SoundManager.PlayRandomSfx(sizeLevelSFX);

                    // The flag clears when the one-second shake completes, which lets the next
                    // level-up show its effect.
                    body.transform.DOShakeScale(1, 4, 10, 90, true).OnComplete(() => { sizeEffectIsPlaying = false; });

                    randomPositiveEmote(100);
                }
            }

            if (OnSizeLevelChanged != null)
                OnSizeLevelChanged(this);
        }

        /// <summary>
        /// Gets player size level
        /// </summary>
        /// <returns></returns>
        public int GetSizeLevel()
        {
            return sizeLevel;
        }

        public delegate void PassivesLoaded();

        public static event PassivesLoaded OnPassivesLoaded;

        /// <summary>
        /// Grants passive skills to the player
        /// </summary>
        public void LoadPassiveStats()
        {
            // Totals timeMultiplier for each Speed passive; two of them add 10 seconds in a single
            // AddTime call.
            var addedTime = 0;

            foreach (var passive in PlayerStats.PassiveStatList)
            {
                // Unknown type strings match no case and are ignored.
                switch (passive.type)
                {
                    case "Life":
                        // MaxLife is raised before Life is refilled, because the setter rejects
                        // values above MaxLife.
                        playerLife.MaxLife += 1;
                        playerLife.Life = playerLife.MaxLife;
                        break;
                    case "Attack":
                        biteAttack.damage += damageMultiplier;
                        spinAttack.damage += damageMultiplier;
                        break;
                    case "Speed":
                        movementSpeed.AddValue(speedMultiplier);
                        addedTime += timeMultiplier;
                        break;
                    case "Size":
                        AddSize(sizeMultiplier);
                        break;
                    case "Ability":
                        cooldownReduction += abilityMultiplier;
                        break;
                }
            }

            LevelManager.Instance.AddTime(addedTime);

            if (OnPassivesLoaded != null)
                OnPassivesLoaded();
        }
		
		/// <summary>
		/// Returns a bucketed label for the player's distance from the left wall as a fraction of
		/// the distance between the walls. Example: walls 100 apart and the player 60 from the left
		/// wall gives 0.6, which returns "&lt; 75%". Both distances are unsigned, and a fraction of
		/// 1 or more returns "No progress?".
		/// </summary>
		public string getPlayerProgress()
		{
			var mapXSize = Vector2.Distance(LevelManager.Instance.leftWall.transform.position,
				LevelManager.Instance.rightWall.transform.position);
			
			var playerDistance = Vector2.Distance(cTransform.position, LevelManager.Instance.leftWall.transform.position);
			
			var playerProgress = playerDistance / mapXSize;
			
			if (playerProgress < .25f)
				return "< 25%";
			if (playerProgress < .50f)
				return "< 50%";
			if (playerProgress < .75f)
				return "< 75%";
			if (playerProgress < 1f)
				return "< 100%";
			
			return "No progress?";
		}

        /// <summary>
        /// Emotes
        /// </summary>
        public void angryEmote()
        {
            // Each emote shows its emoji following the emote transform for 2 seconds and plays its
            // clip.
            Singleton<EffectManager>.Instance.emojiAngry.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(angryEmoteSFX);
        }

        public void coolEmote()
        {
            Singleton<EffectManager>.Instance.emojiCool.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(coolEmoteSFX);
        }

        public void cryEmote()
        {
            Singleton<EffectManager>.Instance.emojiCry.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(cryEmoteSFX);
        }

        public void dissapointedEmote()
        {
            Singleton<EffectManager>.Instance.emojiDisappointed.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(dissapointedEmoteSFX);
        }

        public void droolEmote()
        {
            Singleton<EffectManager>.Instance.emojiDrool.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(droolEmoteSFX);
        }

        public void happyEmote()
        {
            Singleton<EffectManager>.Instance.emojiHappy.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(happyEmoteSFX);
        }

        public void kissEmote()
        {
            Singleton<EffectManager>.Instance.emojiKiss.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(kissEmoteSFX);
        }

        public void sadEmote()
        {
            Singleton<EffectManager>.Instance.emojiSad.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(sadEmoteSFX);
        }

        public void shockedEmote()
        {
            Singleton<EffectManager>.Instance.emojiShocked.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(shockedEmoteSFX);
        }

        public void sickEmote()
        {
            Singleton<EffectManager>.Instance.emojiSick.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(sickEmoteSFX);
        }

        public void sillyEmote()
        {
            Singleton<EffectManager>.Instance.emojiSilly.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(sillyEmoteSFX);
        }

        public void smileEmote()
        {
            Singleton<EffectManager>.Instance.emojiSmile.StartEffect(emote.gameObject, 2);
            SoundManager.PlayRandomSfx(smileEmoteSFX);
        }

        // with a chance (0-100)
        public void randomPositiveEmote(float chance)
        {
            // The integer Random.Range excludes its upper bound, so the roll is 0..99 and `<=
            // chance` passes on chance + 1 of the 100 values. For example, 33 gives 34%, and 100
            // always passes.
            var randomChance = Random.Range(0, 100);

            if (randomChance <= chance)
            {
                var emoteType = Random.Range(0, 100);

                // Rolls 66..99 smile (34%), 33..65 happy (33%) and 0..32 cool (33%).
                if (emoteType >= 66)
                    smileEmote();
                else if (emoteType >= 33)
                    happyEmote();
                else
                    coolEmote();
            }
        }

        // with a chance (0-100)
        public void randomNegativeEmote(float chance)
        {
            var randomChance = Random.Range(0, 100);

            if (randomChance <= chance)
            {
                var emoteType = Random.Range(0, 100);

                // Four buckets of 25 values each: cry, disappointed, angry and sad.
                if (emoteType >= 75)
                    cryEmote();
                else if (emoteType >= 50)
                    dissapointedEmote();
                else if (emoteType >= 25)
                    angryEmote();
                else
                    sadEmote();
            }
        }

        // with a chance (0-100)
        public void randomTeaseEmote(float chance)
        {
            var randomChance = Random.Range(0, 100);

            if (randomChance <= chance)
            {
                var emoteType = Random.Range(0, 100);

                // Four buckets of 25 values each: silly, cool, happy and drool.
                if (emoteType >= 75)
                    sillyEmote();
                else if (emoteType >= 50)
                    coolEmote();
                else if (emoteType >= 25)
                    happyEmote();
                else
                    droolEmote();
            }
        }
    }
}
