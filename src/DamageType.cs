namespace SolveTec
{
    /// <summary>
    /// One flag for each kind of attack: an armour is hurt by the kinds it shares a flag with.
    /// </summary>
    [System.Flags]
    public enum DamageType
    {
        None = 0,
        Bite = 1,
        Area = 2,
        Collision = 4,
        Stone = 8
    }
}
