/*
 * Tracks one ability's cooldown as a stored charge that refills over time and can hold several
 * uses at once. Start picks the ability variant from the player's passive stats and hides the
 * object if a required stat or skill is missing. SetCooldownReduction runs whenever Player raises
 * OnPassivesLoaded and refills the charge, while LateUpdate refills it frame by frame. UseAbility
 * spends one cooldown's worth of charge, fires the ability and its event, and blocks reuse until
 * the ability's interval has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec {
    public class AbilityCooldown : MonoBehaviour {
        public Ability activeAbility;
        public AbilityGUI abilityGui;
        public List<Ability> abilities;
        /// <summary>
        /// False while IntervalRoutine is running, so uses are spaced by the ability's interval
        /// even when enough charge is stored.
        /// </summary>
        private bool ready = true;
        private bool isCharging = false;

        public float cooldownReduction = 0;
        public float addedUseCounts = 0;
        /// <summary>
        /// Seconds of stored charge, from 0 up to about GetTotalCooldownTime; each use costs one
        /// GetCooldown.
        /// </summary>
        public float charge = 0;
        public float useCountLeft = 0;

        public bool passiveStatRequired = true;
        public bool skillRequired = true;

        public AbilityActivatedEvent OnAbilityActivated;
        public UnityEvent OnCooldownReady;

        private void Awake () {
            Player.OnPassivesLoaded += SetCooldownReduction;
        }
        void OnDestroy () {
            Player.OnPassivesLoaded -= SetCooldownReduction;
        }
        private void LateUpdate () {
            // Charge stops growing once it reaches the total, though one frame's delta can push it
            // slightly past.
            if (charge < GetTotalCooldownTime()) {
                charge += Time.deltaTime;
            }
        }
        void Start () {
            // One passive stat for this skill gives index 0, two give index 1, and none gives -1,
            // which is clamped to 0 below when no stat is required.
            int abilityIndex = PlayerStats.GetPassiveStats(activeAbility.skillName).Count - 1;
            if (passiveStatRequired && 0 > abilityIndex) {
                gameObject.SetActive(false);
                return;
            }
            if (skillRequired && !Singleton<GameSettings>.Instance.HasAbility(activeAbility.skillName)) {
                gameObject.SetActive(false);
                return;
            }
            abilityIndex = abilityIndex > 0 ? abilityIndex : 0;
            if (abilities != null && abilities[abilityIndex] != null) {
                activeAbility = abilities[abilityIndex];
                abilityGui.iconImage.sprite = activeAbility.sprite;
            }
        }

        public void SetCooldownReduction () {
            // The player's reduction is a fraction of the base cooldown, e.g. cooldown 10 and
            // reduction 0.2 give 2 seconds off; the charge then starts full.
            this.cooldownReduction = this.activeAbility.cooldown * Player.currentPlayer.cooldownReduction;
            charge = GetTotalCooldownTime();
        }

        public float GetCooldown () {
            return activeAbility.cooldown - cooldownReduction;
        }

        public float GetTotalCooldownTime () {
            // The charge pool holds useCount uses: an effective cooldown of 8 with useCount 3
            // gives 24 seconds, allowing three uses in a row.
            return (GetCooldown()) * activeAbility.useCount;
        }

        public void UseAbility () {
            if (ready && charge >= GetCooldown()) {
                charge -= GetCooldown();
                abilityGui.available = false;
                abilityGui.cooldownImage.color = abilityGui.unavailableColor;
                activeAbility.Activate(Player.currentPlayer);
                if (OnAbilityActivated != null)
                    OnAbilityActivated.Invoke(this);
                StartCoroutine(IntervalRoutine(activeAbility.interval));
            }
        }
        public IEnumerator IntervalRoutine (float time) {
            ready = false;
            yield return new WaitForSeconds(time);
            ready = true;
        }
    }
}
