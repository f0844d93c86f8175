using SQLite;

namespace SolveTec
{
    /// <summary>
    /// Base of every saved row: an auto-increment primary key.
    /// </summary>
    public class LocalModel
    {
        // sqlite-net finds its key attributes by their exact type, so these are its own rather
        // than the SQLite4Unity3d ones.
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
    }
}
