// Stand-in for the engine's ScriptableObject, TextAsset and Resources (UnityEngine): assets from files beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnAfterDeserialize();
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Serializer.ApplyDefaults(so);
            EngineHost.Call(so, Messages.For(type).Awake);
            EngineHost.Call(so, Messages.For(type).OnEnable);
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class TextAsset : Object
    {
        string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (Cache.TryGetValue(key, out var hit) && hit) return hit;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            var dir = Path.GetDirectoryName(full);
            Object result = null;
            // Asking for the base ScriptableObject type finds nothing here, while Unity returns
            // any asset at the path whose type derives from it.
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                if (File.Exists(full + ".json"))
                {
                    var so = ScriptableObject.CreateInstance(type);
                    so.name = Path.GetFileName(full);
                    using (var doc = JsonDocument.Parse(File.ReadAllText(full + ".json")))
                        Serializer.FillFromJson(so, doc.RootElement);
                    (so as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                    result = so;
                }
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
            {
                var files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var f in files)
                {
                    if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase) || Path.GetFileNameWithoutExtension(f) != Path.GetFileName(full)) continue;
                    result = new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(full) };
                    break;
                }
            }
            if (result != null) Cache[key] = result;
            return result;
        }
    }
}
