// Stand-in for the AppsFlyer attribution SDK (global AppsFlyer class): the keys and the init call are
// recorded for the host to read; nothing is sent.
public static class AppsFlyer
{
    public static string DevKey { get; private set; }
    public static string AppId { get; private set; }
    /// <summary>The callback object named by the last init, and how many inits there were.</summary>
    public static string CallbackObjectName { get; private set; }
    public static int InitCount { get; private set; }

    public static void setAppsFlyerKey(string key)
    {
        DevKey = key;
    }

    public static void setAppID(string appleAppId)
    {
        AppId = appleAppId;
    }

    public static void init(string devKey, string callbackObject)
    {
        DevKey = devKey;
        CallbackObjectName = callbackObject;
        InitCount++;
    }

    internal static void ResetStatics()
    {
        DevKey = AppId = CallbackObjectName = null;
        InitCount = 0;
    }
}
