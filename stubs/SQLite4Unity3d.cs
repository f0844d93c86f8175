// Stand-in for SQLite4Unity3d, the Unity repackaging of sqlite-net: NuGet sqlite-net-pcl (namespace SQLite)
// does the work; this shim declares in SQLite4Unity3d the attribute the game names, built on sqlite-net's.
namespace SQLite4Unity3d
{
    /// <summary>sqlite-net finds its index attributes by base type, so this one takes effect.</summary>
    public class IndexedAttribute : SQLite.IndexedAttribute
    {
        public IndexedAttribute()
        {
        }

        public IndexedAttribute(string name, int order) : base(name, order)
        {
        }
    }
}
