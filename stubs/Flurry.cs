// Stand-in for the Flurry analytics SDK: calls are kept in a list and printed, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace FlurrySDK
{
    public static class Flurry
    {
        public enum LogLevel
        {
            VERBOSE,
            DEBUG,
            INFO,
            WARN,
            ERROR
        }

        public enum EventRecordStatus
        {
            Failed,
            Recorded,
            AnalyticsDisabled
        }

        public static List<string> calls = new List<string>();

        public class Builder
        {
            bool crashReporting;
            bool logEnabled;
            LogLevel logLevel = LogLevel.WARN;

            public Builder WithCrashReporting(bool enabled)
            {
                crashReporting = enabled;
                return this;
            }

            public Builder WithLogEnabled(bool enabled)
            {
                logEnabled = enabled;
                return this;
            }

            public Builder WithLogLevel(LogLevel level)
            {
                logLevel = level;
                return this;
            }

            public void Build(string apiKey)
            {
                Record("Build " + apiKey + " crashReporting=" + crashReporting + " log=" + logEnabled + " level=" + logLevel);
            }
        }

        public static EventRecordStatus LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            string args = parameters == null ? "" : string.Join(",", parameters.Select(p => p.Key + "=" + p.Value));
            Record("LogEvent " + eventId + " {" + args + "}");
            // Every call answers Recorded here, including before Build. The Flurry SDK passes on
            // the status of the real logging call, which can also be Failed or AnalyticsDisabled.
            return EventRecordStatus.Recorded;
        }

        static void Record(string call)
        {
            calls.Add(call);
            UnityEngine.Debug.Log("Flurry: " + call);
        }
    }
}
