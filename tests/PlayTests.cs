/*
 * Drives the example's first level through a test scene host to check that quests, pickups and
 * abilities behave in play. Level resets the saved passive stats and skill flags, loads the scene
 * and returns the current player. Move and the EngineHost frame and time calls then stand in for
 * the player's swimming and the clock. Watch records Quest's static progress and completion events
 * around one action, and removes its handlers even if the action throws. Some tests add their own
 * quests, trigger areas and particle sources beside the scene's objects to reach a single rule.
 */
using System.Collections.Generic;
using System.Linq;
using ControlFreak2;
using SolveTec;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SolveTec.Tests
{
    /// <summary>Playing the example's first level: quests, pickups and abilities.</summary>
    public class PlayTests : World
    {
        /// <summary>
        /// First throws when no scene object has this name, so a renamed object fails the test here
        /// rather than later with a null.
        /// </summary>
        internal static GameObject Find(string name) { return EngineHost.SceneObjects.First(g => g.name == name); }

        /// <summary>
        /// Unity's GetComponent returns null when the object lacks the component, so a wrong type
        /// shows up as a null at first use.
        /// </summary>
        internal static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

        /// <summary>The example's first level, with these passive stats bought and these skills owned.</summary>
        internal static Player Level(string[] passives = null, params string[] skills)
        {
            // Registering the scenes comes before LoadScene, which needs Level1 to be known.
            Example.Scenes.Register();
            _ = PlayerStats.PassiveStatList;
            // Clearing the bought passives means each test starts only with the ones passed in,
            // since PlayerStats is static. Each added stat costs 1.
            PlayerStats.RemoveAllPassiveStat();
            foreach (string type in passives ?? new string[0])
                PlayerStats.AddPassiveStat(new PassiveStat { type = type, price = 1 });
            // All four skill flags are written, 0 for those not asked for, so a skill saved by an
            // earlier test does not carry over.
            foreach (string skill in new[] { "DASH", "BLASTER", "BUBBLE", "SPIN" })
                PlayerPrefs.SetInt(skill, skills.Contains(skill) ? 1 : 0);
            EngineHost.LoadScene(Example.Scenes.Level1);
            // Two frames pass after the load before Player.currentPlayer is read.
            EngineHost.Frames(2);
            return Player.currentPlayer;
        }

        /// <summary>Puts the object there and runs a few physics steps.</summary>
        internal static void Move(Component mover, Vector3 at)
        {
            mover.transform.position = at;
            // Three frames let the physics step see the new position and raise any trigger
            // contacts before the caller asserts.
            EngineHost.Frames(3);
        }

        /// <summary>Records Quest's static events while the action runs.</summary>
        static (List<Quest> progressed, List<Quest> completed) Watch(System.Action action)
        {
            var (progressed, completed) = (new List<Quest>(), new List<Quest>());
            // The delegates are kept in locals so the finally block removes the same handlers it
            // added.
            Quest.QuestProgress onProgress = progressed.Add;
            Quest.QuestComplete onComplete = completed.Add;
            Quest.OnQuestProgressed += onProgress;
            Quest.OnQuestCompleted += onComplete;
            try { action(); }
            finally
            {
                Quest.OnQuestProgressed -= onProgress;
                Quest.OnQuestCompleted -= onComplete;
            }
            return (progressed, completed);
        }

        /// <summary>
        /// Checks the scene's eat and fragment quests, their counters and banner, the fragment
        /// icons, and that a reload drops the old banner's handler.
        /// </summary>
        [Fact]
        public void Job13_Quests()
        {
            var player = Level();
            var eat = Get<QuestEat>("EatQuest");
            var fragments = Get<QuestCollect>("FragmentQuest");
            var banner = Get<QuestComplete>("QuestBanner");
            var counter1 = Get<CounterDisplay>("QuestCounter1");
            var counter2 = Get<CounterDisplay>("QuestCounter2");
            // The fragment counter starts at 3, the number of fragments still to find.
            Assert.Equal("3", counter2.counterText.text);

            var fish = Find("SmallFish1");
            var (progressed, completed) = Watch(() =>
            {
                // The player is placed 0.6 left of the fish, close enough to eat it, then on each
                // of the three fragments in turn.
                Move(player, fish.transform.position - new Vector3(0.6f, 0, 0));
                for (int i = 1; i <= 3; i++)
                    Move(player, Find("Fragment" + i).transform.position);
            });
            // Eaten by the player: one of two, the counter shows what is left.
            Assert.False(fish.activeSelf);
            Assert.Equal(1, eat.Progress);
            Assert.Equal("1", counter1.counterText.text);
            // One fish of two eaten: the counter text shows the 1 left and the fill is 1 of 2,
            // which is 0.5.
            Assert.Equal(0.5f, counter1.fillImage.fillAmount);
            Assert.Contains(eat, progressed);
            // The three fragments complete their quest once: counter and banner.
            Assert.Equal(3, fragments.Progress);
            // Only the fragment quest completes: the eat quest has made 1 step toward its goal of
            // 2.
            Assert.Equal(new Quest[] { fragments }, completed);
            Assert.False(counter2.counterText.enabled);
            Assert.True(banner.container.activeSelf);
            Assert.Equal("Find the 3 fragments", banner.questName.text);
            // The banner stays open for a time: after 2.5 seconds it is hidden again.
            EngineHost.Advance(2.5f);
            Assert.False(banner.container.activeSelf);

            // The fragment icons light up in the order they were found.
            var notification = new GameObject("FragmentNotification");
            // The notification is built inactive and its colour and images are set before
            // activating it, so the code that runs on activation finds them.
            notification.SetActive(false);
            var icons = notification.AddComponent<FragmentNotification>();
            icons.completedColor = Color.yellow;
            icons.images = Enumerable.Range(0, 3).Select(i => new GameObject("Icon" + i).AddComponent<Image>()).ToList();
            notification.SetActive(true);
            // Just after activation only the first icon has the completed colour; half a second
            // later all three have it.
            Assert.Equal(Color.yellow, icons.images[0].color);
            Assert.NotEqual(Color.yellow, icons.images[2].color);
            EngineHost.Advance(0.5f);
            Assert.All(icons.images, image => Assert.Equal(Color.yellow, image.color));

            // The level reloaded: the old banner no longer listens.
            EngineHost.LoadScene(Example.Scenes.Level1);
            // One frame after the reload, the old banner must no longer be a handler of Quest's
            // static completion event.
            EngineHost.Frame();
            Assert.DoesNotContain(Handlers(typeof(Quest), "OnQuestCompleted"), h => h.Target == (object)banner);
        }

        /// <summary>
        /// Touches each pickup in the level, then a particle pulled onto the player.
        /// </summary>
        [Fact]
        public void Job14_Pickups()
        {
            // A fragment: gone, and OnCollected heard by the fragment quest.
            var player = Level();
            Move(player, Find("Fragment1").transform.position);
            Assert.False(Find("Fragment1").activeSelf);
            // Collecting the fragment moves the scene's fragment quest by one.
            Assert.Equal(1, Get<QuestCollect>("FragmentQuest").Progress);

            // Lifeup heals by 1, no higher than the maximum of 3.
            player.playerLife.Life = 2.5f;
            // Life 2.5 plus 1 would be 3.5, and the maximum of 3 caps it.
            Move(player, Find("Lifeup").transform.position);
            Assert.Equal(3, player.playerLife.Life);
            Assert.False(Find("Lifeup").activeSelf);

            // Speedup: +2 speed for 3 seconds, with a trail on the player.
            Assert.Equal(3, player.movementSpeed.GetValue());
            Move(player, Find("Speedup").transform.position);
            // Speed goes from 3 to 5; an active EffectTrail child of the player marks the boost.
            Assert.Equal(5, player.movementSpeed.GetValue());
            Assert.Contains(EngineHost.SceneObjects, g => g.activeSelf && g.transform.parent == player.transform && g.GetComponent<EffectTrail>() != null);
            // After 3.2 seconds, just past the 3 second boost, the speed is back to 3 and no
            // active EffectTrail is left in the scene.
            EngineHost.Advance(3.2f);
            Assert.Equal(3, player.movementSpeed.GetValue());
            Assert.DoesNotContain(EngineHost.SceneObjects, g => g.activeSelf && g.GetComponent<EffectTrail>() != null);

            // Timeup: 15 more seconds.
            Move(player, Find("Timeup").transform.position);
            // 135 is the level's time reading once the pickup has added its 15 seconds.
            Assert.Equal(135, LevelManager.Instance.GetTime());

            // A still particle pulled onto the player scores a point.
            var source = new GameObject("Sparkles");
            // The source stays inactive while it is set up: no play on awake, and collision
            // messages turned on.
            source.SetActive(false);
            source.transform.position = player.transform.position + new Vector3(0, 4, 0);
            var ps = source.AddComponent<ParticleSystem>();
            var (main, collision) = (ps.main, ps.collision);
            main.playOnAwake = false;
            main.startSize = 0.2f;
            collision.enabled = collision.sendCollisionMessages = true;
            var attraction = source.AddComponent<ParticleAttraction>();
            (attraction.target, attraction.speed) = (player.transform, 20);
            source.SetActive(true);
            // One still particle with 5 seconds of life is placed by hand 4 units above the
            // player; only ParticleAttraction can move it.
            ps.SetParticles(new[] { new ParticleSystem.Particle { position = source.transform.position, remainingLifetime = 5, startLifetime = 5 } }, 1);
            int score = player.GetScore();
            // At speed 20 the 4 units are crossed well within the 30 frames; the particle is gone
            // and the score is one higher.
            EngineHost.Frames(30);
            Assert.Equal(0, ps.particleCount);
            Assert.Equal(score + 1, player.GetScore());
        }

        /// <summary>
        /// The quest gets its own object named after its type; untilComplete is set after
        /// AddComponent, so only code that runs later sees the goal.
        /// </summary>
        static T NewQuest<T>(float untilComplete) where T : Quest
        {
            var quest = new GameObject(typeof(T).Name).AddComponent<T>();
            quest.untilComplete = untilComplete;
            return quest;
        }

        /// <summary>A trigger area away from the level's things.</summary>
        static T Area<T>(float x) where T : Component
        {
            // Each area is a 2 by 2 trigger at height 25; the x values used, -20 to -50, are 10
            // apart, so no two areas overlap.
            var go = new GameObject("Area" + x);
            go.transform.position = new Vector3(x, 25, 0);
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(2, 2);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Tests each quest type on its own, with quests made for the test, apart from the scene's.
        /// </summary>
        [Fact]
        public void QuestsCountByTheirOwnRules()
        {
            // Time: a step per whole second; the goal completes it only within the limit.
            var inTime = NewQuest<QuestTime>(10);
            var late = NewQuest<QuestTime>(2);
            EngineHost.Advance(4.5f);
            Assert.Equal(4, late.Progress);
            Assert.Equal("Time expired", late.QuestObjective());
            // With a 10 second limit and 4 seconds gone, "6 seconds left"; the 2 second quest has
            // run past its limit.
            Assert.Equal("6 seconds left", inTime.QuestObjective());
            new GameObject("Goal").AddComponent<GoalArea>().GoalCompleted = true;
            Assert.True(inTime.IsCompleted);
            Assert.False(late.IsCompleted);

            // The level is loaded only after the time quests are checked.
            var player = Level();
            var sharkBite = Find("Shark").GetComponentInChildren<BiteAttack>();
            var eat = NewQuest<QuestEat>(5);
            var eliminate = NewQuest<QuestEliminate>(5);
            var damage = NewQuest<QuestDamage>(5);
            damage.damagedBy = "Spin";
            var size = NewQuest<QuestSize>(2);
            var collect = NewQuest<QuestCollect>(1);
            // One frame passes after the quests are added and before they are used.
            EngineHost.Frame();
            Destructible Target()
            {
                var target = new GameObject("Target").AddComponent<Destructible>();
                // Each target takes bite damage with no wait between hits, and its destroyed and
                // damaged events feed the eat, eliminate and damage quests.
                target.armorType = DamageType.Bite;
                target.damageInterval = 0;
                target.OnDestroyed.AddListener(eat.OnTargetDestroyed);
                target.OnDestroyed.AddListener(eliminate.OnTargetDestroyed);
                target.OnDamaged.AddListener(damage.OnTargetDamaged);
                return target;
            }
            var (progressed, completed) = Watch(() =>
            {
                // Eat counts the player's kills only; eliminate counts every kill.
                Target().TakeDamage(sharkBite);
                // The shark's kill moves only eliminate; the player's kill moves both, so eat is 1
                // and eliminate 2.
                Target().TakeDamage(player.biteAttack);
                // Damage counts hits (not kills) by the named attack only.
                var tough = Target();
                // With life 5 the tough target survives both hits, so only the damage quest
                // counts, once, for the spin hit.
                tough.Life = 5;
                tough.TakeDamage(player.biteAttack);
                tough.TakeDamage(player.spinAttack);
                // Size: a step per score change, completing once and then no longer counting.
                for (int i = 0; i < 3; i++)
                    player.AddScore(1);
                // Collect counts on past its goal but completes once.
                collect.CheckCollectable(Get<Collectable>("Fragment1"), Vector3.zero);
                // With a goal of 1 the collect quest completes on the first fragment and still
                // counts the second, giving progress 2.
                collect.CheckCollectable(Get<Collectable>("Fragment2"), Vector3.zero);
            });
            Assert.Equal(1, eat.Progress);
            // Eat's goal is 5 with 1 done, hence "4 left".
            Assert.Equal("4 left", eat.QuestObjective());
            Assert.Equal(2, eliminate.Progress);
            Assert.Equal(1, damage.Progress);
            Assert.Equal(2, size.Progress);
            Assert.Equal(2, collect.Progress);
            // Size, with a goal of 2, completes on its second score change and stops there, so it
            // reports two progress events. It and collect are the only quests to complete, in that
            // order.
            Assert.Equal(new Quest[] { size, collect }, completed);
            Assert.Equal(2, progressed.Count(q => q == size));

            // Area: any body entering. Multi-area: an area only marks itself visited until all are.
            var single = Area<QuestArea>(-20);
            // The multi-area quest needs both linked areas; its own goal is 0.
            var multi = NewQuest<QuestMultiArea>(0);
            var first = Area<QuestArea>(-30);
            var second = Area<QuestArea>(-40);
            multi.areaQuests = new List<QuestArea> { first, second };
            first.multiAreaQuest = second.multiAreaQuest = multi;
            // Object to area: only its key.
            var dock = Area<QuestObjectToArea>(-50);
            // The pearl is a light physics body with no gravity, so it stays where Move puts it.
            var key = new GameObject("Pearl");
            key.AddComponent<Rigidbody2D>().gravityScale = 0;
            key.AddComponent<CircleCollider2D>().radius = 0.3f;
            dock.key = key;

            Move(player, single.transform.position);
            Assert.True(single.IsCompleted);
            Move(player, first.transform.position);
            // Entering the first linked area only marks it visited; entering the second, the last
            // unvisited, completes it.
            Assert.True(first.isVisited && !first.IsCompleted);
            Move(player, second.transform.position);
            Assert.True(second.IsCompleted);
            Move(player, dock.transform.position);
            // The player entering the dock does not complete it; the pearl set as its key does.
            Assert.False(dock.IsCompleted);
            Move(key.transform, dock.transform.position);
            Assert.True(dock.IsCompleted);
        }

        /// <summary>
        /// Buys and owns the dash, then checks the ability button, its cooldown display and the
        /// other three abilities.
        /// </summary>
        [Fact]
        public void Job16_Abilities()
        {
            var player = Level(new[] { "DASH" }, "DASH");
            var button = Find("AbilityButton");
            var cooldown = button.GetComponent<AbilityCooldown>();
            var gui = button.GetComponent<AbilityGUI>();
            Assert.True(button.activeSelf);
            var used = new List<AbilityCooldown>();
            cooldown.OnAbilityActivated.AddListener(used.Add);
            // The cooldown image starts full, meaning the ability is ready.
            Assert.Equal(1, gui.cooldownImage.fillAmount);

            // The button dashes the player along its facing and empties the charge.
            button.GetComponent<TouchButton>().Press();
            // The press is read on the next frame: one activation and a velocity above 10 along x.
            EngineHost.Frame();
            Assert.Single(used);
            Assert.True(player.cRigidBody2D.velocity.x > 10);
            Assert.False(gui.available);
            Assert.Equal(gui.unavailableColor, gui.cooldownImage.color);
            EngineHost.Advance(2.5f);
            // Midway through the refill the image is about half full; after 3 more seconds the
            // ability is available again.
            Assert.InRange(gui.cooldownImage.fillAmount, 0.45f, 0.55f);
            EngineHost.Advance(3);
            Assert.True(gui.available);
            Assert.Equal(gui.availableColor, gui.cooldownImage.color);

            // The other skills, through the same cooldown.
            T Use<T>(GameObject target = null) where T : Ability
            {
                // Each ability is a new instance with a 1 second cooldown, put in the button's
                // slot, with a second waited so it has charge before use.
                var ability = ScriptableObject.CreateInstance<T>();
                ability.cooldown = 1;
                cooldown.activeAbility = ability;
                EngineHost.Advance(1);
                if (target != null)
                    player.transform.position = target.transform.position - new Vector3(2, 0, 0);
                cooldown.UseAbility();
                EngineHost.Frame();
                return ability;
            }
            var fish = Find("SmallFish2");
            Use<BlasterAbility>(fish);
            Assert.True(player.blaster.ps.isPlaying);
            // The blaster's particles play and the small fish 2 units away is gone.
            Assert.False(fish.activeSelf);
            Use<BubbleAbility>();
            Assert.True(player.shieldLife.gameObject.activeSelf);
            Assert.Equal(8, player.shieldLife.Life);
            Use<SpinAbility>();
            Assert.True(player.spinAttack.gameObject.activeSelf);
            // The spin attack is active after use and inactive again after 1.1 seconds.
            EngineHost.Advance(1.1f);
            Assert.False(player.spinAttack.gameObject.activeSelf);
            // Four activations: the dash plus blaster, bubble and spin.
            Assert.Equal(4, used.Count);
        }

        /// <summary>
        /// Checks how passive tiers set the stored uses and the cooldown, and how the use interval
        /// and charge limit uses.
        /// </summary>
        [Fact]
        public void AbilityChargeUsesIntervalAndPassives()
        {
            // Three "DASH" tiers pick the third dash (3 uses); two "Ability" passives cut 14%.
            Level(new[] { "DASH", "DASH", "DASH", "Ability", "Ability" }, "DASH");
            // The three "DASH" entries each add a passive stat with type "DASH".
            var cooldown = Get<AbilityCooldown>("AbilityButton");
            Assert.Equal(3, cooldown.activeAbility.useCount);
            Assert.Equal(4.3f, cooldown.GetCooldown(), 3);
            // The total is the three stored uses times the 4.3 cooldown: 3 × 4.3 = 12.9.
            Assert.Equal(12.9f, cooldown.GetTotalCooldownTime(), 3);
            EngineHost.Advance(15);
            // After 15 seconds the charge sits just above 12.9, not 15, so the stored charge is
            // capped near the total.
            Assert.InRange(cooldown.charge, 12.9f, 12.95f);

            int uses = 0;
            cooldown.OnAbilityActivated.AddListener(c => uses++);
            cooldown.UseAbility();
            cooldown.UseAbility();
            Assert.Equal(1, uses);                  // the interval holds the second use
            for (int i = 0; i < 3; i++)
            {
                // Calls 0.6 seconds apart pass the interval; the first two succeed, and after
                // three uses have spent 3 × 4.3 = 12.9 the third call finds too little charge.
                EngineHost.Advance(0.6f);
                cooldown.UseAbility();
            }
            Assert.Equal(3, uses);                  // three stored uses, then no charge left
            Assert.True(cooldown.charge < cooldown.GetCooldown());

            // The button is hidden without the passive, or without the skill.
            Level(null, "DASH");
            // Level is loaded again for each case, which resets the passives and skill flags
            // before the button is checked.
            Assert.False(Find("AbilityButton").activeSelf);
            Level(new[] { "DASH" });
            Assert.False(Find("AbilityButton").activeSelf);
        }
    }
}
