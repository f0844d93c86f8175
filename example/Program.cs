using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Plugins.SmartLevelsMap.Scripts;
using ControlFreak2;
using DoozyUI;
using SolveTec;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Monetization;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The start: does the engine's part (scenes, frames, input) and reads commands, one a line,
    /// from the file named on the command line or from standard input:
    ///   wait S | click | stick X Y | release | key escape | button AXIS
    ///   call OBJECT COMPONENT.METHOD [ARG] | place OBJECT X Y | status
    /// It prints what happens as it happens and quits at the end of its input or on Application.Quit.
    /// Options: --data DIR (saved data; default save/), --log (show the game's Debug.Log).
    /// </summary>
    public static class Program
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly HashSet<(string, string)> panels = new HashSet<(string, string)>();
        static readonly HashSet<string> errors = new HashSet<string>();
        static int calls, notifications, events, ads;
        static string url;
        static Vector2? stick;
        static string music;
        static int? evolves;
        static bool listening;

        public static int Main(string[] args)
        {
            string data = "save", file = null;
            bool log = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else if (args[i] == "--log")
                    log = true;
                else
                    file = args[i];
            }

            // A fresh world and fresh records, so that a test may run Main more than once.
            EngineHost.Reset();
            calls = notifications = events = ads = 0;
            panels.Clear();
            errors.Clear();
            stick = null;
            music = url = null;
            evolves = null;
            EngineHost.LogEnabled = log;
            EngineHost.DataPath = Path.GetFullPath(data);
            Directory.CreateDirectory(EngineHost.DataPath);
            EngineHost.Seed(7);
            Scenes.Register();
            SceneManager.sceneLoaded += OnSceneLoaded;
            if (!listening)
            {
                // The game's own static events outlive a world reset: heard once per process.
                listening = true;
                GameManager.OnStateChanged += state => Say("state " + state);
                LevelsMap.LevelSelected += (sender, e) => Say("map: " + e.MapLevel.level.levelKey + " selected");
                LevelsMap.LevelReached += (sender, e) => Say("map: the character moves to " + e.MapLevel.level.levelKey);
                GameSettings.OnInsufficientEvolves += () => Say("not enough evolves");
                PassiveRowGUI.OnInsufficientAdapts += () => Say("not enough adapts");
                PassiveRowGUI.OnPassiveAdded += () => Say("upgrade bought");
            }

            Say("data in " + EngineHost.DataPath);
            Run(() => EngineHost.LoadScene("Intro"));

            using (var reader = file != null ? new StreamReader(file) : null)
            {
                TextReader input = reader ?? Console.In;
                string line;
                while ((line = input.ReadLine()) != null && !Application.QuitRequested)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    Console.WriteLine("> " + line);
                    Run(() => Command(Split(line)));
                }
            }
            Say(Application.QuitRequested ? "quit" : "end of input");
            // The engine saves PlayerPrefs when the application ends.
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>Prints a line stamped with the host's clock (seconds of frames run).</summary>
        public static void Say(string text)
        {
            Console.WriteLine(string.Format(Inv, "[{0,7:0.00}] {1}", Time.frameCount * EngineHost.FrameTime, text));
        }

        static void Command(string[] w)
        {
            switch (w[0])
            {
                case "wait":
                    Frames((int)Math.Round(F(w[1]) / EngineHost.FrameTime));
                    break;
                case "click":
                    EngineHost.ClickMouse();
                    Frames(1);
                    break;
                case "stick":
                    stick = new Vector2(F(w[1]), F(w[2]));
                    HoldStick();
                    break;
                case "release":
                    stick = null;
                    foreach (var joystick in UnityEngine.Object.FindObjectsOfType<TouchJoystick>())
                        joystick.Release();
                    break;
                case "key":
                    if (w[1] != "escape")
                        throw new ArgumentException("only 'key escape' is known");
                    // One press and one release: the key reads down for one frame, up for the next.
                    CF2Input.SetKeyDown(KeyCode.Escape);
                    Frames(2);
                    break;
                case "button":
                    CF2Input.PressAxis(w[1]);
                    Frames(1);
                    break;
                case "call":
                    Call(Find(w[1]), w[2], w.Length > 3 ? w[3] : null);
                    break;
                case "place":
                    Find(w[1]).transform.position = new Vector3(F(w[2]), F(w[3]), 0);
                    Say("placed " + w[1] + " at (" + w[2] + ", " + w[3] + ")");
                    break;
                case "status":
                    Status();
                    break;
                default:
                    throw new ArgumentException("unknown command " + w[0]);
            }
        }

        // ---------------- frames and what they show ----------------

        static void Frames(int n)
        {
            for (int i = 0; i < n && !Application.QuitRequested; i++)
                Run(EngineHost.Frame);
        }

        /// <summary>Runs a step of the game; an error is printed (once per kind) and the run goes on.</summary>
        static void Run(Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                string where = e.StackTrace?.Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s.Contains("SolveTec") || s.Contains("Assets.")) ?? "";
                string text = e.GetType().Name + ": " + e.Message + (where.Length > 0 ? " (" + where + ")" : "");
                if (errors.Add(text))
                    Say("error: " + text);
            }
            Report();
        }

        static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Say("scene " + scene.name + " loaded");
            HoldStick();
        }

        static void HoldStick()
        {
            if (stick.HasValue)
                foreach (var joystick in UnityEngine.Object.FindObjectsOfType<TouchJoystick>())
                    joystick.Hold(stick.Value);
        }

        /// <summary>What the records of the stand-ins gained since the last look: panels shown or
        /// hidden, notifications, analytics events, ads, opened pages, evolves and music.</summary>
        static void Report()
        {
            for (; calls < UIManager.Calls.Count; calls++)
            {
                var (action, name, category) = UIManager.Calls[calls];
                if (action == "show" ? panels.Add((name, category)) : panels.Remove((name, category)))
                    Say("panel " + (action == "show" ? "shown: " : "hidden: ") + name + " (" + category + ")");
            }
            for (; notifications < UIManager.Notifications.Count; notifications++)
            {
                var n = UIManager.Notifications[notifications];
                Say("notification " + n.prefabName + ": " + n.title + " - " + n.message);
            }
            for (; events < Analytics.Events.Count; events++)
            {
                var (name, parameters) = Analytics.Events[events];
                Say("event " + name + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + Show(p.Value)))));
            }
            for (; ads < Monetization.Shown.Count; ads++)
                Say("ad " + Monetization.Shown[ads].placementId + ": " + Monetization.Shown[ads].result);
            if (Application.LastOpenedUrl != url)
                Say("opened " + (url = Application.LastOpenedUrl));
            var settings = UnityEngine.Object.FindObjectOfType<GameSettings>();
            if (settings != null && evolves.HasValue && evolves != settings.EvolvePoints)
                Say("evolves " + settings.EvolvePoints);
            evolves = settings != null ? settings.EvolvePoints : evolves;
            var sound = UnityEngine.Object.FindObjectOfType<SoundManager>();
            string now = sound != null && sound.musicSource != null && sound.musicSource.isPlaying && sound.musicSource.clip != null ? sound.musicSource.clip.name : null;
            if (now != music && now != null)
                Say("music " + now);
            music = now;
        }

        static void Status()
        {
            var settings = UnityEngine.Object.FindObjectOfType<GameSettings>();
            var level = LevelManager.Instance;
            var player = Player.currentPlayer;
            var s = new StringBuilder();
            s.AppendLine("  scene: " + SceneManager.GetActiveScene().name + ", state " + GameManager.State + ", time scale " + Time.timeScale);
            if (settings != null)
                s.AppendLine("  evolves " + settings.EvolvePoints + ", retries " + settings.RetryLeft + ", stars " + PlayerStats.GetTotalStars()
                    + ", last played " + settings.LastPlayedLevel + ", next " + (LevelsMap.CharacterLevel != null ? LevelsMap.CharacterLevel.level.levelKey : "-"));
            if (level != null)
            {
                s.AppendLine("  time left " + level.GetTimeLeft() + " of " + level.GetTime());
                foreach (var quest in new[] { level.quest1, level.quest2, level.quest3 })
                    if (quest != null)
                        s.AppendLine("  quest " + quest.questNumber + " \"" + quest.questName + "\": " + quest.QuestObjective() + (quest.IsCompleted ? " (completed)" : ""));
            }
            if (player != null)
            {
                var life = player.GetComponent<PlayerLife>();
                Vector3 p = player.transform.position;
                s.AppendLine(string.Format(Inv, "  player: score {0}, size {1:0.00} (level {2}), life {3}/{4}, at ({5:0.0}, {6:0.0})",
                    player.GetScore(), Mathf.Abs(player.transform.localScale.x), player.GetSizeLevel(), life.Life, life.MaxLife, p.x, p.y));
            }
            s.Append("  panels: " + (UIManager.Shown.Count == 0 ? "none" : string.Join(", ", UIManager.Shown.Select(x => x.name + " (" + x.category + ")"))));
            Console.WriteLine(s.ToString());
        }

        // ---------------- call ----------------

        /// <summary>The named object (an active one first), as a click or button would reach it; a
        /// path "Parent/Child" names its parents too.</summary>
        static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            return EngineHost.SceneObjects.Where(g => Named(g.transform, names, names.Length - 1)).OrderByDescending(g => g.activeInHierarchy).FirstOrDefault()
                ?? throw new ArgumentException("no object named " + path);
        }

        static bool Named(Transform t, string[] names, int i)
        {
            return i < 0 || t != null && t.name == names[i] && Named(t.parent, names, i - 1);
        }

        /// <summary>Calls COMPONENT.METHOD on the object with the argument converted to the
        /// parameter's type (a number, text, enum, or the name of an object for a component); a
        /// UnityEvent field (a button's onClick) is invoked.</summary>
        static void Call(GameObject go, string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            if (dot < 0)
                throw new ArgumentException("call needs COMPONENT.METHOD, not " + target);
            string typeName = target.Substring(0, dot), member = target.Substring(dot + 1);
            var component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName)
                ?? throw new ArgumentException(go.name + " has no " + typeName);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(member, all);
                if (field != null)
                {
                    Say("called " + go.name + " " + target);
                    var unityEvent = field.GetValue(component);
                    unityEvent.GetType().GetMethod("Invoke", Type.EmptyTypes).Invoke(unityEvent, null);
                    return;
                }
                int given = arg == null ? 0 : 1;
                var method = type.GetMethods(all).FirstOrDefault(m => m.Name == member
                    && m.GetParameters().Count(p => !p.IsOptional) <= given && m.GetParameters().Length >= given);
                if (method == null)
                    continue;
                var parameters = method.GetParameters();
                var values = parameters.Select((p, i) => i < given ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
                Say("called " + go.name + " " + target + (arg != null ? " " + arg : ""));
                object result = method.Invoke(component, values);
                if (result is IEnumerator routine && component is MonoBehaviour behaviour)
                    behaviour.StartCoroutine(routine);
                return;
            }
            throw new ArgumentException(typeName + " has no " + member);
        }

        static object Convert(string arg, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, arg, true);
            if (type == typeof(GameObject))
                return Find(arg);
            if (typeof(Component).IsAssignableFrom(type))
                return Find(arg).GetComponent(type);
            return System.Convert.ChangeType(arg, type, Inv);
        }

        // ---------------- text ----------------

        /// <summary>Words of a line; "double quotes" keep spaces in one word.</summary>
        static string[] Split(string line)
        {
            return Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
        }

        static float F(string text) { return float.Parse(text, Inv); }

        static string Show(object value)
        {
            return value is float f ? f.ToString("0.##", Inv) : value is Vector3 v ? string.Format(Inv, "({0:0.0}, {1:0.0})", v.x, v.y) : value?.ToString();
        }
    }
}
