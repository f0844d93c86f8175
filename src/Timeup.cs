/*
 * Pickup whose power passes its value to LevelManager.AddTime.
 */
namespace SolveTec
{
    public class Timeup : Powerup
    {
        public override void GetPower(Player player)
        {
            LevelManager.Instance.AddTime(value);
        }
    }
}
