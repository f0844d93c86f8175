/*
 * Builds level pieces and bosses by hand inside the level each test starts, then drives them with
 * damage calls and engine time and checks the game's reaction through their fields. Each test
 * begins from the fresh world the base class prepares. It steps time with EngineHost.Frame, Frames
 * and Advance, so the order of building, activating and stepping matters: a root is filled while
 * inactive and only then activated. The builders at the end share one pattern. Obj makes an
 * inactive root or a child under a parent, and Add puts a component on it. The boss builders
 * connect the life events to the boss handlers before they activate the root.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static SolveTec.Tests.CombatTests;

namespace SolveTec.Tests
{
    /// <summary>
    /// Spawning, bosses and the level's reacting objects, built into the example's level scene as
    /// the editor holds them (built inactive, fields filled, then activated).
    /// </summary>
    public class WorldReactsTests : World
    {
        /// <summary>
        /// Layer masks with bit n set for layer n. They are the layers that vents, triggers,
        /// consumers and mine blasts react to.
        /// </summary>
        const int PlayerMask = 1 << Example.Scenes.PlayerLayer, CreatureMask = 1 << Example.Scenes.CreatureLayer;

        [Fact]
        public void Job18_Spawning()
        {
            var player = StartLevel();
            // A sleeping creature wakes, once, when its spawn point comes into view.
            var fish = AI("SmallFish2");
            // The fish is switched off before the spawn point gets it, so only the point can wake
            // it.
            fish.gameObject.SetActive(false);
            var point = Add<SpawnPoint>("SpawnPoint", null, 40, 30);
            point.gameObject.AddComponent<SpriteRenderer>();
            point.ai = fish;
            point.gameObject.SetActive(true);
            // At (40, 30) the point is out of view, so one frame must leave the fish asleep.
            EngineHost.Frame();
            Assert.False(fish.gameObject.activeSelf);
            // Moving the point to (12, 3) brings it into view, and the next frame wakes the fish
            // with a push.
            point.transform.position = new Vector3(12, 3, 0);
            EngineHost.Frame();
            var pushed = fish.cRigidBody2D.velocity;
            Assert.True(fish.gameObject.activeSelf && pushed.magnitude > 0);
            // A second SpawnAI call must not launch the fish again, so its velocity stays as first
            // pushed.
            point.SpawnAI();
            Assert.Equal(pushed, fish.cRigidBody2D.velocity);
            // Once eaten it is gone, and its spawn point removes itself when next seen.
            fish.GetComponent<CreatureLife>().TakeDamage(Hit(player, 5));
            EngineHost.Frame();
            // Unity's overloaded == reports a destroyed object as null, which is how the eaten
            // fish is seen to be gone.
            Assert.True(fish == null);
            // With its creature gone, SpawnAI makes the point remove itself, checked the same way
            // after a frame.
            point.SpawnAI();
            EngineHost.Frame();
            Assert.True(point == null);

            // A spawner keeps at most maxCreatures alive, until stopped.
            var minnow = EngineHost.CreatePrefab("Minnow");
            // Gravity is off so a launched minnow keeps its push, and BossLife gives each minnow 2
            // life with Bite armour.
            minnow.AddComponent<Rigidbody2D>().gravityScale = 0;
            minnow.AddComponent<CircleCollider2D>();
            minnow.AddComponent<CreatureAI>();
            BossLife(minnow, 2);
            var spawn = ScriptableObject.CreateInstance<SpawnCreature>();
            spawn.objectToSpawn = minnow;
            // A range of 1 to 1 pins the launch force, so every spawn is pushed the same.
            spawn.spawnForce = new MinMaxRange { rangeStart = 1, rangeEnd = 1 };
            var spawner = Spawner(null);
            spawner.spawnEvents.Add(spawn);
            spawner.spawnTime = 1;
            spawner.maxCreatures = 2;
            spawner.gameObject.SetActive(true);
            spawner.StartSpawning();
            // At one spawn per second, 3.5 seconds would allow more than two, so a count of 2
            // shows the maxCreatures cap holding.
            EngineHost.Advance(3.5f);
            var minnows = Live<CreatureAI>().Where(ai => ai.name.StartsWith("Minnow")).ToList();
            Assert.Equal(2, minnows.Count);
            // An eaten minnow goes back to its pool and is launched again whole.
            var eaten = minnows[0].GetComponent<CreatureLife>();
            // Two damage equals the minnow's full life, yet it ends deactivated rather than
            // destroyed, which keeps it in the pool.
            eaten.TakeDamage(Hit(player, 2));
            Assert.False(eaten.gameObject.activeSelf);
            // One second later the spawner reuses that same object, restored to its full life of
            // 2.
            EngineHost.Advance(1);
            Assert.True(eaten.gameObject.activeSelf);
            Assert.Equal(2, eaten.Life);
            // After StopSpawning, one minnow is switched off by hand. Two more seconds must not
            // replace it, leaving one active minnow.
            spawner.StopSpawning();
            minnows[0].gameObject.SetActive(false);
            EngineHost.Advance(2);
            Assert.Single(Live<CreatureAI>(), ai => ai.name.StartsWith("Minnow"));

            // Mines one at a time: the fuse ticks, the blast hurts the player, the next is launched.
            var mine = EngineHost.CreatePrefab("Mine");
            mine.AddComponent<Rigidbody2D>().gravityScale = 0;
            mine.AddComponent<CircleCollider2D>().radius = 0.3f;
            // The fuse burns for 2 ticks, and its blast is a 1-damage Area attack aimed only at
            // the player layer.
            var fuse = mine.AddComponent<MineLife>();
            fuse.attack = mine.AddComponent<Attack>();
            fuse.attack.damage = 1;
            fuse.attack.attackType = DamageType.Area;
            fuse.attack.attackHitEffect = Singleton<EffectManager>.Instance.attackSmall;
            fuse.ticks = 2;
            fuse.blastLayers = PlayerMask;
            // The spawner sits at (12, 2) with a fixed force of 1.
            var single = Mines(null, 12, 2, mine);
            single.onlyOneActiveMine = true;
            single.gameObject.SetActive(true);
            // Activation launches the first mine at once, and mines are matched to this spawner by
            // their mineSpawner field.
            var first = Live<MineLife>().Single(m => m.mineSpawner == single);
            Assert.True(first.GetComponent<Rigidbody2D>().velocity.y > 0);
            // Within 1.1 s the two ticks run out and the mine is destroyed. Its blast costs the
            // player 1 life, and exactly one new mine from this spawner is then live.
            EngineHost.Advance(1.1f);
            Assert.True(first == null);
            Assert.Equal(2, player.playerLife.Life);
            Assert.Single(Live<MineLife>(), m => m.mineSpawner == single);
        }

        [Fact]
        public void Job19_Duartz()
        {
            var player = StartLevel();
            // Duartz starts with 15 life; its damage event feeds the boss intro's life bar.
            var d = BuildDuartz(player);
            var life = d.GetComponent<CreatureLife>();
            // The first hit starts the encounter; after the intro, the first phase.
            var hit = Hit(player, 1);
            // Any hit starts the encounter: the walls go up and the cover comes off.
            life.TakeDamage(hit);
            Assert.True(d.encounterStarted && d.walls.activeSelf && !d.cover.activeSelf);
            // 4.5 s covers the intro. After it, the spawner, the bubbles and the intro's visual
            // element are all on.
            EngineHost.Advance(4.5f);
            Assert.True(d.creatureSpawner.isSpawning && d.bubbles.activeSelf && d.bossIntro.visualElement.activeSelf);
            // The hit of 1 leaves 14 of 15 life, so the bar shows 14/15, compared to three decimal
            // places.
            Assert.Equal(14f / 15, d.bossIntro.lifebarFillingImg.fillAmount, 3);

            // Into its shell when life falls to 10 (not at 11), again at 5.
            hit.damage = 3;
            life.TakeDamage(hit);
            Assert.True(d.currentPhase == Phase.First && d.creatureSpawner.isSpawning);
            hit.damage = 1;
            // One more damage reaches 10. That starts the second phase: spawning stops and the
            // mouth collider is enabled.
            life.TakeDamage(hit);
            Assert.True(d.currentPhase == Phase.Second && !d.creatureSpawner.isSpawning && d.mouthCollider.enabled);
            // About a second later the drain is shown.
            EngineHost.Advance(1.1f);
            Assert.True(d.drain.activeSelf);
            // Five damage takes life from 10 to 5, the third phase, and the next five reaches 0.
            hit.damage = 5;
            life.TakeDamage(hit);
            Assert.Equal(Phase.Third, d.currentPhase);
            life.TakeDamage(hit);
            // At 0 the destroyed event calls OnDeath, which ends the encounter, hides the bubbles
            // and completes the level's achievement.
            Assert.True(d.encounterEnded && !d.bubbles.activeSelf);
            Assert.True(LevelManager.Instance.level.achievement.IsCompleted());
        }

        [Fact]
        public void Job19_Kessler()
        {
            var player = StartLevel();
            var k = BuildKessler();
            int started = 0;
            // Counts how often onEncounterStarted fires.
            k.onEncounterStarted.AddListener(() => started++);
            // The player in the arena starts it, once.
            var arena = Add<OnEnterTrigger>("Arena", null, 10, 0);
            arena.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            arena.collisionLayers = PlayerMask;
            arena.OnEnter = new UnityEvent();
            arena.OnEnter.AddListener(k.StartEncounter);
            arena.gameObject.SetActive(true);
            // Three frames give physics time to report the player's overlap with the zone.
            EngineHost.Frames(3);
            Assert.Equal(1, started);
            // A direct second call must not fire the event again.
            k.StartEncounter();
            Assert.Equal(1, started);
            Assert.True(k.leftClaw.enabled && k.forceMan.isActive);

            // Phases start when life falls to 10 and to 5; each lowers the force field for a while.
            var phases = new List<Phase>();
            // The CreatureLife holds 100 and passes each attack through OnAttacked to
            // Kessler.TakeDamage, which counts down totalLife 15. The steps are 15, 10.1, 10, 5.1
            // and 5, so the phase changes exactly when life reaches 10 and when it reaches 5.
            foreach (float damage in new[] { 4.9f, 0.1f, 4.9f, 0.1f })
            {
                k.life.TakeDamage(Hit(player, damage));
                phases.Add(k.currentPhase);
            }
            Assert.Equal(new[] { Phase.First, Phase.Second, Phase.Second, Phase.Third }, phases);
            // In the third phase the extra spawner runs, the force field is off and the animator
            // runs faster than normal speed.
            Assert.True(k.thirdPhaseCreatureSpawner.isSpawning && !k.forceMan.isActive && k.animator.speed > 1);
            // shieldDuration is 2, so after 2.1 s spawning stops and the field is back.
            EngineHost.Advance(2.1f);
            Assert.True(!k.thirdPhaseCreatureSpawner.isSpawning && k.forceMan.isActive);

            // Five more damage brings the count to 0, which drops the invisible wall.
            k.life.TakeDamage(Hit(player, 5));
            Assert.False(k.invisibleWall.activeSelf);
            // Defeated once: a later hit changes nothing.
            k.life.TakeDamage(Hit(player, 5));
            // The Defeated trigger is recorded once, so the extra hit did nothing.
            Assert.Single(k.animator.TriggerLog, "Defeated");
            Assert.True(LevelManager.Instance.level.achievement.IsCompleted());
        }

        [Fact]
        public void Job19_Salman()
        {
            var player = StartLevel();
            var s = BuildSalman(player);
            // The encounter is started twice, but the EncounterStarted trigger must be recorded
            // once.
            s.StartEncounter();
            s.StartEncounter();
            Assert.Single(s.animator.TriggerLog, "EncounterStarted");
            Assert.True(s.enterWalls.activeSelf);
            // Hits before the fight count but start no phase; phases at 6 and 3.
            s.head.TakeDamage(Hit(player, 4));
            Assert.Equal(Phase.First, s.currentPhase);
            s.ActivateCreature();
            // 0.6 s after ActivateCreature the fight is on. The body is unlocked and handed to
            // physics.
            EngineHost.Advance(0.6f);
            Assert.True(s.fightStarted && !s.ai.actionLocked && !s.ai.cRigidBody2D.isKinematic);
            // One hit (5 to 4) now brings in the second phase that was held back.
            s.head.TakeDamage(Hit(player, 1));
            Assert.Equal(Phase.Second, s.currentPhase);
            // Two damage (4 to 2) passes 3: the third phase locks the creature's actions.
            s.head.TakeDamage(Hit(player, 2));
            Assert.True(s.currentPhase == Phase.Third && s.ai.actionLocked);
            // Two more reach 0. The exit walls drop, the head is hidden and the body stays locked.
            s.head.TakeDamage(Hit(player, 2));
            Assert.True(!s.exitWalls.activeSelf && !s.head.gameObject.activeSelf && s.ai.actionLocked);
            Assert.True(LevelManager.Instance.level.achievement.IsCompleted());
        }

        [Fact]
        public void Job19_Viciouz()
        {
            var player = StartLevel();
            var go = Obj("Viciouz", 60, 0);
            var v = go.AddComponent<Viciouz>();
            v.ai = AI("Shark");
            v.ai.actionLocked = true;
            v.animator = go.AddComponent<Animator>();
            v.mouth = Add<CircleCollider2D>("Mouth", go);
            v.sleepObject = Obj("Sleep", 0, 0, go, false);
            v.viciouzObject = Obj("Shape", 0, 0, go, false);
            v.bossIntro = Intro();
            v.spawnPositions = new List<Transform>();
            v.leftWall = LevelManager.Instance.leftWall;
            // ViciouzLife with 3 life and Bite armour. Its damage and destroyed events are
            // connected to the boss by hand.
            var life = go.AddComponent<ViciouzLife>();
            life.MaxLife = life.Life = 3;
            life.armorType = DamageType.Bite;
            life.damageInterval = 0;
            life.OnDamaged.AddListener(x => v.OnDamaged());
            life.OnDestroyed.AddListener(x => v.EndEncounter());
            go.SetActive(true);

            // Started twice, the StartEncounter trigger must still appear once, and
            // ActivateCreature unlocks the shark.
            v.StartEncounter();
            v.StartEncounter();
            v.ActivateCreature();
            Assert.Single(v.animator.TriggerLog, "StartEncounter");
            Assert.True(v.viciouzObject.activeSelf && !v.ai.actionLocked);
            // A hit (one life, whatever the damage) puts it to sleep for sleepDuration.
            var hit = Hit(player, 5);
            // Five damage still costs only one life, 3 to 2.
            life.TakeDamage(hit);
            Assert.Equal(2, life.Life);
            Assert.True(v.isSleeping && !v.mouth.enabled && v.ai.actionLocked);
            // 5.1 s outlasts the sleep, so the mouth and the creature's actions come back.
            EngineHost.Advance(5.1f);
            Assert.True(!v.isSleeping && v.mouth.enabled && !v.ai.actionLocked);

            // Two more hits reach 0, and OnDestroyed calls EndEncounter.
            life.TakeDamage(hit);
            life.TakeDamage(hit);
            Assert.True(v.encounterEnded && v.ai.actionLocked);
            Assert.True(LevelManager.Instance.level.achievement.IsCompleted());
        }

        [Fact]
        public void Job20_WorldReacts()
        {
            var player = StartLevel();
            // The rock is on the creature layer and the pebble on layer 0, which is outside every
            // mask used here.
            Rigidbody2D rock = Body("Rock", 14, -3, Example.Scenes.CreatureLayer), pebble = Body("Pebble", 20, -3, 0);
            // A vent blasts what lies in its cone, not what is beside it.
            var vent = Vent(null, 10, -3);
            // With cooldown 0.5 and blastOnce, exactly one blast falls in 0.6 s.
            vent.cooldown = 0.5f;
            vent.blastOnce = true;
            int blasts = 0;
            vent.OnBlast = new UnityEvent();
            vent.OnBlast.AddListener(() => blasts++);
            vent.gameObject.SetActive(true);
            EngineHost.Advance(0.6f);
            Assert.Equal(1, blasts);
            Assert.True(player.cRigidBody2D.velocity.y > 1);
            Assert.Equal(0, rock.velocity.magnitude);

            // A mouth swallows the bodies of its layers.
            var consumer = Add<Consumer>("Mouth", null, 30, -10);
            consumer.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            consumer.layers = CreatureMask;
            consumer.gameObject.SetActive(true);
            EngineHost.Frame();
            rock.transform.position = pebble.transform.position = new Vector3(30, -10, 0);
            EngineHost.Frames(3);
            // Only the creature-layer rock is swallowed and deactivated; the layer-0 pebble stays
            // active.
            Assert.Equal(new[] { rock }, consumer.consumedBodies);
            Assert.True(!rock.gameObject.activeSelf && pebble.gameObject.activeSelf);

            // A creature's death drops its items where it died.
            var turtle = Find("Turtle").GetComponent<CreatureLife>();
            var items = turtle.gameObject.AddComponent<ItemContainer>();
            items.items = new List<GameObject> { EngineHost.CreatePrefab("Coin") };
            // Killing the turtle fires OnDestroyed, which drops its one coin. Single also proves
            // that only one coin exists.
            turtle.OnDestroyed.AddListener(items.DropItems);
            turtle.TakeDamage(player.biteAttack, true, 1);
            Assert.Equal(turtle.transform.position, EngineHost.SceneObjects.Single(g => g.name.StartsWith("Coin")).transform.position);

            // A quest wall unlocks when the game pauses, then crumbles at the player's touch.
            var wall = Body("QuestWall", 13, 0, 0);
            wall.isKinematic = true;
            var quest = wall.gameObject.AddComponent<QuestWall>();
            quest.body = wall;
            quest.gameManagerEvents = true;
            quest.openEffects = Obj("Effects", 0, 0, wall.gameObject, false);
            quest.spriteRenderers = new List<SpriteRenderer>();
            quest.OnQuestWallOpened = new UnityEvent();
            int opened = 0;
            quest.OnQuestWallOpened.AddListener(() => opened++);
            // On the first pass the wall is still locked, so the touch leaves it kinematic. The
            // pause and resume at the end of that pass unlock it, so on the second pass the touch
            // makes it crumble and lose kinematic.
            foreach (bool paused in new[] { false, true })
            {
                EngineHost.Frames(3);
                Assert.Equal(paused, !quest.isLocked);
                // At x 12.6 the player's body meets the wall at 13.
                player.transform.position = new Vector3(12.6f, 0, 0);
                EngineHost.Frames(3);
                Assert.Equal(paused, !wall.isKinematic);
                // The player steps back before the next pass so the next touch is a fresh one.
                player.transform.position = new Vector3(10, 0, 0);
                GameManager.State = GameState.Paused;
                GameManager.State = GameState.Active;
            }
            Assert.True(quest.openEffects.activeSelf);
            // The opened event fires once across both passes.
            Assert.Equal(1, opened);
            // A wall that is gone no longer listens.
            Object.Destroy(quest.gameObject);
            EngineHost.Frame();
            Assert.DoesNotContain(Handlers(typeof(GameManager), "OnStateChanged"), h => h.Target == (object)quest);
        }

        // ---------------- builders ----------------

        static Duartz BuildDuartz(Player player)
        {
            // Duartz at (30, 0) with 15 life. Damage and death are connected before activation.
            var go = Obj("Duartz", 30, 0);
            var d = go.AddComponent<Duartz>();
            d.creatureSpawner = Spawner(go);
            d.mouthCollider = Add<CircleCollider2D>("Mouth", go);
            d.consumer = Add<Consumer>("Consumer", go);
            d.walls = Obj("Walls", 0, 0, go, false);
            d.drain = Obj("Drain", 0, 0, go, false);
            d.cover = Obj("Cover", 0, 0, go);
            d.bubbles = Obj("Bubbles", 0, 0, go);
            d.player = player;
            d.echinidaes = new List<Echinidae>();
            d.tongueColliders = new List<Collider2D>();
            // All four positions point at the boss's own transform.
            d.pearlPosition = d.tongue = d.shellPosition = d.outPosition = go.transform;
            d.pearlBody = Add<Rigidbody2D>("Pearl", go);
            d.animator = d.algaeAnimator = go.AddComponent<Animator>();
            d.shellDuration = 1;
            // The mine spawner is switched off, and spawnTime 100 keeps mines out of the test.
            d.mineSpawner = Mines(go, 0, 0, null);
            d.mineSpawner.gameObject.SetActive(false);
            d.mineSpawner.spawnTime = 100;
            d.attack = player.biteAttack;
            d.bossIntro = Intro();
            // This connection is what makes the life bar track the damage.
            d.onDuarteDamaged = new BossDamagedEvent();
            d.onDuarteDamaged.AddListener(d.bossIntro.UpdateLife);
            var life = BossLife(go, 15);
            life.OnDamaged.AddListener(d.OnDamaged);
            life.OnDestroyed.AddListener(x => d.OnDeath());
            go.SetActive(true);
            return d;
        }

        static Kessler BuildKessler()
        {
            // The encounter counts down totalLife 15. The CreatureLife holds 100, above that
            // count, and passes each attack through OnAttacked.
            var go = Obj("Kessler", 30, 0);
            var k = go.AddComponent<Kessler>();
            k.totalLife = 15;
            k.leftClaw = Add<CircleCollider2D>("LeftClaw", go);
            k.rightClaw = Add<CircleCollider2D>("RightClaw", go);
            // Both claws start disabled; the encounter is expected to enable the left one.
            k.leftClaw.enabled = k.rightClaw.enabled = false;
            k.animator = go.AddComponent<Animator>();
            k.invisibleWall = Obj("Wall", 0, 0, go);
            k.intro = Intro();
            k.forceMan = Vent(go, 0, 0);
            // The force field starts off and is switched on by the encounter.
            k.forceMan.isActive = false;
            k.secondPhaseCreatureSpawner = Spawner(go);
            k.thirdPhaseCreatureSpawner = Spawner(go);
            k.shieldDuration = 2;
            k.onEncounterStarted = new UnityEvent();
            k.life = BossLife(go, 100);
            k.life.OnAttacked.AddListener(k.TakeDamage);
            go.SetActive(true);
            return k;
        }

        static Salman BuildSalman(Player player)
        {
            // Salman counts down totalLife 9 from hits on its head. The head, tail and fin each
            // hold 100.
            var go = Obj("Salman", 30, 0);
            var s = go.AddComponent<Salman>();
            s.totalLife = 9;
            s.ai = Add<CreatureAI>("Body", go);
            // The body starts kinematic and locked until the fight begins.
            s.ai.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            s.ai.actionLocked = true;
            s.animator = go.AddComponent<Animator>();
            s.enterWalls = Obj("EnterWalls", 0, 0, go, false);
            s.exitWalls = Obj("ExitWalls", 0, 0, go);
            s.covers = new List<GameObject> { Obj("Cover", 0, 0, go) };
            s.coverEffects = new List<GameObject>();
            s.forceManipulators = new List<ForceManipulator>();
            s.deathEffect = player.playerLife.creatureDeathEffect;
            s.head = BossLife(s.ai.gameObject, 100);
            s.head.OnAttacked.AddListener(s.TakeDamage);
            s.tail = BossLife(Obj("Tail", 0, 0, go), 100);
            s.fin = BossLife(Obj("Fin", 0, 0, go), 100);
            s.intro = Intro();
            go.SetActive(true);
            return s;
        }

        static BossIntro Intro()
        {
            // Add builds the root inactive, so the UI children are filled in first and the intro
            // is activated last.
            var intro = Add<BossIntro>("BossIntro");
            var go = intro.gameObject;
            intro.bossIconBackgroundImg = Ui<Image>(go);
            intro.bossIconFillingImg = Ui<Image>(go);
            intro.lifebarFillingImg = Ui<Image>(go);
            intro.lifebarBackgroundImg = Ui<Image>(go);
            intro.introText = Ui<TextMeshProUGUI>(go);
            intro.iconPos = go.transform;
            intro.visualElement = Obj("Visual", 0, 0, go);
            go.SetActive(true);
            return intro;
        }

        static T Ui<T>(GameObject parent) where T : Component
        {
            // The RectTransform is added before the UI component so that the component sits on a
            // UI-style object.
            var go = Obj(typeof(T).Name, 0, 0, parent);
            go.AddComponent<RectTransform>();
            return go.AddComponent<T>();
        }

        static CreatureLife BossLife(GameObject go, float life)
        {
            // Bite armour matches the Bite attacks that Hit makes, and damageInterval 0 lets the
            // tests land hits back to back.
            var destructible = go.AddComponent<CreatureLife>();
            destructible.MaxLife = destructible.Life = life;
            destructible.armorType = DamageType.Bite;
            destructible.damageInterval = 0;
            return destructible;
        }

        static Attack Hit(Player player, float damage)
        {
            // Each call makes a new active object holding a Bite attack, owned by the player.
            var attack = new GameObject("Hit").AddComponent<Attack>();
            attack.creature = player;
            attack.damage = damage;
            attack.attackType = DamageType.Bite;
            return attack;
        }

        static CreatureSpawner Spawner(GameObject parent)
        {
            // A spawner at (30, 20) with an empty event list. Tests add events and timing
            // themselves.
            var spawner = Add<CreatureSpawner>("Spawner", parent, 30, 20);
            spawner.spawnEvents = new List<SpawnEvent>();
            return spawner;
        }

        static MineSpawner Mines(GameObject parent, float x, float y, GameObject mine)
        {
            var spawner = Add<MineSpawner>("MineSpawner", parent, x, y);
            spawner.force = new MinMaxRange { rangeStart = 1, rangeEnd = 1 };
            spawner.mine = mine;
            return spawner;
        }

        static ForceManipulator Vent(GameObject parent, float x, float y)
        {
            var vent = Add<ForceManipulator>("Vent", parent, x, y);
            // Fixed force 10, a 30° cone of radius 6, and pulses every 0.1 s. It hits players and
            // creatures, and the 5 s cooldown is overridden where a test needs it.
            vent.force = new MinMaxRange { rangeStart = 10, rangeEnd = 10 };
            vent.cooldown = 5;
            vent.pressureDuration = 0.1f;
            vent.forcePulseInterval = 0.1f;
            vent.angle = 30;
            vent.radius = 6;
            vent.targetMasks = PlayerMask | CreatureMask;
            return vent;
        }

        static Rigidbody2D Body(string name, float x, float y, int layer)
        {
            // Unlike the other builders, a body is activated at once: a gravity-free circle of
            // radius 0.5 on the given layer.
            var body = Add<Rigidbody2D>(name, null, x, y);
            body.gameObject.layer = layer;
            body.gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
            body.gravityScale = 0;
            body.gameObject.SetActive(true);
            return body;
        }

        static List<T> Live<T>() where T : Component
        {
            // FindObjectsOfType returns active objects only, so switched-off pool members are not
            // counted.
            return Object.FindObjectsOfType<T>().ToList();
        }

        static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component
        {
            return Obj(name, x, y, parent).AddComponent<T>();
        }

        // A root object is built inactive.
        static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, bool active = true)
        {
            // A root stays inactive so the caller can fill its fields before activation. A child
            // takes the active state it is asked for.
            var go = new GameObject(name);
            if (parent == null)
                go.SetActive(false);
            else
            {
                go.transform.SetParent(parent.transform, false);
                go.SetActive(active);
            }
            // For a root, localPosition is also its world position.
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }
    }
}
