// Stand-in for the GameAnalytics SDK: calls are kept in a list and printed, nothing is sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static List<string> calls = new List<string>();

        public static void Initialize()
        {
            Record("Initialize");
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression)
        {
            Record("NewProgressionEvent " + status + " " + progression);
        }

        static void Record(string call)
        {
            calls.Add(call);
            UnityEngine.Debug.Log("GameAnalytics: " + call);
        }
    }
}
