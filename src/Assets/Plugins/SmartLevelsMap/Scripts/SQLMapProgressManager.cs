/*
 * Keeps a per-level progress cache, keyed by level key, in front of a local repository table of
 * LevelProgress rows. The constructor creates the table and fills the cache. After that, reads are
 * answered from the cache alone, and each write changes the cached object and then inserts,
 * updates or deletes that same object in the repository. Keys that are not cached are logged and
 * ignored by every method except SaveLevelProgress, which inserts them.
 */
using UnityEngine;
using System.Collections;
using SolveTec;
using System.Collections.Generic;

namespace Assets.Plugins.SmartLevelsMap.Scripts { 
	
	public class SQLMapProgressManager {

        private LocalRepository localRepository;
        /// <summary>
        /// Changes made directly through this public dictionary reach storage only when a method
        /// here passes the object to the repository.
        /// </summary>
        public Dictionary<string, LevelProgress> cachedLevelProgress;
        
        public SQLMapProgressManager() {
        	localRepository = LocalRepository.Instance;
            // The table has to exist before refreshCache reads all rows from it.
            localRepository.CreateTable<LevelProgress>();
            cachedLevelProgress = new Dictionary<string, LevelProgress>();
            refreshCache();
        }

        /// <summary>
        /// The cache is not cleared first, and rows with a null key are skipped. When several rows
        /// share a key, the first one read stays unless a later completed row has a higher
        /// bestScore. For example, with 100 cached, a completed row scoring 150 replaces it, but
        /// one scoring 80 does not.
        /// </summary>
        public void refreshCache() {
            IEnumerable<LevelProgress> allLevelsProgress = localRepository.GetAll<LevelProgress>();
            foreach(LevelProgress progress in allLevelsProgress) {
                if (progress.levelKey != null && !cachedLevelProgress.ContainsKey(progress.levelKey)) {
                    cachedLevelProgress.Add(progress.levelKey, progress);
                } else if (progress.levelKey != null && progress.isCompleted && cachedLevelProgress.ContainsKey(progress.levelKey)) { //updates with the "higher" values
                    cachedLevelProgress[progress.levelKey] = cachedLevelProgress[progress.levelKey].bestScore < progress.bestScore ? progress : cachedLevelProgress[progress.levelKey];
                }
            }
        }

        public void ClearLevelProgress(string levelKey) {
            if (cachedLevelProgress.ContainsKey(levelKey)) {
                localRepository.Delete(cachedLevelProgress[levelKey]);
                cachedLevelProgress.Remove(levelKey);
            } else {
                Debug.Log("ClearLevelProgress - levelKey not cached: " + levelKey);
            }
        }

        public LevelProgress LoadLevelProgress(string levelKey) {
            if (cachedLevelProgress.ContainsKey(levelKey)) {
                return cachedLevelProgress[levelKey];
            } else {
                Debug.Log("LoadLevelProgress - levelKey not cached: " + levelKey);
                return null;
            }
            
        }

        public void UnlockStar(string levelKey)
        {
            if (cachedLevelProgress.ContainsKey(levelKey))
            {
                cachedLevelProgress[levelKey].isStarUnlocked = true;
                localRepository.Update(cachedLevelProgress[levelKey]);
            }
            else
            {
                Debug.Log("UnlockStar - levelKey not cached: " + levelKey);
            }
        }

        public void SaveLevelProgress(string levelKey, float bestTime, int bestScore, int stars,
            float size)
        {
            Debug.Log("saving..");
            // Each field can only be raised. With 2 stars cached, saving 1 keeps 2 and saving 3
            // stores 3; bestTime likewise keeps the larger value.
            if (cachedLevelProgress.ContainsKey(levelKey)) {
                if (cachedLevelProgress[levelKey].stars < stars)
                {
                    cachedLevelProgress[levelKey].stars = stars;
                }
                if (cachedLevelProgress[levelKey].size < size) {
                    cachedLevelProgress[levelKey].size = size;
                }
                if (cachedLevelProgress[levelKey].bestTime < bestTime)
                {
                    cachedLevelProgress[levelKey].bestTime = bestTime;
                }
                if (cachedLevelProgress[levelKey].bestScore < bestScore)
                {
                    cachedLevelProgress[levelKey].bestScore = bestScore;
                }
                Debug.Log("updating");
                localRepository.Update(cachedLevelProgress[levelKey]);
            } else {
                // The instance inserted here is the one cached, so later updates write back
                // through it.
                LevelProgress levelProgress = new LevelProgress
                {
                    levelKey = levelKey,
                    bestTime = bestTime,
                    bestScore = bestScore,
                    stars = stars,
                    size = size
                };
                Debug.Log("inserting");
                localRepository.Insert(levelProgress);
                cachedLevelProgress.Add(levelProgress.levelKey, levelProgress);
            }
          
        }

        /// <summary>
        /// An unknown key counts as locked.
        /// </summary>
        public bool IsLevelLocked(string levelKey) {
            if (cachedLevelProgress.ContainsKey(levelKey) && cachedLevelProgress[levelKey].isCompleted) {
                return false;
            } else {
                return true;
            }

        }

    }
}
