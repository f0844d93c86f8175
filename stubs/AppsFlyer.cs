// Stand-in for the AppsFlyer attribution SDK (global AppsFlyer class): the calls do nothing; nothing is
// sent.
public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string appleAppId)
    {
    }

    public static void init(string devKey, string callbackObject)
    {
    }
}
