/*
 * Shows or hides its own GameObject depending on the ad-free purchase: with display true the
 * object is visible only once the purchase is made, with false only before it. It rechecks on
 * Start, on enable, and on the purchase event.
 */
using UnityEngine;

namespace SolveTec
{
    public class DisplayOnPurchased : MonoBehaviour
    {
        //If true displays object if purchased
        public bool display;

        private void Start()
        {
            
           SetDisplay();
        }

        private void OnEnable()
        {
            SetDisplay();

            GameSettings.OnPurchasedAdFree += SetDisplay;
        }

        private void OnDisable()
        {
           
            GameSettings.OnPurchasedAdFree -= SetDisplay;
        }

        private void SetDisplay()
        {
            // Unity's overloaded null check stops a late event call on a destroyed component from
            // touching it.
            if (this != null && gameObject != null)
            {
                if (Singleton<GameSettings>.Instance.IsPurchased())
                {
                    gameObject.SetActive(display);
                }
                else
                {
                    gameObject.SetActive(!display);
                }
            }
        }
    }
}
