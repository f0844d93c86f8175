namespace SolveTec
{
    /// <summary>
    /// Tutorial steps in order; PauseTimeline compares its pause count with the step's number.
    /// </summary>
    public enum TutorialState
    {
        Start,
        Swim,
        Eat,
        Grow,
        Done
    }
}
