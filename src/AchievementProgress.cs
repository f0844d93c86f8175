namespace SolveTec
{
    /// <summary>
    /// Saved row for an achievement's progress; key matches Achievement.key.
    /// </summary>
    public class AchievementProgress : LocalModel
    {
        public string key { get; set; }
        public string name { get; set; }
        public int progress { get; set; }
        public int achievementPoints { get; set; }
        public int evolvePoints { get; set; }

        public bool isCompleted { get; set; }
        public bool isClaimed { get; set; }
    }
}
