/*
 * SQLite row for a character's saved state; CharacterManager matches key against PlayerCharacter
 * keys and reads active.
 */
using SQLite4Unity3d;

namespace SolveTec
{
    public class Character : LocalModel
    {
        [SQLite4Unity3d.Indexed]
        public string key { get; set; }
        public string name { get; set; }

        public bool active { get; set; }
        public bool unlocked { get; set; }
        public bool isClaimed { get; set; }

    }
}
