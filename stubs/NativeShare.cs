// Stand-in for the NativeShare plug-in (global NativeShare class): each share's text and file are
// recorded for the host to read; no share sheet opens.
using System.Collections.Generic;

public static class NativeShare
{
    /// <summary>Every share in order.</summary>
    public static readonly List<(string text, string file)> Shared = new List<(string text, string file)>();

    public static void Share(string body, string filePath = "", string url = "", string subject = "", string mimeType = "text/html", bool chooser = false, string chooserText = "")
    {
        Shared.Add((body, filePath));
    }

    internal static void ResetStatics()
    {
        Shared.Clear();
    }
}
