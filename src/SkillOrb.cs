/*
 * Pickup that shows an ability's sprite; ObtainSkill records the skill as unlocked in PlayerPrefs
 * under its skill name and shows an unlock notification with that name and sprite.
 */
using UnityEngine;
using DoozyUI;

namespace SolveTec
{
    public class SkillOrb : MonoBehaviour 
    {
        public Ability ability;
        public SpriteRenderer icon;

        void Start()
        {
            icon.sprite = ability.sprite;
            if (Singleton<GameSettings>.Instance.HasAbility(ability.skillName))
            {
            }
        }

        public void ObtainSkill()
        {
            PlayerPrefs.SetInt(ability.skillName, 1);
            UIManager.ShowNotification("SkillNotification", 3.3f, true, ability.skillName, "Skill unlocked!", ability.sprite);
        }
    }
}
