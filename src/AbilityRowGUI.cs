/*
 * Fills one UI row from an Ability: its skillName and detail go into the two TextMeshPro labels,
 * and its sprite goes into the icon image.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace SolveTec
{
    public class AbilityRowGUI : MonoBehaviour
    {
        public TextMeshProUGUI abilityName;
        public TextMeshProUGUI detail;
        public Image icon;

        /// <summary>
        /// Sets the ability.
        /// </summary>
        /// <param name="ability">Ability.</param>
        public void SetAbility(Ability ability)
        {
            this.abilityName.text = ability.skillName;
            this.detail.text = ability.detail;
            this.icon.sprite = ability.sprite;
        }
    }
}
