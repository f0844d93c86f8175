/*
 * Adapts creature life to the player. Life changes above MaxLife are ignored and every accepted
 * change is broadcast. Damage goes to an active shield instead of the player. Death sets the game
 * over state, logs an analytics event, freezes the player and hides the body. Ressurect reverses
 * that freeze and grants three seconds of invulnerability.
 */
using UnityEngine;
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;

namespace SolveTec
{
    public class PlayerLife : CreatureLife
    {
        public delegate void PlayerLifeChanged(float newLife);
        public static event PlayerLifeChanged OnPlayerLifeChanged;

        public delegate void PlayerDeath(Player player);
        public static event PlayerDeath OnPlayerDeath;

        /// <summary>
        /// Found in Start and read by TakeDamage, Destroyed and Ressurect.
        /// </summary>
        Player player;

        public override float Life
        {
            get
            {
                return life;
            }

            set
            {
                // Values above MaxLife are dropped rather than clamped; values at or below it,
                // including negatives, are stored.
                if (value <= MaxLife)
                {
                    life = value;

                    if (OnPlayerLifeChanged != null)
                        OnPlayerLifeChanged(life);
                }
            }
        }

        private void Start()
        {
            player = GetComponent<Player>();
        }

        public override bool TakeDamage(Attack attack, bool ignoreArmor = false, float addedDmg = 0)
        {
            // While the shield object is active it absorbs the whole attack. The player's own
            // damage handling and the emote are skipped, and true is returned.
            if (player.shieldLife.gameObject.activeInHierarchy)
            {
                player.shieldLife.TakeDamage(attack, ignoreArmor, addedDmg);

                return true;
            }

            // A chance of 33 passes on 34 of the 100 possible rolls.
            player.randomNegativeEmote(33);

            return base.TakeDamage(attack, ignoreArmor, addedDmg);
        }

        public override void Destroyed(Attack attack)
        {
            creatureDeathEffect.StartEffect(this, transform);

            // The state is set before OnPlayerDeath fires, so handlers already see GameOver.
            GameManager.State = GameState.GameOver;

            // ANALYTICS

            var mapXSize = Vector3.Distance(LevelManager.Instance.leftWall.transform.position,
                LevelManager.Instance.rightWall.transform.position);

            var distanceToRight = Vector3.Distance(transform.position, LevelManager.Instance.rightWall.transform.position);

            var playerProgress = distanceToRight / mapXSize * 100;

            // Incremented once per death.
            Singleton<GameSettings>.Instance.SamSamsGrace++;

            var eventName = "DEATH";

            var eventValues = new System.Collections.Generic.Dictionary<string, object>();

            eventValues.Add("progress", player.getPlayerProgress());
            eventValues.Add("position", player.cTransform.position);
            // Attacks without a creature are logged by the attack's own name, so attack must not
            // be null here.
            eventValues.Add("attack", attack.creature == null ? attack.name : attack.creature.name);

            AnalyticsDispatcher.LogEvent(eventName, eventValues);

            if (OnPlayerDeath != null)
                OnPlayerDeath(player);

            // With the collider off and the body kinematic, the dead player takes no further hits
            // or physics pushes.
            player.GetComponent<Collider2D>().enabled = false;

            player.cRigidBody2D.velocity = new Vector3(0, 0, 0);
            player.cRigidBody2D.isKinematic = true;

            player.body.gameObject.SetActive(false);

            creatureDeathEffect.StartEffect(this, player.cTransform);
        }

        public void Ressurect()
        {
            Debug.Log("PlayerLife.Resurrect");

            // This goes through the Life setter, so it takes effect only when MaxLife is at least
            // 3.
            Life = 3;

            player.GetComponent<Collider2D>().enabled = true;

            player.cRigidBody2D.isKinematic = false;

            player.body.gameObject.SetActive(true);

            LevelManager.Instance.AddTime(20);

            // The rest of the revival runs in the coroutine after a short wait.
            StartCoroutine(RessurectRoutine());
        }

        IEnumerator RessurectRoutine()
        {
            Debug.Log("PlayerLife.RessurectRoutine");
            // WaitForSecondsRealtime ignores Time.timeScale, so this wait finishes even if time is
            // scaled to zero. The later three-second wait is scaled.
            yield return new WaitForSecondsRealtime(.5f);

            Debug.Log("PlayerLife.RessurectRoutine AFTER wait");

            GameManager.State = GameState.Active;

            // isDamageable stays false for the three seconds that the damage blink runs.
            isDamageable = false;
            damageEffect.Blink(0, 3);

            yield return new WaitForSeconds(3);
            isDamageable = true;

            RecentlyDamaged = false;
        }
    }
}
