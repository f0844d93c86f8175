namespace SolveTec
{
    /// <summary>
    /// How an achievement's progress is kept: added up, or the highest value reached.
    /// </summary>
    public enum AchievementType
    {
        Added,
        Highest
    }
}
