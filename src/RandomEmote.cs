/*
 * Shows emoji effects with sounds on a character. Each of the twelve named emote methods starts
 * one EffectManager emoji effect on the emote object and plays its clip. The four random methods
 * first roll against a percent chance, then pick one emote from their group with a second roll;
 * shocked and sick belong to no group.
 */
using UnityEngine;

namespace SolveTec
{
    public class RandomEmote : MonoBehaviour
    {

        public Transform emote;
        public AudioClip angryEmoteSFX;
        public AudioClip coolEmoteSFX;
        public AudioClip cryEmoteSFX;
        public AudioClip dissapointedEmoteSFX;
        public AudioClip droolEmoteSFX;
        public AudioClip happyEmoteSFX;
        public AudioClip kissEmoteSFX;
        public AudioClip sadEmoteSFX;
        public AudioClip shockedEmoteSFX;
        public AudioClip sickEmoteSFX;
        public AudioClip sillyEmoteSFX;
        public AudioClip smileEmoteSFX;

        public void angryEmote()
        {
            // The effect is attached to the emote transform's GameObject, so emote must be
            // assigned.
            Singleton<EffectManager>.Instance.emojiAngry.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(angryEmoteSFX);
        }

        public void coolEmote()
        {
            Singleton<EffectManager>.Instance.emojiCool.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(coolEmoteSFX);
        }

        public void cryEmote()
        {
            Singleton<EffectManager>.Instance.emojiCry.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(cryEmoteSFX);
        }

        public void dissapointedEmote()
        {
            Singleton<EffectManager>.Instance.emojiDisappointed.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(dissapointedEmoteSFX);
        }

        public void droolEmote()
        {
            Singleton<EffectManager>.Instance.emojiDrool.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(droolEmoteSFX);
        }

        public void happyEmote()
        {
            Singleton<EffectManager>.Instance.emojiHappy.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(happyEmoteSFX);
        }

        public void kissEmote()
        {
            Singleton<EffectManager>.Instance.emojiKiss.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(kissEmoteSFX);
        }

        public void sadEmote()
        {
            Singleton<EffectManager>.Instance.emojiSad.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(sadEmoteSFX);
        }

        public void shockedEmote()
        {
            Singleton<EffectManager>.Instance.emojiShocked.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(shockedEmoteSFX);
        }

        public void sickEmote()
        {
            Singleton<EffectManager>.Instance.emojiSick.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(sickEmoteSFX);
        }


        public void sillyEmote()
        {
            Singleton<EffectManager>.Instance.emojiSilly.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(sillyEmoteSFX);
        }


        public void smileEmote()
        {
            Singleton<EffectManager>.Instance.emojiSmile.StartEffect(emote.gameObject);
            SoundManager.PlayRandomSfx(smileEmoteSFX);
        }

        /// <summary>
        /// Random.Range(0, 100) with int arguments returns 0 to 99, so rand &lt;= chance passes for
        /// chance + 1 of the 100 values: chance 33 fires 34% of the time, 0 still fires 1%, 99 or
        /// more always fires, and a negative chance never does.
        /// </summary>
        public void randomPositiveEmote(float chance)
        {
            float rand = Random.Range(0, 100);

            if (rand <= chance)
            {
                float rand2 = Random.Range(0, 100);

                // Second roll, also 0 to 99: 66 to 99 gives smile (34%), 33 to 65 happy (33%), 0
                // to 32 cool (33%).
                if (rand2 >= 66)
                {
                    smileEmote();
                }
                else if (rand2 >= 33)
                {
                    happyEmote();
                }
                else
                {
                    coolEmote();
                }
            }
        }


        public void randomNegativeEmote(float chance)
        {
            float rand = Random.Range(0, 100);

            if (rand <= chance)
            {
                float rand2 = Random.Range(0, 100);

                // Four bands of 25 values each give cry, disappointed, angry and sad at 25%
                // apiece.
                if (rand2 >= 75)
                {
                    cryEmote();
                }
                else if (rand2 >= 50)
                {
                    dissapointedEmote();
                }
                else if (rand2 >= 25)
                {
                    angryEmote();
                }
                else 
                {
                    sadEmote();
                }
            }
        }

        public void randomTeaseEmote(float chance)
        {
            float rand = Random.Range(0, 100);

            if (rand <= chance)
            {
                float rand2 = Random.Range(0, 100);

                // Same 25% bands as the negative group: silly, cool, happy, drool.
                if (rand2 >= 75)
                {
                    sillyEmote();
                }
                else if (rand2 >= 50)
                {
                    coolEmote();
                }
                else if (rand2 >= 25)
                {
                    happyEmote();
                }
                else
                {
                    droolEmote();
                }
            }
        }

        public void randomLoveEmote(float chance)
        {
            float rand = Random.Range(0, 100);

            if (rand <= chance)
            {
                float rand2 = Random.Range(0, 100);

                // Same 34/33/33 split as the positive group: drool, happy, kiss.
                if (rand2 >= 66)
                {
                    droolEmote();
                }
                else if (rand2 >= 33)
                {
                    happyEmote();
                }
                else
                {
                    kissEmote();
                }
            }
        }
    }
}
