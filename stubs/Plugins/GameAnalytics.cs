// Stand-in for the GameAnalytics SDK: each event is logged and kept in GameAnalytics.Events.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        /// <summary>Every event sent, as "design:name" or "progression:Status:a:b:c".</summary>
        public static readonly List<string> Events = new List<string>();

        public static void NewDesignEvent(string eventName) => Record("design:" + eventName);

        /// <summary>
        /// Events only go to this list and the Unity log in this stub; the real SDK sends them to
        /// the GameAnalytics service.
        /// </summary>
        internal static void Record(string e)
        {
            Events.Add(e);
            Debug.Log("GameAnalytics event " + e);
        }
    }
}

namespace GameAnalyticsSDK.Events
{
    public static class GA_Design
    {
        public static void NewEvent(string eventName) => GameAnalytics.NewDesignEvent(eventName);
    }

    public static class GA_Progression
    {
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
            => GameAnalytics.Record("progression:" + progressionStatus + ":" + progression01 + ":" + progression02 + ":" + progression03);
    }
}
