// Stand-in for Unity's player and layer settings: read from <AppContext.BaseDirectory>/ProjectSettings.json.
// Shape: { "version": "1.0.0", "layers": { "<name>": <index 0..31>, ... } }.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class ProjectSettings
    {
        static string _version;
        static string[] _layers;

        internal static string Version { get { Load(); return _version; } }
        internal static string[] Layers { get { Load(); return _layers; } }

        static void Load()
        {
            if (_layers != null) return;
            var path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings.json");
            var json = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            _version = (string)json["version"] ?? "1.0.0";
            var layers = new string[32];
            // Only Default is built in; Unity also names layers 1, 2, 4 and 5 (TransparentFX,
            // Ignore Raycast, Water, UI).
            layers[0] = "Default";
            if (json["layers"] is JObject l)
                foreach (var p in l.Properties()) layers[(int)p.Value] = p.Name;
            _layers = layers;
        }
    }
}
