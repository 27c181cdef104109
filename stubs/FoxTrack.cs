// Stand-in for the FoxTrack analytics SDK (Galtavex.Fox): a plain replacement written from what the game calls.
// Sending an event prints "fox NAME KEY=VALUE..." instead of reporting it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Galtavex
{
    public class FoxEvent
    {
        public readonly string name;
        public readonly int id;
        internal readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
        public FoxEvent(string name, int id) { this.name = name; this.id = id; }
        public void addParam(string key, string value) => parameters.Add(new KeyValuePair<string, string>(key, value));
    }

    public static class Fox
    {
        public static void trackEvent(FoxEvent e)
        {
            var sb = new StringBuilder("fox ").Append(e.name);
            foreach (var p in e.parameters) sb.Append(' ').Append(p.Key).Append('=').Append(p.Value);
            EngineLoop.Print(sb.ToString());
        }
    }
}
