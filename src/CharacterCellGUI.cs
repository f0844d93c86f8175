/*
 * List cell for one character asset: Start fills the image and name from it, and a click hands the
 * asset to the detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SolveTec
{
    public class CharacterCellGUI : MonoBehaviour
    {
        public PlayerCharacter playerCharacter;
        public Image characterImage;
        public TextMeshProUGUI characterName;
        public CharacterDetailGUI detailGUI;

        public void Start()
        {
            characterImage.sprite = playerCharacter.characterImage;
            characterName.text = playerCharacter.characterName;
        }

        public void OnClick()
        {
            detailGUI.SetCharacter(playerCharacter);
        }
    }

}
