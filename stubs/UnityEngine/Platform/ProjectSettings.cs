// Stand-in for Unity's player/tag/layer settings: read from <AppContext.BaseDirectory>/ProjectSettings.json.
// Shape: { "version": "1.0.0", "layers": { "<name>": <index 0..31>, ... }, "tags": [ "<tag>", ... ] }.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class ProjectSettings
    {
        static string _version;
        static string[] _layers;
        static List<string> _tags;

        internal static string Version { get { Load(); return _version; } }
        internal static string[] Layers { get { Load(); return _layers; } }
        internal static List<string> Tags { get { Load(); return _tags; } }

        static void Load()
        {
            if (_layers != null) return;
            var path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings.json");
            var json = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            _version = (string)json["version"] ?? "1.0.0";
            var layers = new string[32];
            layers[0] = "Default";
            if (json["layers"] is JObject l)
                foreach (var p in l.Properties()) layers[(int)p.Value] = p.Name;
            _tags = json["tags"]?.ToObject<List<string>>() ?? new List<string> { "Untagged", "MainCamera" };
            _layers = layers;
        }
    }
}
