/*
 * Tests the level's combat rules end to end: each test calls StartLevel to load a fresh Level1 and
 * take Player.currentPlayer, moves creatures by name with Place, then lets the game's own update
 * loop run through EngineHost.Frame, Frames or Advance before reading the results. Bites, shields,
 * deaths, scoring and AI states are observed only through component fields and static state such
 * as GameManager.State, Time.timeScale and the recorded Analytics.Events. Die is a shared step
 * that kills the player with a shark bite, checks for game over and then parks the shark far away,
 * so later steps in the same test are not bitten again.
 */
using System.Collections.Generic;
using System.Linq;
using ControlFreak2;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace SolveTec.Tests
{
    /// <summary>
    /// Swimming, eating, getting hurt, resurrecting, creatures thinking, and the rules under them,
    /// in the example's level scene.
    /// </summary>
    public class CombatTests : World
    {
        [Fact]
        public void Job07_Swim()
        {
            var player = StartLevel();
            // The on-screen joystick; Hold keeps the given direction pressed until Hold is called
            // again.
            var stick = Object.FindObjectOfType<TouchJoystick>();
            stick.Hold(new Vector2(0, 1));
            EngineHost.Frame();
            // Speed after a single frame is the size of one stroke; the cooldown check below
            // compares against it.
            float stroke = player.cRigidBody2D.velocity.magnitude;
            // The player turns so that its right axis points along the stick direction, here
            // straight up.
            Near(new Vector3(0, 1, 0), player.transform.right);
            Assert.True(stroke > 0);
            // Within the cooldown no new stroke: the water slows it.
            EngineHost.Frames(5);
            Assert.True(player.cRigidBody2D.velocity.magnitude < stroke);
            EngineHost.Advance(1);
            // After a second the player has risen above y 1, and x has stayed within 0.01 of 10,
            // so a straight-up stroke gives no sideways drift.
            Assert.True(player.transform.position.y > 1 && Mathf.Abs(player.transform.position.x - 10) < 0.01f);
            // Facing up leaves the y scale positive; compare the negative y scale once it faces
            // down-left.
            Assert.True(player.transform.localScale.y > 0);

            stick.Hold(new Vector2(-1, -1));
            EngineHost.Advance(0.5f);
            // The stick (-1, -1) becomes the unit direction (-0.707, -0.707), which the right axis
            // must match to within 0.01.
            Near(new Vector3(-1, -1, 0).normalized, player.transform.right);
            // Turned into the left half, the player is expected to have a negative y scale.
            Assert.True(player.transform.localScale.y < 0);
            Assert.True(player.cRigidBody2D.velocity.x < 0 && player.cRigidBody2D.velocity.y < 0);
        }

        [Fact]
        public void Job08_EatAndGrow()
        {
            var player = StartLevel();
            // Life starts at 2 so that the extra life from growing is visible as 3 at the end.
            player.playerLife.Life = 2;
            var fish = Find("SmallFish1").GetComponent<CreatureLife>();
            int deaths = 0;
            // Counts OnDestroyed calls, so a fish that died twice or not at all would fail the
            // check below.
            fish.OnDestroyed.AddListener(d => deaths++);
            // Every death effect in use, and none may be added: the fish dies all the same.
            fish.creatureDeathEffect.GetPool().canGrow = false;
            // A lighter fish swims into the player's bite.
            Place("SmallFish1", 11, 0);
            EngineHost.Advance(0.1f);
            Assert.False(fish.gameObject.activeSelf);
            Assert.Equal(1, deaths);
            // The first fish is worth 5 with no combo bonus, and 5 is below the first cap, so the
            // size level stays 0.
            Assert.Equal(5, player.GetScore());
            Assert.Equal(0, player.GetSizeLevel());

            // The next one within 2 s scores +1 and passes the first cap (10): the player grows.
            Place("SmallFish2", 11, 0);
            EngineHost.Advance(0.1f);
            // 5 + 5 for the second fish + 1 combo bonus = 11, which is past the cap of 10.
            Assert.Equal(11, player.GetScore());
            Assert.Equal(1, player.GetSizeLevel());
            // Size level 1 sets the x scale to 1.25; Player_ComboAndLevelCaps expects 1.5 at level
            // 2.
            Assert.Equal(1.25f, player.transform.localScale.x, 3);
            Assert.Equal(3, player.playerLife.Life);
        }

        [Fact]
        public void Job09_HurtShieldDie()
        {
            var player = StartLevel();
            var life = player.playerLife;
            // The blink count is recorded first, so an increase shows that the damage effect ran
            // for this bite.
            var blink = life.damageEffect.blinkCount;
            // The shark (mass 4) bites the player (about 1.2) from behind.
            Place("Shark", 8.8f, 0);
            EngineHost.Advance(0.1f);
            // A single bite takes the player's life down to 2.
            Assert.Equal(2, life.Life);
            Assert.True(life.damageEffect.blinkCount > blink);
            EngineHost.Advance(0.5f);
            // The shark stays in place, yet after another 0.5 s life is still 2: the repeat bite
            // falls inside the damage interval that TakeDamage_ArmourRecentDamageAndIgnoreArmor
            // shows ending by 1.1 s.
            Assert.Equal(2, life.Life);

            // The shield loses 2 at once (its first tick), then takes the bites instead.
            player.shieldLife.ActivateShield(20);
            EngineHost.Advance(0.5f);
            Assert.Equal(2, life.Life);
            // From 20 the shield has lost 2 on its first tick plus what the bites took, which
            // leaves it below 18.
            Assert.True(player.shieldLife.Life < 18);

            // The shield is switched off so that Die's bite reaches the player's own life.
            player.shieldLife.gameObject.SetActive(false);
            Die(player);
            // Game over stops the game clock.
            Assert.Equal(0, Time.timeScale);
            // Single needs exactly one DEATH event; its parameters name the attacker by object
            // name and give the progress as a bucket, here the lowest.
            var death = Analytics.Events.Single(e => e.name == "DEATH").parameters;
            Assert.Equal("Shark", death["attack"]);
            Assert.Equal("< 25%", death["progress"]);
            // A dead player has its body hidden, its rigidbody made kinematic and its collider
            // disabled.
            Assert.False(player.body.activeSelf);
            Assert.True(player.cRigidBody2D.isKinematic);
            Assert.False(player.GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void Job10_ResurrectOrRetry()
        {
            var player = StartLevel();
            Die(player);
            var buttons = Object.FindObjectOfType<ButtonController>();
            var settings = Singleton<GameSettings>.Instance;
            int insufficient = 0;
            // The handler is removed right after the call, so the static event does not keep
            // counting in later steps.
            GameSettings.InsufficientEvolves counter = () => insufficient++;
            GameSettings.OnInsufficientEvolves += counter;
            settings.EvolvePoints = 0;
            // With 0 evolve points, Resurrect raises OnInsufficientEvolves once, logs no RESURECT
            // event and leaves life at 0.
            buttons.Resurrect();
            GameSettings.OnInsufficientEvolves -= counter;
            Assert.Equal(1, insufficient);
            Assert.DoesNotContain(Analytics.Events, e => e.name == "RESURECT");
            Assert.Equal(0, player.playerLife.Life);

            settings.EvolvePoints = 2;
            float time = LevelManager.Instance.GetTime();
            // With 2 points, one is spent, life is restored to 3 and 20 s are added to the level
            // time.
            buttons.Resurrect();
            Assert.Equal(1, settings.EvolvePoints);
            Assert.Equal(3, player.playerLife.Life);
            Assert.Equal(time + 20, LevelManager.Instance.GetTime());
            Assert.True(player.body.activeSelf);
            // Right after resurrecting the state is still GameOver; it turns Active by 0.55 s.
            Assert.Equal(GameState.GameOver, GameManager.State);
            EngineHost.Advance(0.55f);
            Assert.Equal(GameState.Active, GameManager.State);
            // The resurrected player cannot be damaged at 0.55 s but can be again by 3.65 s, which
            // puts the protection at about 3 s.
            Assert.False(player.playerLife.isDamageable);
            EngineHost.Advance(3.1f);
            Assert.True(player.playerLife.isDamageable);

            buttons.Retry();
            EngineHost.Frame();
            // Retry reloads the level within one frame: the old player compares equal to null, and
            // a new one is current.
            Assert.True(player == null);
            Assert.NotNull(Player.currentPlayer);

            // GameSettings is fetched again after the reload instead of reusing the earlier
            // reference.
            settings = Singleton<GameSettings>.Instance;
            settings.RetryLeft = 1;
            player = Player.currentPlayer;
            // With one retry left, AfterRetryAdShown refills RetryLeft to retryPerAd and, within
            // two frames, restarts the level, so the player taken before is gone.
            Object.FindObjectOfType<ButtonController>().AfterRetryAdShown();
            EngineHost.Frames(2);
            Assert.Equal(settings.retryPerAd, settings.RetryLeft);
            Assert.True(player == null);
        }

        [Fact]
        public void Job17_CreaturesThink()
        {
            var player = StartLevel();
            // The fish called stuck is used only in the wall check at the end.
            CreatureAI fish = AI("SmallFish1"), turtle = AI("Turtle"), shark = AI("Shark"), stuck = AI("SmallFish2");
            Place("SmallFish1", 14, 2);   // lighter than the player: flees
            Place("Turtle", 8, 4);        // heavier: chases
            Place("Shark", 10, -5);       // hunts the player
            EngineHost.Advance(0.6f);
            // After 0.6 s each creature is in the state given by its weight relative to the
            // player, and every one has the player as its target.
            foreach (var (ai, state) in new[] { (fish, CreatureState.Fleeing), (turtle, CreatureState.Seeking), (shark, CreatureState.Seeking) })
            {
                Assert.Equal(state, ai.GetState());
                Assert.Same(player, ai.targetCreature);
            }
            float away = Vector3.Distance(fish.transform.position, player.transform.position);
            EngineHost.Advance(1);
            // Fleeing carries the small fish farther from the player within a second.
            Assert.True(Vector3.Distance(fish.transform.position, player.transform.position) > away);

            // Out of sight, each goes back to idle when its 4 s of seeking or fleeing are spent.
            player.transform.position = new Vector3(60, 25, 0);
            // 2 s after the player leaves sight the fish is still fleeing; after a further 3.5 s
            // (5.5 s in all) all three are idle, which fits a 4 s limit.
            EngineHost.Advance(2);
            Assert.Equal(CreatureState.Fleeing, fish.GetState());
            EngineHost.Advance(3.5f);
            Assert.All(new[] { fish, turtle, shark }, ai => Assert.Equal(CreatureState.Idle, ai.GetState()));

            // The whale chases the lighter player (unhurt here) and pulls it in; when its time is
            // spent it goes back to idle.
            var whale = AI("Whale");
            // The player is made undamageable so the whale can pull it without killing it.
            player.playerLife.isDamageable = false;
            // Rotated 180 degrees, the whale at x 64 faces -x, toward the player at x 60.
            Place("Whale", 64, 25, 180);
            EngineHost.Advance(1);
            Assert.Equal(CreatureState.Seeking, whale.GetState());
            float pulled = 0;
            // The for-loop's iterator runs EngineHost.Frame after each body, so 120 frames are
            // sampled and the largest x speed is kept; a positive value means the player was
            // pulled toward the whale, which lies at greater x.
            for (int i = 0; i < 120; i++, EngineHost.Frame())
                pulled = Mathf.Max(pulled, player.cRigidBody2D.velocity.x);
            Assert.True(pulled > 0);
            // Moving the player to x 20 takes it out of the whale's reach; 5 s later the whale is
            // idle.
            player.transform.position = new Vector3(20, 25, 0);
            EngineHost.Advance(5);
            Assert.Equal(CreatureState.Idle, whale.GetState());

            // Facing a wall for longer than stuckDuration, it turns about.
            Place("SmallFish2", 1.5f, 10, 180);
            // The stuck time is set beyond stuckDuration directly, so a single idle-behaviour call
            // is enough to trigger the turn.
            stuck.stuckTime = 2.5f;
            stuck.idleBehavior.ExecuteBehavior();
            // The fish placed facing -x now faces +x, and its stuck time is reset to 0.
            Near(Vector3.right, stuck.transform.right);
            Assert.Equal(0, stuck.stuckTime);
        }

        [Fact]
        public void BiteAttack_HurtsOnlyLighterOrSizeIgnoring()
        {
            var player = StartLevel();
            var bite = player.biteAttack;
            var turtle = Find("Turtle").GetComponent<CreatureLife>();
            var turtleCollider = turtle.GetComponent<Collider2D>();
            // The turtle is heavier than the player, so the bite leaves its life at 2.
            bite.DealBiteDamage(turtleCollider);
            Assert.Equal(2, turtle.Life);
            turtle.cRigidbody2D.mass = player.cRigidBody2D.mass;
            // Equal mass still does no damage: the target must be strictly lighter.
            bite.DealBiteDamage(turtleCollider);
            Assert.Equal(2, turtle.Life);
            turtle.ignoreSize = true;
            bite.DealBiteDamage(turtleCollider);
            // ignoreSize on the target lets the bite through: 2 becomes 1.
            Assert.Equal(1, turtle.Life);
            turtle.ignoreSize = false;
            // RecentlyDamaged is cleared, so the next bite is not blocked by the damage interval.
            turtle.RecentlyDamaged = false;
            bite.sizeDoesMatter = false;
            // With sizeDoesMatter off on the attack, the heavier turtle is bitten from 1 to 0 and
            // is deactivated.
            bite.DealBiteDamage(turtleCollider);
            Assert.False(turtle.gameObject.activeSelf);
            bite.sizeDoesMatter = true;

            var fish = Find("SmallFish1").GetComponent<CreatureLife>();
            bite.DealBiteDamage(fish.GetComponent<Collider2D>());
            // A lighter fish dies from a single bite.
            Assert.False(fish.gameObject.activeSelf);

            // Something that is not a creature is bitten only when it ignores size.
            var crate = new GameObject("Crate");
            var crateCollider = crate.AddComponent<CircleCollider2D>();
            var box = crate.AddComponent<Destructible>();
            // The crate's armour is of the Bite type, so it is size and not armour that decides
            // the two bites below.
            box.armorType = DamageType.Bite;
            bite.DealBiteDamage(crateCollider);
            Assert.True(crate.activeSelf);
            box.ignoreSize = true;
            bite.DealBiteDamage(crateCollider);
            Assert.False(crate.activeSelf);
        }

        [Fact]
        public void TakeDamage_ArmourRecentDamageAndIgnoreArmor()
        {
            var player = StartLevel();
            var target = new GameObject("Target").AddComponent<Destructible>();
            // MaxLife and Life are both set to 5.
            target.MaxLife = target.Life = 5;
            target.armorType = DamageType.Bite;
            int attacked = 0, damaged = 0, destroyed = 0;
            target.OnAttacked.AddListener(a => attacked++);
            target.OnDamaged.AddListener(d => damaged++);
            target.OnDestroyed.AddListener(d => destroyed++);

            Assert.False(target.TakeDamage(player.blaster));      // an Area attack on Bite armour
            // Bite damage on Bite armour gets through: 5 becomes 4, and the attacker is recorded.
            Assert.True(target.TakeDamage(player.biteAttack));
            Assert.Equal(4, target.Life);
            Assert.Same(player.biteAttack, target.lastAttacker);
            Assert.True(target.RecentlyDamaged);
            Assert.False(target.TakeDamage(player.biteAttack));   // within damageInterval
            // With the extra arguments (true, 1), the blaster gets past both the Bite armour and
            // the damage interval and takes 2, from 4 to 2.
            Assert.True(target.TakeDamage(player.blaster, true, 1));
            Assert.Equal(2, target.Life);
            // Only the two hits that landed raised OnAttacked and OnDamaged; the two rejected
            // calls raised nothing.
            Assert.Equal((2, 2, 0), (attacked, damaged, destroyed));

            // After 1.1 s the damage interval is over, so only isDamageable can block the next
            // bite.
            EngineHost.Advance(1.1f);
            target.isDamageable = false;
            Assert.False(target.TakeDamage(player.biteAttack));
            target.isDamageable = true;
            target.Life = 1;
            Assert.True(target.TakeDamage(player.biteAttack));
            // The killing bite counts as attacked and destroyed, but not as damaged: damaged stays
            // at 2.
            Assert.Equal((3, 2, 1), (attacked, damaged, destroyed));
            Assert.False(target.gameObject.activeSelf);
        }

        [Fact]
        public void Player_ComboAndLevelCaps()
        {
            var player = StartLevel();
            // Life starts at 1, so each size level's extra life shows up, until MaxLife stops it
            // at 3.
            player.playerLife.Life = 1;
            var scores = new List<int>();
            foreach (int i in Enumerable.Range(0, 5))
            {
                player.AddScore(5);
                scores.Add(player.GetScore());
            }
            // +1, +2, +3, then the bonus stays at +3; caps at 10 and 25.
            Assert.Equal(new[] { 5, 11, 18, 26, 34 }, scores);
            Assert.Equal(2, player.GetSizeLevel());
            Assert.Equal(1.5f, player.transform.localScale.x, 3);
            Assert.Equal(3, player.playerLife.Life);

            // After 2 s the combo is over: no bonus. The third cap (45) is passed.
            EngineHost.Advance(2.2f);
            Assert.False(player.isCombo);
            // 34 + 11 = 45, exactly the third cap, and that is enough for level 3.
            player.AddScore(11);
            Assert.Equal(45, player.GetScore());
            Assert.Equal(3, player.GetSizeLevel());
            Assert.Equal(3, player.playerLife.Life);   // not above MaxLife
        }

        // ---------------- helpers ----------------

        internal static Player StartLevel()
        {
            // A fixed seed makes the creatures' random choices repeat from run to run.
            EngineHost.Seed(1);
            Example.Scenes.Register();
            EngineHost.LoadScene(Example.Scenes.Level1);
            // Two frames run before Player.currentPlayer is read.
            EngineHost.Frames(2);
            return Player.currentPlayer;
        }

        internal static CreatureAI AI(string name)
        {
            return Find(name).GetComponent<CreatureAI>();
        }

        internal static GameObject Find(string name)
        {
            // First throws when no scene object has that name, and when there are duplicates the
            // first one found is used.
            return EngineHost.SceneObjects.First(g => g.name == name);
        }

        internal static void Place(string name, float x, float y, float angle = 0)
        {
            var t = Find(name).transform;
            t.position = new Vector3(x, y, 0);
            // Rotation is about z only, so an angle of 180 makes the object face -x.
            t.rotation = Quaternion.Euler(0, 0, angle);
        }

        /// <summary>The shark bites the player at 1 life.</summary>
        static void Die(Player player)
        {
            // Life 1 makes one bite fatal; the shark is put 1.2 behind the player, the same gap as
            // in Job09.
            player.playerLife.Life = 1;
            Place("Shark", player.transform.position.x - 1.2f, player.transform.position.y);
            EngineHost.Advance(0.2f);
            Assert.Equal(GameState.GameOver, GameManager.State);
            // The shark is moved out of reach, so a later resurrection is not bitten straight
            // away.
            Place("Shark", 80, 14);
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // Vectors count as equal within a distance of 0.01; the message prints both with two
            // decimals.
            Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + " got " + actual);
        }
    }
}
