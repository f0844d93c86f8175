// Stand-in for the DoozyUI menu plug-in (DoozyUI): UIManager keeps the shown (name, category) pairs and
// records every show, hide and notification in order for the host to read.
using System.Collections.Generic;
using UnityEngine;

namespace DoozyUI
{
    public static class UIManager
    {
        /// <summary>UI elements shown now, as (name, category): show adds, hide removes.</summary>
        public static readonly HashSet<(string name, string category)> Shown = new HashSet<(string name, string category)>();

        /// <summary>Every show and hide in order; action is "show" or "hide".</summary>
        public static readonly List<(string action, string name, string category)> Calls = new List<(string action, string name, string category)>();

        /// <summary>Every notification in order.</summary>
        public static readonly List<(string prefabName, float lifetime, string title, string message, Sprite icon)> Notifications
            = new List<(string prefabName, float lifetime, string title, string message, Sprite icon)>();

        public static void ShowUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            Shown.Add((elementName, elementCategory));
            Calls.Add(("show", elementName, elementCategory));
        }

        public static void HideUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            Shown.Remove((elementName, elementCategory));
            Calls.Add(("hide", elementName, elementCategory));
        }

        public static void ShowNotification(string prefabName, float lifetime, bool addToNotificationQueue, string title, string message, Sprite icon)
        {
            Notifications.Add((prefabName, lifetime, title, message, icon));
        }

        internal static void ResetStatics()
        {
            Shown.Clear();
            Calls.Clear();
            Notifications.Clear();
        }
    }

    /// <summary>A UI panel; the game only holds references to it.</summary>
    public class UIElement : MonoBehaviour
    {
    }
}
