/*
 * On Start, spawns the active character's prefab at this object's position and rotation.
 */
using UnityEngine;

namespace SolveTec
{
    public class PlayerSpawnPoint : MonoBehaviour
    {
        void Start()
        {
            Instantiate(Singleton<CharacterManager>.Instance.GetActiveCharacter().prefab, transform.position, transform.rotation);
        }
    }

}
