// Stand-in for the DeltaDNA analytics SDK (an outside service). Every event is printed with its
// parameters and kept in DDNA.Instance.events. There is no engage server: RequestEngagement answers
// null unless a test has put parameters in engageParameters. Upload prints how many events went.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeltaDNA
{
    public class GameEvent
    {
        public string name;
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public GameEvent(string name) { this.name = name; }
        public GameEvent AddParam(string key, object value) { parameters[key] = value; return this; }
        public override string ToString() => name + " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}";
    }

    public class Product
    {
        readonly List<string> parts = new List<string>();
        public Product AddItem(string name, string type, int amount) { parts.Add(amount + " x " + name + " (" + type + ")"); return this; }
        public Product SetRealCurrency(string currency, int amount) { parts.Add(amount + " " + currency); return this; }
        public override string ToString() => string.Join(", ", parts);
    }

    public class Engagement
    {
        public Engagement(string decisionPoint) { }
    }

    public class Settings
    {
        public bool DebugMode;
    }

    public class DDNA
    {
        static DDNA instance;
        public static DDNA Instance => instance ?? (instance = new DDNA());

        public Settings Settings = new Settings();
        public string ClientVersion;
        public List<GameEvent> events = new List<GameEvent>();
        int uploaded;
        /// <summary>For tests: the engage parameters, as an engage server would answer them.</summary>
        public Dictionary<string, object> engageParameters;

        public void StartSDK(string environmentKey, string collectUrl, string engageUrl) => Debug.Log("[DeltaDNA] started, client version " + ClientVersion);
        public void RecordEvent(string name) => RecordEvent(new GameEvent(name));
        public void RecordEvent(GameEvent gameEvent) { events.Add(gameEvent); Debug.Log("[DeltaDNA] event " + gameEvent); }

        public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback) =>
            callback(engageParameters == null ? null : new Dictionary<string, object> { { "parameters", engageParameters } });

        public void Upload() { Debug.Log("[DeltaDNA] uploaded " + (events.Count - uploaded) + " events"); uploaded = events.Count; }
    }
}
