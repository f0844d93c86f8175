using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolveTec;

namespace Assets.Plugins.SmartLevelsMap.Scripts
{
    /// <summary>
    /// The level map: its MapLevels by key and editor number, their saved progress and locks, and
    /// the level where the character stands. The maps are static so level scenes read them too.
    /// </summary>
    public class LevelsMap : MonoBehaviour
    {
        public static LevelsMap Instance;
        public static Dictionary<string, MapLevel> levelKeyMap = new Dictionary<string, MapLevel>();
        public static Dictionary<int, MapLevel> editorNumberMap = new Dictionary<int, MapLevel>();
        public static MapLevel CharacterLevel;

        public static event EventHandler<LevelReachedEventArgs> LevelSelected;
        public static event EventHandler<LevelReachedEventArgs> LevelReached;

        public Transform character;
        public SQLMapProgressManager progressManager;

        private void Awake()
        {
            Instance = this;
            progressManager = new SQLMapProgressManager();
            List<MapLevel> mapLevels = GetComponentsInChildren<MapLevel>().OrderBy(x => x.editorNumber).ToList();
            levelKeyMap = new Dictionary<string, MapLevel>();
            editorNumberMap = new Dictionary<int, MapLevel>();

            MapLevel previous = null;
            foreach (MapLevel mapLevel in mapLevels)
            {
                levelKeyMap[mapLevel.level.levelKey] = mapLevel;
                editorNumberMap[mapLevel.editorNumber] = mapLevel;
                LevelProgress progress = progressManager.LoadLevelProgress(mapLevel.level.levelKey);
                // Open when first, after a completed level, or with progress of its own.
                bool isLocked = previous != null && progressManager.IsLevelLocked(previous.level.levelKey) && progress == null;
                mapLevel.UpdateState(progress, isLocked);
                previous = mapLevel;
            }

            // The level to play next: the one after the last completed, else the first not completed.
            string next = Singleton<GameSettings>.Instance.LastCompletedLevel;
            CharacterLevel = GetLevel(next)
                ?? mapLevels.FirstOrDefault(x => x.levelProgress == null || !x.levelProgress.isCompleted)
                ?? mapLevels.LastOrDefault();
            MoveCharacter(CharacterLevel);
        }

        public MapLevel GetLevel(string levelKey)
        {
            return levelKey != null && levelKeyMap.ContainsKey(levelKey) ? levelKeyMap[levelKey] : null;
        }

        /// <summary>
        /// A click selects the level and, when it is not locked, moves the character there. Clicks
        /// are ignored while a menu locks the map.
        /// </summary>
        public void ClickLevel(MapLevel mapLevel)
        {
            if (ButtonController.mapIsLocked)
                return;

            LevelReachedEventArgs args = new LevelReachedEventArgs(mapLevel);
            LevelSelected?.Invoke(this, args);
            if (!mapLevel.isLocked)
            {
                CharacterLevel = mapLevel;
                MoveCharacter(mapLevel);
                LevelReached?.Invoke(this, args);
            }
        }

        void MoveCharacter(MapLevel mapLevel)
        {
            if (character != null && mapLevel != null)
                character.position = mapLevel.transform.position;
        }
    }
}
