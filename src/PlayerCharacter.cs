/*
 * Asset describing a selectable character; key links it to saved Character rows, and prefab is
 * what the spawn point instantiates.
 */
using UnityEngine;

namespace SolveTec
{
    [CreateAssetMenu(menuName = "Character")]
    public class PlayerCharacter : ScriptableObject
    {
        public GameObject prefab;
        public string characterName;
        public string key;
        public string detail;
        public string requirement;
        public Ability primaryAbility;
        public Ability secondaryAbility;
        public Sprite characterImage;
    }

}
