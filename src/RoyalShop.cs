/*
 * Entering this trigger with a Player-tagged collider opens the Upgrades menu and hides the
 * in-game interface and control panels.
 */
using UnityEngine;

namespace SolveTec
{
    public class RoyalShop : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag == "Player")
            {
                DoozyUI.UIManager.ShowUiElement("Upgrades", "Main Menu");
                DoozyUI.UIManager.HideUiElement("Interface Panel", "Player GUI");
                DoozyUI.UIManager.HideUiElement("Controls Panel", "Player GUI");
            }
        }
    }
}
