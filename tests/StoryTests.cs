/*
 * Checks the story's scripted parts added to the example's first level, the dialog, the tutorials,
 * the royal shop, the outro and the ending, and builds a separate endless scene. Build creates a
 * component on an inactive object, lets the test fill its fields and then activates it, so code
 * that runs on activation sees them. Camera targets and UIManager's shown panels are read to see
 * what each part does to the camera and the interface. The shared level, Move and Find helpers
 * come from PlayTests by a static using.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DoozyUI;
using SolveTec;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;
using static SolveTec.Tests.PlayTests;

namespace SolveTec.Tests
{
    /// <summary>The story's scripted parts, built into the example's level, and the endless mode.</summary>
    public class StoryTests : World
    {
        /// <summary>
        /// Reads the transforms the main camera's ProCamera2D follows, in their order.
        /// </summary>
        static List<Transform> CameraTargets() { return Camera.main.GetComponent<ProCamera2D>().CameraTargets.Select(t => t.TargetTransform).ToList(); }

        /// <summary>An object built inactive, filled in by fill, then activated, as a scene holds it.</summary>
        static T Build<T>(string name, System.Action<T> fill, float x = 0, float y = 0) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = new Vector3(x, y, 0);
            var component = go.AddComponent<T>();
            fill(component);
            go.SetActive(true);
            return component;
        }

        static GameObject Child(string name, bool active)
        {
            var go = new GameObject(name);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// A trigger circle lets the object sense the player swimming into it.
        /// </summary>
        static void Trigger(Component c) { c.gameObject.AddComponent<CircleCollider2D>().isTrigger = true; }

        [Fact]
        public void Job21_DialogAndTutorials()
        {
            // Sets up a dialog with the turtle at (10, 20) with three hidden bubbles, the first of
            // them the player's.
            var player = Level();
            var turtle = Get<CreatureAI>("Turtle");
            var bubbles = Enumerable.Range(0, 3).Select(i => Child("Bubble" + i, false).AddComponent<BubbleExpression>()).ToList();
            bubbles[0].isPlayerBubble = true;
            var dialog = Build<Dialog>("Dialog", d =>
            {
                Trigger(d);
                d.ai = turtle;
                d.bubblePosition = turtle.transform;
                d.exclamationMark = Child("Exclamation", false);
                d.bubbleExpressions = bubbles;
            }, 10, 20);
            var skip = new GameObject("Skip").AddComponent<SkipButton>();
            EngineHost.Frame();

            // Ready: the mark shows; the player swims in and the talk begins with input locked.
            dialog.SetReady();
            // Once ready, the exclamation mark shows; entering locks the player's input and the
            // turtle, adds the dialog to the camera and shows the dialog panel.
            Assert.True(dialog.exclamationMark.activeSelf);
            Move(player, dialog.transform.position);
            Assert.True(!player.inputController.enabled && turtle.actionLocked);
            Assert.Contains(dialog.transform, CameraTargets());
            Assert.Contains(("Dialog", "Player GUI"), UIManager.Shown);
            EngineHost.Advance(1.1f);
            Assert.True(bubbles[0].gameObject.activeSelf && !bubbles[1].gameObject.activeSelf);
            // The player's bubble is put at the player's emoji point and the next one at the
            // turtle.
            Assert.Equal(player.emoji.position, bubbles[0].transform.position);
            EngineHost.Advance(2.5f);
            Assert.True(bubbles[1].gameObject.activeSelf);
            Assert.Equal(turtle.transform.position, bubbles[1].transform.position);

            // Skipped: the last bubble never shows, input and the camera come back.
            skip.SkipDialog();
            // After the skip, 3 more seconds pass and the third bubble is still hidden; input, the
            // turtle and the camera are back to the player alone.
            EngineHost.Advance(3);
            Assert.False(bubbles[2].gameObject.activeSelf);
            Assert.True(dialog.delivered && player.inputController.enabled && !turtle.actionLocked);
            Assert.Equal(new[] { player.transform }, CameraTargets());
            Assert.Contains(("Controls Panel", "Player GUI"), UIManager.Shown);

            // The tutorial's timeline pauses at a marker and goes on when the player continues.
            int continued = 0;
            // The tutorial gets a new UnityEvent before activation so a listener can count
            // continues.
            var tutorial = Build<Tutorial>("Timeline", t => t.OnContinue = new UnityEvent());
            var director = tutorial.playableDirector = tutorial.gameObject.AddComponent<PlayableDirector>();
            tutorial.OnContinue.AddListener(() => continued++);
            var marker = Build<PauseTimeline>("Marker", p => { p.playableDirector = director; p.tutorial = tutorial; });
            Assert.Equal(PlayState.Playing, director.state);   // too early to pause
            EngineHost.Advance(0.5f);
            marker.gameObject.SetActive(false);
            marker.gameObject.SetActive(true);
            // Re-activating the marker after 0.5 seconds pauses the director; while paused its
            // time does not move.
            Assert.Equal(PlayState.Paused, director.state);
            double at = director.time;
            EngineHost.Advance(1);
            Assert.Equal(at, director.time);
            tutorial.Continue();
            // Continue moves the tutorial to the Swim state, calls OnContinue once and lets the
            // director run on.
            Assert.Equal((TutorialState.Swim, 1), (tutorial.state, continued));
            EngineHost.Advance(1);
            Assert.True(director.time > at);

            // The fragment tutorial shows the fragments, then the player again.
            var fragments = Build<FragmentTutorial>("FragmentTutorial", f =>
            {
                // The animator and the scene's three fragments are set before activation.
                f.animator = f.gameObject.AddComponent<Animator>();
                f.fragments = new[] { "Fragment1", "Fragment2", "Fragment3" }.Select(n => Find(n).transform).ToList();
            });
            EngineHost.Frame();
            fragments.SplitFragments();
            fragments.SplitFragments();
            // Two calls give one "Split" trigger: the second call does not trigger again.
            Assert.Equal(new[] { "Split" }, fragments.animator.TriggerLog);
            Assert.Subset(CameraTargets().ToHashSet(), fragments.fragments.ToHashSet());
            // During the split the camera follows only fragments; 2.1 seconds later it follows the
            // player alone.
            EngineHost.Advance(2.1f);
            Assert.Equal(new[] { player.transform }, CameraTargets());
        }

        /// <summary>
        /// Checks the royal shop, the outro's totals over saved levels, and the ending the end
        /// button starts at the level "Viciouz".
        /// </summary>
        [Fact]
        public void Job21_ShopOutroAndEnding()
        {
            var player = Level();

            // The royal shop opens the upgrades when the player swims in.
            var shop = Build<RoyalShop>("RoyalShop", Trigger, 10, 20);
            // The upgrades panel opens over the main menu, and the controls panel is not shown.
            Move(player, shop.transform.position);
            Assert.Contains(("Upgrades", "Main Menu"), UIManager.Shown);
            Assert.DoesNotContain(("Controls Panel", "Player GUI"), UIManager.Shown);

            // The outro totals the saved levels: time, adapts left, stars.
            LocalRepository.Instance.Insert(new LevelProgress { levelKey = "A", bestScore = 100, bestTime = 75, stars = 2, isCompleted = true });
            // Two completed levels are saved with 100 and 50 best score, 75 and 30 best time, 2
            // and 1 stars, and one passive costing 40 is bought.
            LocalRepository.Instance.Insert(new LevelProgress { levelKey = "B", bestScore = 50, bestTime = 30, stars = 1, isCompleted = true });
            PlayerStats.AddPassiveStat(new PassiveStat { type = "Life", price = 40 });
            var outro = Build<OutroGUI>("Outro", o =>
            {
                o.totalStars = o.gameObject.AddComponent<TextMeshProUGUI>();
                o.totalPoints = Child("Points", true).AddComponent<TextMeshProUGUI>();
                o.totalTime = Child("Time", true).AddComponent<TextMeshProUGUI>();
            });
            // Stars 2 + 1 = 3; time 75 + 30 = 105 seconds, shown as "01:45"; points 110 is the 150
            // of both best scores less the 40 paid.
            Assert.Equal(("3", "110", "01:45"), (outro.totalStars.text, outro.totalPoints.text, outro.totalTime.text));

            // At the level "Viciouz" the end button starts the ending instead of a scene.
            LevelManager.Instance.level = ScriptableObject.CreateInstance<Level>();
            // The level key is set on a new Level so the end button takes the ending path.
            LevelManager.Instance.level.levelKey = "Viciouz";
            var love = Get<CreatureAI>("Turtle");
            love.actionLocked = true;
            var hungry = Get<CreatureAI>("Whale");
            hungry.gameObject.SetActive(false);
            var ending = Build<Ending>("Ending", e =>
            {
                e.love = love;
                e.hungryFin = hungry;
                e.cam = Camera.main.GetComponent<ProCamera2D>();
                e.outroMusic = AudioClip.Create("outro", 1, 1, 1, false);
                // The ending spawns from two prefabs, with spawnCount 2.
                e.hungryBaby = EngineHost.CreatePrefab("HungryBaby");
                e.loveBaby = EngineHost.CreatePrefab("LoveBaby");
                e.spawnCount = 2;
            });
            // The state is set to Paused before the button so the ending's switch back to Active
            // can be seen.
            GameManager.State = GameState.Paused;
            Get<ButtonController>("Buttons").LoadSceneByName("Home");
            EngineHost.Frame();
            // The active scene stays Level1 rather than "Home", the state is Active and the outro
            // clip is the music.
            Assert.Equal((Example.Scenes.Level1, GameState.Active, "outro"),
                (SceneManager.GetActiveScene().name, GameManager.State, Singleton<SoundManager>.Instance.musicSource.clip.name));
            // The player is hidden, the whale shown, the turtle unlocked, and the camera follows
            // the turtle and the whale in that order.
            Assert.True(!player.gameObject.activeSelf && hungry.gameObject.activeSelf && !love.actionLocked);
            Assert.Equal(new[] { love.transform, hungry.transform }, CameraTargets());
            // After 5.1 seconds the outro panel shows; 6.1 seconds later the babies have been
            // spawned.
            EngineHost.Advance(5.1f);
            Assert.Contains(("Outro Panel", "Player GUI"), UIManager.Shown);
            EngineHost.Advance(6.1f);
            var babies = EngineHost.SceneObjects.Where(g => g.name.EndsWith("Baby(Clone)")).ToList();
            // Four clones, with spawnCount 2, the first two at the same spot and all within 5 of
            // the turtle.
            Assert.Equal(4, babies.Count);
            // In pairs, where the swimming mother was.
            Assert.Equal(babies[0].transform.position, babies[1].transform.position);
            Assert.All(babies, b => Assert.InRange(Vector3.Distance(love.transform.position, b.transform.position), 0, 5));
            // Starting the ending again and waiting 10 seconds leaves the count at four.
            ending.StartEnding();
            EngineHost.Advance(10);
            Assert.Equal(4, EngineHost.SceneObjects.Count(g => g.name.EndsWith("Baby(Clone)")));
        }

        /// <summary>
        /// A terrain whose last two points are 2 apart at height y, the spacing the endless test
        /// later checks.
        /// </summary>
        static InfiniteTerrain Terrain(string name, float y)
        {
            var terrain = new GameObject(name, typeof(Ferr2D_Path), typeof(Ferr2DT_PathTerrain)).AddComponent<InfiniteTerrain>();
            terrain.secondLastPoint = new Vector3(-2, y, 0);
            terrain.lastPoint = new Vector3(0, y, 0);
            return terrain;
        }

        /// <summary>
        /// Each creature is a prefab with a gravity-free body and CreatureAI, wrapped in a
        /// SpawnCreature event.
        /// </summary>
        static SpawnEvent Spawn(string name)
        {
            var prefab = EngineHost.CreatePrefab(name);
            prefab.AddComponent<Rigidbody2D>().gravityScale = 0;
            prefab.AddComponent<CreatureAI>();
            var spawn = ScriptableObject.CreateInstance<SpawnCreature>();
            spawn.objectToSpawn = prefab;
            return spawn;
        }

        /// <summary>
        /// Builds an endless scene and checks its theme, the generated rock, terrain extension and
        /// creature spawning.
        /// </summary>
        [Fact]
        public void Job29_EndlessMode()
        {
            // The scene is registered as a builder; the locals below are only set when LoadScene
            // runs it.
            var theme = new Color(0.1f, 0.3f, 0.6f, 1);
            InfinityManager manager = null;
            ProgressiveSpawner spawner = null;
            Ferr2DT_PathTerrain rock = null;
            EngineHost.RegisterScene("Endless", () =>
            {
                var camera = new GameObject("MainCamera", typeof(Camera), typeof(ProCamera2D));
                camera.tag = "MainCamera";
                var objects = new GameObject("ObjectManager").AddComponent<ObjectManager>();
                objects.achievementPath = objects.abilityPath = "UI";
                new GameObject("Player", typeof(Player)).AddComponent<Rigidbody2D>().gravityScale = 0;
                var level = new GameObject("LevelManager").AddComponent<LevelManager>();
                level.isInfinityLevel = true;
                level.level = ScriptableObject.CreateInstance<Level>();
                level.level.levelKey = "Endless";
                rock = new GameObject("Rock", typeof(Ferr2D_Path), typeof(TerrainGenerator)).GetComponent<Ferr2DT_PathTerrain>();
                var first = ScriptableObject.CreateInstance<InfinityLevel>();
                first.colorTheme = theme;
                first.backgroundMusic = AudioClip.Create("deep", 1, 1, 1, false);
                first.spawnEvents = new List<SpawnEvent> { Spawn("Top"), Spawn("Bottom") };
                // The second event's position range is fixed at 1 to 1; the first keeps its
                // default.
                first.spawnEvents[1].positionRange = new MinMaxRange { rangeStart = 1, rangeEnd = 1 };
                manager = new GameObject("InfinityManager").AddComponent<InfinityManager>();
                manager.top = Terrain("Top", 10);
                manager.bottom = Terrain("Bottom", -10);
                // Only the first level has a theme, music and events; the second is an empty
                // instance.
                manager.levels = new List<InfinityLevel> { first, ScriptableObject.CreateInstance<InfinityLevel>() };
                manager.backgroundSprite = new GameObject("Background").AddComponent<SpriteRenderer>();
                spawner = new GameObject("Spawner").AddComponent<ProgressiveSpawner>();
                spawner.transform.position = new Vector3(100, 0, 0);
                spawner.radius = 3;
                spawner.playerRadius = 20;
                // The spawner sits at x 100, spawns within radius 3 and holds at most 4 creatures.
                spawner.maxCreatures = 4;
            });
            _ = PlayerStats.PassiveStatList;
            // As in Level, the saved passives are cleared before the scene loads.
            PlayerStats.RemoveAllPassiveStat();
            EngineHost.LoadScene("Endless");
            EngineHost.Frame();

            // The first level's colours and music.
            Assert.Equal((theme, theme, theme), (Camera.main.backgroundColor, manager.backgroundSprite.color, manager.top.terrain.vertexColor));
            var music = Singleton<SoundManager>.Instance.musicSource;
            Assert.True(music.isPlaying && music.clip.name == "deep");

            // A rock built in three legs: up-right, down, back left.
            var p = rock.builtPoints;
            // Ten points: one start and three legs of three steps, checked at indexes 1–3, 4–6 and
            // 7–9.
            Assert.Equal(10, p.Count);
            // The collider uses exactly the built points.
            Assert.Equal(p, rock.colliderPoints);
            Assert.All(Enumerable.Range(1, 3), i => Assert.True(p[i].x - p[i - 1].x == 2 && p[i].y >= p[i - 1].y));
            Assert.All(Enumerable.Range(4, 3), i => Assert.True(p[i].y - p[i - 1].y == -2 && p[i].x >= p[i - 1].x));
            Assert.All(Enumerable.Range(7, 3), i => Assert.True(p[i].x - p[i - 1].x == -2 && p[i].y >= p[i - 1].y));

            // The terrains reach 40 ahead of the player, and creatures come at their ends (by each
            // event's position range) and far from the player, at most maxCreatures by the spawner.
            var player = Player.currentPlayer;
            // With the player at the start the top terrain's end is 40 to 42 along x.
            Assert.InRange(manager.top.lastPoint.x, 40, 42);
            Assert.Equal(manager.top.terrain.points.Count, manager.top.terrain.builtPoints.Count);
            EngineHost.Advance(3);
            List<GameObject> Spawned(bool bySpawner) => EngineHost.SceneObjects.Where(g => g.name.EndsWith("(Clone)")
                && Vector3.Distance(g.transform.position, spawner.transform.position) <= 3 == bySpawner).ToList();
            // After 3 seconds the spawner has its maximum of 4 and the terrain ends have 6, each
            // placed on its terrain's last point.
            Assert.Equal((4, 6), (Spawned(true).Count, Spawned(false).Count));
            Assert.All(Spawned(false), g => Assert.Equal(g.name == "Top(Clone)" ? manager.top.lastPoint : manager.bottom.lastPoint, g.transform.position));

            // The player swims on: the terrain is extended; near the spawner nothing comes there.
            player.transform.position = new Vector3(90, 0, 0);
            // With the player at x 90, one frame extends the top terrain to 130–132, keeping its
            // last points 2 apart.
            EngineHost.Frame();
            Assert.InRange(manager.top.lastPoint.x, 130, 132);
            Assert.Equal(manager.top.lastPoint.x - 2, manager.top.secondLastPoint.x);
            EngineHost.Advance(2);
            // After 2 more seconds the spawner stays at 4 while the terrain ends reach 10.
            Assert.Equal((4, 10), (Spawned(true).Count, Spawned(false).Count));
        }
    }
}
