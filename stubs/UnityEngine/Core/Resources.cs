// Stand-in for Unity's UnityEngine.Resources: loads prefabs, assets and text files from <app>/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new();
        static readonly HashSet<string> loading = new();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            var main = LoadMain(path);
            if (main is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return type.IsInstanceOfType(main) ? main : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            // A path that names a single file gives an empty array here, while Unity's LoadAll
            // returns that asset.
            if (!Directory.Exists(dir))
            {
                return new T[0];
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Order(StringComparer.Ordinal)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
                .Distinct().Select(Load<T>).Where(x => x != null).ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // Any object is accepted here, while Unity rejects GameObjects and components passed
            // to UnloadAsset with an error.
            foreach (var key in cache.Where(p => p.Value == (object)assetToUnload).Select(p => p.Key).ToList())
            {
                cache.Remove(key);
            }
        }

        internal static void ResetStandIn() => cache.Clear();

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            var files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)).ToList();
            return files.FirstOrDefault(f => f.EndsWith(".prefab")) ?? files.FirstOrDefault(f => f.EndsWith(".asset")) ?? files.FirstOrDefault();
        }

        internal static string ReadPrefabText(string path)
        {
            var file = Path.Combine(Root, path + ".prefab");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        static Object LoadMain(string path)
        {
            if (cache.TryGetValue(path, out var obj))
            {
                return obj;
            }
            var file = FindFile(path);
            if (file == null || !loading.Add(path))
            {
                return null;
            }
            try
            {
                obj = Path.GetExtension(file) switch
                {
                    ".prefab" => DataLoader.LoadPrefab(File.ReadAllText(file)),
                    ".asset" => DataLoader.LoadAsset(File.ReadAllText(file)),
                    _ => new TextAsset { text = File.ReadAllText(file) }
                };
            }
            finally
            {
                loading.Remove(path);
            }
            if (obj != null)
            {
                obj.name = Path.GetFileName(path);
                cache[path] = obj;
            }
            return obj;
        }
    }
}
