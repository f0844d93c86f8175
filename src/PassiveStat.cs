namespace SolveTec
{
    /// <summary>
    /// Saved row for one bought upgrade tier of a type ("Life", "Speed", "DASH"...).
    /// </summary>
    public class PassiveStat : LocalModel
    {
        public string type { get; set; }
        public int price { get; set; }
        public int evolvePrice { get; set; }
    }
}
