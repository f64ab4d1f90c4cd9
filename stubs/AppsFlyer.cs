// Stand-in for the AppsFlyer attribution SDK: calls are kept in a list and printed, nothing is sent.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static List<string> calls = new List<string>();

    public static void setAppsFlyerKey(string devKey)
    {
        Record("setAppsFlyerKey " + devKey);
    }

    public static void setIsDebug(bool isDebug)
    {
        Record("setIsDebug " + isDebug);
    }

    public static void setAppID(string appId)
    {
        Record("setAppID " + appId);
    }

    public static void init(string devKey)
    {
        Record("init " + devKey);
    }

    static void Record(string call)
    {
        calls.Add(call);
        UnityEngine.Debug.Log("AppsFlyer: " + call);
    }
}
