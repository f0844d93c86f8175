/*
 * Base for pickups: on contact with a Player it plays an effect and sound, applies the subclass's
 * GetPower, shows a "+ value" label at the player, then hides itself.
 */
using UnityEngine;

namespace SolveTec
{
    public abstract class Powerup : MonoBehaviour
    {
        public EffectParticle collectEffect;
        public Sprite icon;
        public AudioClip soundEffect;
        public Player player;
        public int value;
        public float duration;

        public abstract void GetPower(Player player);

        void OnTriggerEnter2D(Collider2D collision)
        {
            // This local, not the player field, is what GetPower receives.
            Player player = collision.gameObject.GetComponent<Player>();
            if (player != null)
            {
                collectEffect.StartEffect(transform.position, null, false);
                SoundManager.PlaySingle(soundEffect);

                GetPower(player);

                Singleton<EffectManager>.Instance.labelEffect.StartEffect(string.Format("+ {0}", value), player.cTransform.position, icon, EffectColor.White, 2, Direction.Up); 
                gameObject.SetActive(false);
            }

        }
    }

}
