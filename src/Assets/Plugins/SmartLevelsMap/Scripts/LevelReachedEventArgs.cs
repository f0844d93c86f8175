/*
 * Carries the clicked MapLevel to handlers of LevelsMap's LevelSelected and LevelReached events.
 */
using System;

namespace Assets.Plugins.SmartLevelsMap.Scripts
{
    public class LevelReachedEventArgs : EventArgs
    {
        public MapLevel MapLevel { get; private set; }

        public LevelReachedEventArgs(MapLevel mapLevel)
        {
            MapLevel = mapLevel;
        }
    }
}
