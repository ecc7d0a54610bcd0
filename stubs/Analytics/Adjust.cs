// Stand-in for the Adjust attribution plug-in (Adjust, com.adjust.sdk): calls are accepted, nothing is sent, so no response comes back.
using System;
using System.Collections.Generic;
using com.adjust.sdk;

public static class Adjust
{
    public static void appDidLaunch(string appToken, AdjustUtil.AdjustEnvironment environment, AdjustUtil.LogLevel logLevel, bool eventBuffering) { }
    public static void trackEvent(string eventToken, Dictionary<string, string> parameters = null) { }
    public static void trackRevenue(double cents, string eventToken = null, Dictionary<string, string> parameters = null) { }
    public static void setResponseDelegate(Action<ResponseData> responseDelegate, string sceneName = "Adjust") { }
}

namespace com.adjust.sdk
{
    public static class AdjustUtil
    {
        public enum AdjustEnvironment { Sandbox, Production }
        public enum LogLevel { Verbose, Info }
    }

    public class ResponseData
    {
        public string trackerName;
    }
}
