// Stand-in for the ControlFreak2 touch-input plug-in (ControlFreak2): CF2Input, the on-screen joystick and
// buttons read what the host sets. A "press" lasts until the end of the next EngineHost.Frame.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> keysPressed = new Dictionary<KeyCode, int>();
        static readonly HashSet<int> mouseHeld = new HashSet<int>();
        static readonly Dictionary<string, float> axesHeld = new Dictionary<string, float>();
        static readonly Dictionary<string, int> axesPressed = new Dictionary<string, int>();
        internal static readonly List<TouchJoystick> sticksHeld = new List<TouchJoystick>();

        /// <summary>Set by the host.</summary>
        public static Vector3 mousePosition { get; set; }

        public static InputRig.Touch[] touches { get; private set; } = new InputRig.Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        // A press made at frame f lasts through the next frame (Time.frameCount f + 1).
        static bool Pressed<T>(Dictionary<T, int> pressedAt, T key)
        {
            int frame;
            return pressedAt.TryGetValue(key, out frame) && Time.frameCount <= frame + 1;
        }

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key) || Pressed(keysPressed, key);
        }

        /// <summary>A held joystick counts as a touch on the screen, so as mouse button 0.</summary>
        public static bool GetMouseButton(int button)
        {
            return mouseHeld.Contains(button) || (button == 0 && sticksHeld.Exists(j => j != null));
        }

        public static float GetAxisRaw(string axisName)
        {
            float value;
            if (axisName == null)
                return 0f;
            if (Pressed(axesPressed, axisName))
                return 1f;
            return axesHeld.TryGetValue(axisName, out value) ? value : 0f;
        }

        // Host side

        /// <summary>Holds the key down (held = true) until released (held = false).</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
                keysHeld.Add(key);
            else
                keysHeld.Remove(key);
        }

        /// <summary>The key reads down for the next frame only.</summary>
        public static void SetKeyDown(KeyCode key)
        {
            keysPressed[key] = Time.frameCount;
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (held)
                mouseHeld.Add(button);
            else
                mouseHeld.Remove(button);
        }

        /// <summary>Holds the axis at value (0 lets it go).</summary>
        public static void SetAxisRaw(string axisName, float value)
        {
            axesHeld[axisName] = value;
        }

        /// <summary>The axis reads 1 for the next frame only.</summary>
        public static void PressAxis(string axisName)
        {
            axesPressed[axisName] = Time.frameCount;
        }

        /// <summary>The fingers on the screen now (none lets go).</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            touches = System.Array.ConvertAll(positions, p => new InputRig.Touch { position = p });
        }

        internal static void ResetStatics()
        {
            keysHeld.Clear();
            keysPressed.Clear();
            mouseHeld.Clear();
            axesHeld.Clear();
            axesPressed.Clear();
            sticksHeld.Clear();
            mousePosition = Vector3.zero;
            touches = new InputRig.Touch[0];
        }
    }

    public class InputRig
    {
        public class Touch
        {
            public Vector2 position;
        }
    }

    public class TouchJoystick : MonoBehaviour
    {
        Vector2 vector;

        public Vector2 GetVector()
        {
            return CF2Input.sticksHeld.Contains(this) ? vector : Vector2.zero;
        }

        /// <summary>Host: hold the stick towards v (clamped to length 1).</summary>
        public void Hold(Vector2 v)
        {
            vector = v.magnitude > 1f ? v.normalized : v;
            if (!CF2Input.sticksHeld.Contains(this))
                CF2Input.sticksHeld.Add(this);
        }

        /// <summary>Host: let go of the stick.</summary>
        public void Release()
        {
            vector = Vector2.zero;
            CF2Input.sticksHeld.Remove(this);
        }
    }

    public class DigitalBinding
    {
        public class AxisElem
        {
            public string axisName;
        }

        public List<AxisElem> axisList = new List<AxisElem>();

        public DigitalBinding(params string[] axisNames)
        {
            foreach (var name in axisNames)
                axisList.Add(new AxisElem { axisName = name });
        }

        public AxisElem GetAxisElem(int id)
        {
            return id >= 0 && id < axisList.Count ? axisList[id] : null;
        }
    }

    public class TouchButton : MonoBehaviour
    {
        /// <summary>The axes the button drives; the host names them, e.g. new DigitalBinding("Ability").</summary>
        public DigitalBinding pressBinding = new DigitalBinding();

        /// <summary>Host: press the button for the next frame (its axes read 1).</summary>
        public void Press()
        {
            foreach (var elem in pressBinding.axisList)
                CF2Input.PressAxis(elem.axisName);
        }
    }
}
