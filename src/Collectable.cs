/*
 * Pickup that fires on contact with a Player: it plays an effect and sound, may show a tease
 * emote, hides itself, and then announces the pickup through a static C# event and a per-object
 * UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec
{
    public class Collectable : MonoBehaviour
    {
        public static event Collected OnCollected;
        public delegate void Collected(Collectable collectable, Vector3 position);

        public UnityEvent OnCollectedUE;
        public CollectableType type;
        public int orderNumber;
        public EffectParticle collectEffect;
        public AudioClip soundEffect;
        
        public void Collect(Player player)
        {
            player.randomTeaseEmote(33);
            collectEffect.StartEffect(transform.position, null, false);
            SoundManager.PlaySingle(soundEffect);
            // The object is already inactive when listeners of both events run.
            gameObject.SetActive(false);

            if (OnCollected != null)
                OnCollected(this, player.cTransform.position);

            if (OnCollectedUE != null)
                OnCollectedUE.Invoke();
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            Player player = collision.gameObject.GetComponent<Player>();
            if (player != null)
                Collect(player);
        }
    }
}
