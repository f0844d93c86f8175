/*
 * Shows a player character's picture, name and two abilities. On start it finds the active
 * character's position in the list by key.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;

namespace SolveTec
{
	public class CharacterDetailGUI: MonoBehaviour
	{
		public List<PlayerCharacter> playerCharacters;
		public PlayerCharacter selectedCharacter;

		public int index;

		public Image characterImage;
		public TextMeshProUGUI characterName;
		public TextMeshProUGUI detail;

		public AbilityRowGUI primaryAbility;
		public AbilityRowGUI secondaryAbility;

		void Start() {
			
			selectedCharacter = Singleton<CharacterManager>.Instance.GetActiveCharacter();
			this.index = 0;
			// Counts the entries before the first key match. If no character matches, index ends
			// equal to the list's count.
			foreach (PlayerCharacter character in this.playerCharacters) {

				if (character.key == selectedCharacter.key) {
					break;
				} else {
					this.index += 1;
				}
			}
		}

		/// <summary>
		/// Fills the view from the given character only. It doesn't change selectedCharacter or
		/// index.
		/// </summary>
		public void SetCharacter(PlayerCharacter playerCharacter) {

			this.characterImage.sprite = playerCharacter.characterImage;

			this.characterName.text = playerCharacter.characterName;

			this.primaryAbility.SetAbility(playerCharacter.primaryAbility);
			this.secondaryAbility.SetAbility(playerCharacter.secondaryAbility);
		}
	}
}
