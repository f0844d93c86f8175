using System.Collections;
using UnityEngine;

namespace SolveTec
{
    [CreateAssetMenu(menuName = "Ability/Spin")]
    public class SpinAbility : Ability
    {
        public float duration = 1f;

        /// <summary>
        /// The spin attack, a bite all round the player, is switched on for duration seconds.
        /// </summary>
        public override void Activate(Player player)
        {
            player.StartCoroutine(Spin(player.spinAttack.gameObject));
        }

        IEnumerator Spin(GameObject spinAttack)
        {
            spinAttack.SetActive(true);
            yield return new WaitForSeconds(duration);
            spinAttack.SetActive(false);
        }
    }
}
