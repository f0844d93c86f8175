/*
 * Holds one shared set of Inspector-assigned effect assets, reached through the Singleton base. It
 * contains twelve emoji effects, three particle effects, three label icons and the label effect,
 * which other code reads through the instance.
 */
using UnityEngine;

namespace SolveTec
{
    public class EffectManager : Singleton<EffectManager>
    {
        [Header("Emojis")]
        public EffectEmoji emojiAngry;
        public EffectEmoji emojiCool;
        public EffectEmoji emojiCry;
        public EffectEmoji emojiDisappointed;
        public EffectEmoji emojiDrool;
        public EffectEmoji emojiHappy;
        public EffectEmoji emojiKiss;
        public EffectEmoji emojiSad;
        public EffectEmoji emojiShocked;
        public EffectEmoji emojiSick;
        public EffectEmoji emojiSilly;
        public EffectEmoji emojiSmile;

        [Header("Effects")]
        public EffectParticle fishDeath;
        public EffectParticle orbCollect;
        public EffectParticle attackSmall;

        [Header("Label")]
        public Sprite attackIcon;
        public Sprite goldIcon;
        public Sprite sizeIcon;
        public EffectLabel labelEffect;
    }
}
