// Stand-in for the GameAnalytics service (not rebuilt): it sends nothing. Each event is kept in
// order in Events, for the host to read, and written as one line.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static List<string> Events = new List<string>();

        public static void Initialize()
        {
        }

        public static void NewDesignEvent(string eventName)
        {
            Report("design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Report("design " + eventName + " " + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Report("progression " + progressionStatus + " " + progression01 + " " + score);
        }

        static void Report(string e)
        {
            Events.Add(e);
            Engine.Print("analytics: " + e);
        }
    }
}
