/*
 * Pairs each configured PlayerCharacter asset with the Character row saved under the same key and
 * decides which one is active. Awake builds the map, and GetActiveCharacter, which
 * PlayerSpawnPoint calls in Start, reads it, so the map has to be loaded before a spawn point
 * starts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SolveTec
{
    public class CharacterManager : Singleton<CharacterManager>
    {

        public List<PlayerCharacter> playerCharacters;
        public Dictionary<string, CharacterPlayerPair> characterPlayerMap;
        
        /// <summary>
        /// A pair's active flag stays false until a saved row with its key is found.
        /// </summary>
        public class CharacterPlayerPair
        {
            public PlayerCharacter playerCharacter;
            public Character character;
            public bool active = false;
        }

        public override void Awake()
        {
            base.Awake();
            LoadCharacters();
        }

        public void LoadCharacters()
        {
            characterPlayerMap = new Dictionary<string, CharacterPlayerPair>();
            List<Character> characters = LocalRepository.Instance.GetAll<Character>().ToList();

            foreach (PlayerCharacter playerCharacter in playerCharacters)
            {
                CharacterPlayerPair pair = new CharacterPlayerPair();
                pair.playerCharacter = playerCharacter;
                // Add throws if two assets share a key.
                characterPlayerMap.Add(playerCharacter.key, pair);
            }

            // Saved rows with no matching asset are ignored.
            foreach (Character character in characters)
            {
                if (characterPlayerMap.ContainsKey(character.key))
                {
                    characterPlayerMap[character.key].character = character;
                    characterPlayerMap[character.key].active = character.active;
                }
            }
        }

        /// <summary>
        /// Returns the first active pair in dictionary order; when none is active it logs and falls
        /// back to the first asset, and an empty list makes that index throw.
        /// </summary>
        public PlayerCharacter GetActiveCharacter()
        {
            foreach (CharacterPlayerPair pair in characterPlayerMap.Values)
            {
                if (pair.active)
                    return pair.playerCharacter;
            }
            Debug.Log("No active character found");
            return playerCharacters[0];
        }
    }

}
