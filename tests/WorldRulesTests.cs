/*
 * Exercises more level objects and Viciouz's teleports. Each piece is built on an inactive root,
 * filled, then started with Start, which activates it and runs two frames. Part gives a piece a
 * gravity-free body and circle collider, kinematic and trigger when asked. Root and Child build
 * the hierarchy. Logged turns UnityEvents into entries in the log list, which tests compare in
 * order. Where a piece lies in the level matters: pieces far out at x 60 behave as off screen. The
 * tests move actors onto zones to drive triggers.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static SolveTec.Tests.CombatTests;

namespace SolveTec.Tests
{
    /// <summary>
    /// The level's reacting objects (job 20) and Viciouz's teleports (job 19), built into the
    /// example's level as the editor holds them: built inactive, fields filled, then activated.
    /// </summary>
    public class WorldRulesTests : World
    {
        const int PlayerMask = 1 << Example.Scenes.PlayerLayer, CreatureMask = 1 << Example.Scenes.CreatureLayer;
        /// <summary>
        /// xUnit builds a new test class instance for each test, so the log starts empty in every
        /// test.
        /// </summary>
        readonly List<string> log = new List<string>();

        [Fact]
        public void Job20_StonesUrchinsAndPearl()
        {
            var player = StartLevel();
            var turtle = Find("Turtle").GetComponent<CreatureLife>();
            // The turtle is made kinematic at (18, -5) so it stays put as a target.
            turtle.GetComponent<Rigidbody2D>().isKinematic = true;
            Place("Turtle", 18, -5);
            // An urchin sticks to a creature, not to the player, and drops when its host dies.
            var urchin = Urchin(10, 0.3f, false);
            Assert.False(urchin.body.isKinematic);
            // Placed on the turtle, two frames later it is stuck (kinematic) and plays its stick
            // sound.
            urchin.transform.position = V(18.5f, -4.5f);
            EngineHost.Frames(2);
            Assert.True(urchin.body.isKinematic && urchin.stickSFX.isPlaying);

            // A slow stone doesn't hurt; a fast one hurts, for the player.
            var stone = Part<StoneCollision>("Stone", 15, -5, 0.5f);
            var body = stone.GetComponent<Rigidbody2D>();
            stone.gameObject.AddComponent<SpriteRenderer>();
            stone.source = stone.gameObject.AddComponent<AudioSource>();
            stone.damageDirectionEffect = Child(stone.gameObject, "Heading", false).transform;
            stone.damage = 2;
            stone.attackType = DamageType.Stone;
            stone.attackHitEffect = Singleton<EffectManager>.Instance.attackSmall;
            Start(stone);
            // At 3 units/s it reaches the turtle 3 units away within the second, but too slowly to
            // hurt. The turtle's life stays 2.
            body.velocity = new Vector2(3, 0);
            EngineHost.Advance(1);
            Assert.Equal(2, turtle.Life);
            // Leftwards, just across the seam where angles wrap (180 against -179).
            stone.transform.position = V(22, -4.9f);
            // From 4 units right of the turtle at 12 units/s, it hits within 0.5 s and kills it;
            // the score of 10 is checked.
            body.velocity = new Vector2(-12, 0);
            EngineHost.Advance(0.5f);
            Assert.True(!turtle.gameObject.activeSelf && player.GetScore() == 10);
            // The host's death frees the urchin and makes it not sticky. 1.1 s later, past
            // timeUntilSticky 1, it is sticky again.
            Assert.True(!urchin.body.isKinematic && !urchin.sticky);
            EngineHost.Advance(1.1f);
            Assert.True(urchin.sticky);

            // A drop zone lets its urchins fall one by one when the player (not a creature) enters.
            Echinidae[] ceiling = { Urchin(40, 5, true), Urchin(42, 5, true) };
            var drop = Part<EchinidaeDrop>("DropZone", 40, -5, 1, true);
            drop.collisionLayers = PlayerMask;
            drop.echinidaes = ceiling.ToList();
            Start(drop);
            // A fish in the zone must leave the first urchin stuck; the player entering frees it.
            foreach (var name in new[] { "SmallFish1", "Player" })
            {
                Place(name, 40, -5);
                EngineHost.Frames(3);
                Assert.Equal(name != "Player", ceiling[0].body.isKinematic);
            }
            // Only the first urchin falls at once. The second falls a second later.
            Assert.Equal(new[] { false, true }, ceiling.Select(u => u.body.isKinematic));
            EngineHost.Advance(1);
            Assert.False(ceiling[1].body.isKinematic);

            // The pearl rides on the player (slowing it), is flung off at speed and docks in the clam.
            var pearl = Part<PearlAttach>("Pearl", 44, -8, 0.3f);
            pearl.tag = "Pearl";
            pearl.cRigidBody2D = pearl.GetComponent<Rigidbody2D>();
            pearl.pearlCollider = pearl.GetComponent<CircleCollider2D>();
            // The clam is a kinematic trigger at x 49, 5 units right of the pearl.
            var clam = Part<ClamBehaviour>("Clam", 49, -8, 0.5f, true);
            clam.animator = clam.gameObject.AddComponent<Animator>();
            clam.pearlTransform = Child(clam.gameObject, "Shell", true).transform;
            clam.pearlTransform.localPosition = V(0, 0.5f);
            Start(pearl);
            Start(clam);
            EngineHost.Advance(0.6f);
            // The speed is recorded before the grab so the 50 slowdown and its removal can be
            // checked.
            int speed = player.movementSpeed.GetValue();
            Place("Player", 44, -8);
            EngineHost.Frames(3);
            // On grab, the pearl keeps the player, turns off its collider and sets the animator's
            // IsGrabbing.
            Assert.True(pearl.player == player && !pearl.pearlCollider.enabled && player.animator.GetBool("IsGrabbing"));
            Assert.Equal(speed - 50, player.movementSpeed.GetValue());
            Place("Player", 45, -8);
            EngineHost.Frame();
            // The riding pearl follows the player exactly to (45, -8).
            Assert.Equal(V(45, -8), pearl.transform.position);
            // A speed of 30 flings the pearl off with half the player's velocity, and the slowdown
            // is removed.
            player.cRigidBody2D.velocity = new Vector2(30, 0);
            EngineHost.Frame();
            Assert.True(pearl.player == null && pearl.pearlCollider.enabled && speed == player.movementSpeed.GetValue());
            Assert.Equal(player.cRigidBody2D.velocity / 2, pearl.cRigidBody2D.velocity);
            // At 15 units/s, 0.3 s covers 4.5 units from x 45, enough to reach the clam at 49. It
            // docks kinematic, and the clam gets its Has Pearl trigger.
            EngineHost.Advance(0.3f);
            Assert.True(pearl.cRigidBody2D.isKinematic && clam.animator.TriggerLog.Contains("Has Pearl"));
            EngineHost.Advance(1.1f);
            // After 1.1 s more, the pearl rests at the shell child, 0.5 above the clam.
            Assert.Equal(clam.pearlTransform.position, pearl.transform.position);
        }

        [Fact]
        public void Job20_CoralCrystalAndImpacts()
        {
            var player = StartLevel();
            // A coral switched off keeps its vent still; on, it streams and blasts; off again, it stops.
            var vent = Root("Coral", 10, -3).AddComponent<ForceManipulator>();
            vent.cooldown = 0.5f;
            vent.OnBlast = Logged("blast");
            var go = vent.gameObject;
            var stream = go.AddComponent<ParticleSystem>();
            var coral = go.AddComponent<InteractiveCoral>();
            coral.particleController = go.AddComponent<ParticleController>();
            coral.particleController.particles = new List<ParticleSystem> { stream };
            coral.forceManipulator = vent;
            coral.source = go.AddComponent<AudioSource>();
            // The coral starts off, so its vent must stay still until Activate.
            coral.startActive = false;
            Start(coral);
            // i = 0: off, no blast and no stream, then Activate. i = 1: one blast within 0.7 s
            // (cooldown 0.5), emission 5 and sound playing, then Deactivate. i = 2: off again with
            // the log still at 1. (i + 1) / 2 gives 0, 1, 1.
            for (int i = 0; i < 3; i++)
            {
                bool on = i == 1;
                EngineHost.Advance(0.7f);
                Assert.Equal((i + 1) / 2, log.Count);
                Assert.True((stream.emission.rateOverTime.constant == 5) == on && coral.source.isPlaying == on);
                if (on)
                    coral.Deactivate();
                else if (i == 0)
                    coral.Activate();
            }

            // A crystal lights once (repeats ignored), ticks slowly then fast for its time, then goes out.
            var crystal = Root("Crystal", 20, 5).AddComponent<Crystal>();
            crystal.spriteRenderer = crystal.gameObject.AddComponent<SpriteRenderer>();
            crystal.activationEffect = Singleton<EffectManager>.Instance.attackSmall;
            crystal.activatedSFX = Clip("tick");
            crystal.activeStateDuration = 2;
            Start(crystal);
            crystal.ActivateCrystal();
            crystal.ActivateCrystal();
            // OneShots records the clips played through the sound manager's sfx source. Its count
            // of this clip counts the ticks.
            var ticks = SoundManager.Instance.sfxSource.OneShots;
            EngineHost.Advance(2.4f);
            Assert.True(crystal.isActive);
            Assert.Equal(4, ticks.Count(c => c == crystal.activatedSFX));   // lit, 1 s, 1.5 s, 2 s
            // After 3.0 s in all, the crystal is out and one more tick has been played.
            EngineHost.Advance(0.6f);
            Assert.False(crystal.isActive);
            Assert.Equal(5, ticks.Count(c => c == crystal.activatedSFX));

            // A resting body, once let go, freezes off screen and moves on when seen again.
            var release = Part<ActivateRigidbody>("Rock", 14, -5, 0.5f);
            var rock = release.GetComponent<Rigidbody2D>();
            rock.isKinematic = true;
            release.gameObject.AddComponent<SpriteRenderer>();
            release.OnActivated = Logged("released");
            Start(release);
            // Layer 11 is named Object so that the released body can be checked to land on layer
            // 11.
            EngineHost.SetLayerName(11, "Object");
            release.ActivateBody();
            Assert.True(log.Last() == "released" && !rock.isKinematic && rock.gameObject.layer == 11);
            rock.velocity = new Vector2(0, -2);
            // At x 60 the rock is off screen. Two frames freeze it, kinematic with zero velocity,
            // and its -2 speed comes back once it is at x 14 again.
            rock.transform.position = V(60, -5);
            EngineHost.Frames(2);
            Assert.True(rock.isKinematic && rock.velocity == Vector2.zero);
            rock.transform.position = V(14, -5);
            EngineHost.Frame();
            Assert.True(!rock.isKinematic && rock.velocity == new Vector2(0, -2));

            // A boulder's slow knock does nothing; a hard one on a ledge bursts, shakes and ends it.
            var ledge = Root("Ledge", 20, -5);
            ledge.layer = Example.Scenes.ObstacleLayer;
            ledge.AddComponent<BoxCollider2D>();
            ledge.SetActive(true);
            // The boulder's right edge is at 19.3, near the ledge box at x 20. It reacts only to
            // the obstacle layer and disables itself on a hard hit.
            var impact = Part<HighImpactEffect>("Boulder", 18.8f, -5, 0.5f);
            var boulder = impact.body = impact.GetComponent<Rigidbody2D>();
            impact.gameObject.AddComponent<AudioSource>();
            impact.collisionLayers = 1 << Example.Scenes.ObstacleLayer;
            impact.impactEffect = crystal.activationEffect;
            impact.disableOnImpact = true;
            Start(impact);
            int shakes = ProCamera2DShake.ShakeCount;
            // Push 1 for 0.3 s is a soft knock and the boulder stays active. Push 10 bursts it.
            // After each push it is reset to x 17.
            foreach (float push in new[] { 1f, 10 })
            {
                boulder.velocity = new Vector2(push, 0);
                EngineHost.Advance(0.3f);
                Assert.Equal(push < 5, boulder.gameObject.activeSelf);
                boulder.transform.position = V(17, -5);
            }
            // Only the hard hit adds a camera shake.
            Assert.Equal(shakes + 1, ProCamera2DShake.ShakeCount);

            // A moving jaw shoves the creatures it meets along its way, not the player.
            var jaw = Part<PositionVelocity>("Jaw", 30, -6, 0.5f);
            jaw.GetComponent<Rigidbody2D>().velocity = new Vector2(4, 0);
            jaw.origin = jaw.transform;
            jaw.collisionLayers = CreatureMask;
            jaw.mass = 100;
            jaw.velocityUpdate = 0.1f;
            jaw.gameObject.SetActive(true);
            EngineHost.Advance(0.3f);
            var fish = AI("SmallFish1");
            fish.actionLocked = true;
            fish.cRigidBody2D.velocity = player.cRigidBody2D.velocity = Vector2.zero;
            // The fish is just ahead of the jaw, 0.6 to the right, and the player is just behind
            // it, 0.8 to the left. Both are at rest.
            fish.transform.position = jaw.transform.position + V(0.6f, 0);
            player.transform.position = jaw.transform.position - V(0.8f, 0);
            EngineHost.Frames(2);
            // The fish is shoved right, while the player, outside the jaw's layers, stays still.
            Assert.True(fish.cRigidBody2D.velocity.x > 1 && player.cRigidBody2D.velocity.x == 0);
        }

        [Fact]
        public void Job20_TriggersRotatorAndLines()
        {
            var player = StartLevel();
            // A switch answers the player's layer only; a lamp is lit while the player is in its zone.
            var touch = Root("Switch", 30, 5).AddComponent<OnCollisionTrigger>();
            touch.gameObject.AddComponent<BoxCollider2D>();
            touch.collisionLayers = PlayerMask;
            touch.OnEnter = Logged("pressed");
            // The lamp zone is a kinematic trigger at (40, 5). Its lamp child starts switched off.
            var lamp = Part<ToggleTrigger>("LampZone", 40, 5, 1, true);
            lamp.objectToActivate = Child(lamp.gameObject, "Lamp", false);
            Start(touch);
            Start(lamp);
            // The fish and then the player each visit the switch at (30, 5), the lamp zone at (40,
            // 5), then leave to (50, -5).
            foreach (var name in new[] { "SmallFish1", "Player" })
            {
                Place(name, 30, 5);
                EngineHost.Frames(2);
                Place(name, 40, 5);
                EngineHost.Frames(2);
                Assert.Equal(name == "Player", lamp.objectToActivate.activeSelf);
                Place(name, 50, -5);
                EngineHost.Frames(2);
                Assert.False(lamp.objectToActivate.activeSelf);
            }
            // Only the player's visit pressed the switch, once.
            Assert.Equal(new[] { "pressed" }, log);

            // A rotator swings between -angle and +angle with time.
            var fan = Root("Fan", 50, 5).AddComponent<Rotator>();
            fan.angle = 30;
            fan.rotationSpeed = 2;
            Start(fan);
            EngineHost.Advance(1.3f);
            // The rotation is compared with the swing formula at the current Time.time, so the
            // exact elapsed time does not matter.
            Assert.True(fan.transform.rotation == Quaternion.Euler(0, 0, 30 * Mathf.Sin(Time.time * 2)));

            // A line follows its points.
            var rope = Root("Rope", 0, 0).AddComponent<LineConnector>();
            rope.line = rope.gameObject.AddComponent<LineRenderer>();
            // The rope's first point is its own transform at the origin; the second is the player.
            rope.transforms = new List<Transform> { rope.transform, player.transform };
            Start(rope);
            Place("Player", 20, -3);
            EngineHost.Advance(0.1f);
            // After the player moves, the line's second point follows it to (20, -3).
            Assert.Equal(V(20, -3), rope.line.GetPosition(1));
        }

        [Fact]
        public void Job19_ViciouzSleepsAndTeleports()
        {
            var player = StartLevel();
            var v = Root("Viciouz", 60, 0).AddComponent<Viciouz>();
            v.ai = AI("Shark");
            v.ai.actionLocked = true;
            v.animator = v.gameObject.AddComponent<Animator>();
            v.mouth = Child(v.gameObject, "Mouth", true).AddComponent<CircleCollider2D>();
            v.sleepObject = Child(v.gameObject, "Sleep", false);
            v.viciouzObject = Child(v.gameObject, "Shape", false);
            v.encounterSFX = Clip("boss");
            v.sleepingSFX = Clip("snore");
            // Spawn points at x 15, 30 and 50. Viciouz is checked every second for teleporting.
            v.spawnPositions = new[] { 15f, 30, 50 }.Select(x => Root("SpawnPosition", x, 0).transform).ToList();
            v.leftWall = LevelManager.Instance.leftWall;
            v.maxRange = 30;
            v.closestRange = 10;
            v.checkInterval = 1;
            v.bossIntro = Root("BossIntro", 0, 0).AddComponent<BossIntro>();
            // By reflection, each Component or GameObject field of BossIntro is filled with an
            // active child. A GameObject field gets the child, a Transform field its transform,
            // and any other type a new component of that type.
            foreach (var field in typeof(BossIntro).GetFields())
                if (typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject))
                {
                    var part = Child(v.bossIntro.gameObject, field.Name, true);
                    part.AddComponent<RectTransform>();
                    field.SetValue(v.bossIntro, field.FieldType == typeof(GameObject) ? part
                        : field.FieldType == typeof(Transform) ? part.transform : part.AddComponent(field.FieldType));
                }
            v.bossIntro.gameObject.SetActive(true);
            Start(v);
            var music = SoundManager.Instance.musicSource;

            // Beyond maxRange it reappears on its side of the player, at the nearest spawn point past closestRange.
            v.StartEncounter();
            EngineHost.Advance(1.1f);
            // The first check, after a second, puts it at the x 30 spawn point.
            Assert.Equal(V(30, 0), v.ai.transform.position);
            // With the player at 90, the points lie 75, 60 and 40 away, all past closestRange 10.
            // The nearest, 50, is chosen.
            Place("Player", 90, 0);
            EngineHost.Advance(1);
            Assert.Equal(V(50, 0), v.ai.transform.position);

            // Sleep swaps the music while it lasts; the end stops the teleports.
            v.OnDamaged();
            Assert.Equal(v.sleepingSFX, music.clip);
            EngineHost.Advance(5.1f);
            Assert.True(!v.isSleeping && music.clip == v.encounterSFX);
            // After EndEncounter, moving the player to x 10 draws no teleport. The shark stays
            // within 5 of x 50.
            v.EndEncounter();
            Place("Player", 10, 0);
            EngineHost.Advance(1.5f);
            Assert.True(Vector3.Distance(V(50, 0), v.ai.transform.position) < 5);
        }

        // ---------------- helpers ----------------

        UnityEvent Logged(string what)
        {
            // Each firing appends its tag to the shared log.
            var e = new UnityEvent();
            e.AddListener(() => log.Add(what));
            return e;
        }

        static Echinidae Urchin(float x, float y, bool stuck)
        {
            // stuck sets whether the urchin starts kinematic. It becomes sticky again 1 s after it
            // comes loose and clings only to creatures.
            var urchin = Part<Echinidae>("Urchin", x, y, 0.3f);
            urchin.GetComponent<Rigidbody2D>().isKinematic = stuck;
            urchin.animator = urchin.gameObject.AddComponent<Animator>();
            urchin.stickSFX = urchin.gameObject.AddComponent<AudioSource>();
            urchin.sticky = true;
            urchin.timeUntilSticky = 1;
            urchin.attachableLayers = CreatureMask;
            Start(urchin);
            return urchin;
        }

        /// <summary>A component on a new root object (built inactive) with a body and a circle;
        /// a trigger zone's body is kinematic.</summary>
        static T Part<T>(string name, float x, float y, float radius, bool trigger = false) where T : Component
        {
            // The root is built inactive. Its body has no gravity, and one flag makes it a
            // kinematic trigger or a plain solid.
            var go = Root(name, x, y);
            var body = go.AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
            var collider = go.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            body.isKinematic = collider.isTrigger = trigger;
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Unlike WorldReactsTests' Obj, this sets the world position directly.
        /// </summary>
        static GameObject Root(string name, float x, float y)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = V(x, y);
            return go;
        }

        static GameObject Child(GameObject parent, string name, bool active)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>Activates the built object and runs two frames (Start, and seen if on screen).</summary>
        static void Start(Component c)
        {
            // Two frames let Start run and let a piece on screen be seen.
            c.gameObject.SetActive(true);
            EngineHost.Frames(2);
        }

        static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }

        /// <summary>
        /// A one-sample clip, used only to tell clips apart.
        /// </summary>
        static AudioClip Clip(string name) { return AudioClip.Create(name, 1, 1, 1, false); }
    }
}
