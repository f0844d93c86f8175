// Stand-in for the ControlFreak2 touch-input plug-in (ControlFreak2): CF2Input, the on-screen joystick and
// buttons read what the host sets. A "press" lasts until the end of the next EngineHost.Frame.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        static readonly Dictionary<KeyCode, int> keysPressed = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, int> axesPressed = new Dictionary<string, int>();
        internal static readonly List<TouchJoystick> sticksHeld = new List<TouchJoystick>();

        /// <summary>Set by the host.</summary>
        public static Vector3 mousePosition { get; set; }

        public static InputRig.Touch[] touches { get; } = new InputRig.Touch[0];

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
            return Pressed(keysPressed, key);
        }

        /// <summary>A held joystick counts as a touch on the screen, so as mouse button 0.</summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && sticksHeld.Exists(j => j != null);
        }

        public static float GetAxisRaw(string axisName)
        {
            if (axisName == null)
                return 0f;
            if (Pressed(axesPressed, axisName))
                return 1f;
            return 0f;
        }

        // Host side

        /// <summary>The key reads down for the next frame only.</summary>
        public static void SetKeyDown(KeyCode key)
        {
            keysPressed[key] = Time.frameCount;
        }

        /// <summary>The axis reads 1 for the next frame only.</summary>
        public static void PressAxis(string axisName)
        {
            axesPressed[axisName] = Time.frameCount;
        }

        internal static void ResetStatics()
        {
            keysPressed.Clear();
            axesPressed.Clear();
            sticksHeld.Clear();
            mousePosition = Vector3.zero;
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
