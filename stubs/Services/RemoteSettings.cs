// Stand-in for the engine's remote-config service (UnityEngine.RemoteSettings): an in-memory store the host or a test fills.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static event Action Updated;

        // Host/test side: the values the "server" holds, then RaiseUpdated to deliver them.
        public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static void RaiseUpdated() => Updated?.Invoke();

        public static bool GetBool(string key, bool defaultValue) =>
            Values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;

        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    }
}
