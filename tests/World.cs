using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolveTec.Tests
{
    /// <summary>
    /// Base of every test: a fresh world (objects, time, input, saved data in a new folder).
    /// </summary>
    public abstract class World
    {
        protected World()
        {
            EngineHost.Reset();
            EngineHost.LogEnabled = false;
            EngineHost.DataPath = Directory.CreateTempSubdirectory("game-test-").FullName;
            // The game's own statics outlive a world: the map lock and the cached upgrades.
            ButtonController.mapIsLocked = false;
            if (PlayerStats.PassiveStatList.Count > 0)
                PlayerStats.RemoveAllPassiveStat();
        }

        /// <summary>The handlers now on a static event of the game.</summary>
        protected static Delegate[] Handlers(Type type, string eventName)
        {
            var handlers = (Delegate)type.GetField(eventName, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return handlers == null ? new Delegate[0] : handlers.GetInvocationList();
        }
    }
}
