namespace SolveTec
{
    /// <summary>
    /// Saved row for a level's best results; levelKey matches Level.levelKey.
    /// </summary>
    public class LevelProgress : LocalModel
    {
        [SQLite4Unity3d.Indexed]
        public string levelKey { get; set; }
        public int bestScore { get; set; }
        public float bestTime { get; set; }
        public int stars { get; set; }
        public float size { get; set; }

        public bool isCompleted { get; set; }
        public bool isStarUnlocked { get; set; }
    }
}
