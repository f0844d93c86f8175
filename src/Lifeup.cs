/*
 * Raises player life by value, capped at MaxLife, e.g. life 8 plus 5 with a max of 10 gives 10.
 */
using UnityEngine;

namespace SolveTec
{
    public class Lifeup : Powerup
    {
        public override void GetPower(Player player)
        {
            float life = player.playerLife.Life + value;
            if (life >= player.playerLife.MaxLife)
            {
                player.playerLife.Life = player.playerLife.MaxLife;
            }
            else
            {
                player.playerLife.Life = life;
            }
        }
    }
}
