// Stand-in for the GameAnalytics SDK (an outside service): every event is printed with its
// parameters and kept in GameAnalytics.events.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static List<string> events = new List<string>();

        static void Record(string line) { events.Add(line); Debug.Log("[GameAnalytics] " + line); }
        public static void NewDesignEvent(string eventName) => Record("design " + eventName);
        public static void NewProgressionEvent(GAProgressionStatus status, string progression) => Record("progression " + status + " " + progression);
        public static void NewProgressionEvent(GAProgressionStatus status, string progression, int score) => Record("progression " + status + " " + progression + " score " + score);

        /// <summary>
        /// The receipt and signature are ignored here; the GameAnalytics SDK sends them along for
        /// receipt validation.
        /// </summary>
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) =>
            Record("business " + amount + " " + currency + " " + itemType + " " + itemId + " " + cartType);
    }
}
