using UnityEngine;
using DG.Tweening;

namespace SolveTec
{
    /// <summary>
    /// A spawn point
    /// You can make a enemy instantiate itself, You can only touch the ai
    /// </summary>
    public class SpawnPoint : MonoBehaviour
    {
        //Variables

        public CreatureAI ai;

        public SpriteRenderer sr;

        private void OnBecameVisible()
        {
            SpawnAI();
        }

        public void SpawnAI()
        {
            // A spawn point with no AI removes itself.
            if (ai == null)
            {
                Destroy(gameObject);
                return;
            }

            // Activates only once; an AI that is already active is left alone, so repeat triggers
            // from visibility or range do nothing.
            if (!ai.gameObject.activeSelf)
            {
                ai.gameObject.SetActive(true);
                ai.activeBehavior.ExecuteBehavior();
            }
        }
    }
}
