// Stand-in for Unity's scene/prefab/asset deserialization: builds objects from the JSON data files
// (README.md "Data files").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class DataLoader
    {
        static readonly Dictionary<string, Type> types = new();

        sealed class Context
        {
            public readonly List<GameObject> roots = new();
            public readonly List<GameObject> nodes = new();
            public readonly List<(Component c, JObject data, GameObject scope)> fields = new();
            public readonly Dictionary<object, HashSet<string>> keepNull = new();
        }

        internal static GameObject LoadPrefab(string json)
        {
            // The previous value of makingTemplates is restored even if parsing throws. Only the
            // first root is returned, so a prefab file is expected to hold one root object.
            bool saved = GameObject.makingTemplates;
            GameObject.makingTemplates = true;
            try
            {
                return Build(JToken.Parse(json))[0];
            }
            finally
            {
                GameObject.makingTemplates = saved;
            }
        }

        internal static void LoadScene(string json) => Build(JToken.Parse(json));

        internal static Object LoadAsset(string json)
        {
            var data = JObject.Parse(json);
            var type = FindType((string)data["type"]);
            if (type == null)
            {
                Debug.LogError("Unknown asset type " + data["type"]);
                return null;
            }
            var asset = (Object)SerializedFields.CreateInstance(type);
            var ctx = new Context();
            Apply(asset, data, null, ctx);
            Placeholders.Fill(asset, null, ctx.keepNull.GetValueOrDefault(asset));
            return asset;
        }

        static List<GameObject> Build(JToken data)
        {
            var ctx = new Context();
            GameObject.BeginBuild();
            try
            {
                bool single = data is JObject;
                foreach (JObject node in single ? new JArray(data) : (JArray)data)
                {
                    ctx.roots.Add(BuildNode(node, null, null, single, ctx));
                }
                // Fields are set only after every node of the file exists, so "@" paths can name
                // objects defined later in the file; Unity resolves references by file ID instead.
                foreach (var (c, json, scope) in ctx.fields)
                {
                    Apply(c, json, scope, ctx);
                }
                foreach (var g in ctx.nodes)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        Placeholders.Fill(c, g, ctx.keepNull.GetValueOrDefault(c));
                    }
                }
            }
            finally
            {
                GameObject.EndBuild();
            }
            return ctx.roots;
        }

        static GameObject BuildNode(JObject j, Transform parent, GameObject scope, bool scopeRoot, Context ctx)
        {
            j = Resolve(j);
            var go = new GameObject((string)j["name"] ?? "GameObject");
            ctx.nodes.Add(go);
            if (scopeRoot || j["$scope"] != null)
            {
                scope = go;
            }
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.activeSelfValue = (bool?)j["active"] ?? true;
            go.tag = (string)j["tag"] ?? "Untagged";
            var layer = j["layer"];
            go.layer = layer == null ? 0 : layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
            var t = go.transform;
            t.localPosition = ReadVector(j["position"], Vector3.zero);
            t.localRotation = Quaternion.Euler(ReadVector(j["rotation"], Vector3.zero));
            t.localScale = ReadVector(j["scale"], Vector3.one);
            var claimed = new List<Component>();
            foreach (JObject cj in j["components"] ?? new JArray())
            {
                var type = FindType((string)cj["type"]);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogError("Unknown component type " + cj["type"] + " on " + go.name);
                    continue;
                }
                // A component of this type that an earlier entry has not claimed is reused rather
                // than added again. Two entries of one type therefore map to that object's first
                // two such components in order.
                var c = go.components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponentInternal(type, false, true);
                claimed.Add(c);
                ctx.fields.Add((c, cj, scope));
            }
            foreach (JObject child in j["children"] ?? new JArray())
            {
                BuildNode(child, go.transform, scope, false, ctx);
            }
            return go;
        }

        // A node with "base" is that prefab with this node's values laid over it (a variant).
        static JObject Resolve(JObject j)
        {
            var basePath = (string)j["base"];
            if (basePath == null)
            {
                return j;
            }
            var text = Resources.ReadPrefabText(basePath.StartsWith("res:") ? basePath.Substring(4) : basePath);
            if (text == null)
            {
                Debug.LogError("Missing base prefab " + basePath);
                return j;
            }
            var merged = Merge(Resolve(JObject.Parse(text)), j);
            merged.Remove("base");
            // "$scope" makes the variant's root the anchor for "@" paths, so paths written in the
            // base prefab keep pointing inside it.
            merged["$scope"] = true;
            return merged;
        }

        static JObject Merge(JObject baseNode, JObject over)
        {
            var result = (JObject)baseNode.DeepClone();
            foreach (var p in over.Properties())
            {
                if (p.Name != "components" && p.Name != "children" && p.Name != "base")
                {
                    result[p.Name] = p.Value.DeepClone();
                }
            }
            var comps = (JArray)(result["components"] ??= new JArray());
            var seen = new Dictionary<string, int>();
            foreach (JObject oc in over["components"] ?? new JArray())
            {
                var type = (string)oc["type"];
                int n = seen[type] = seen.GetValueOrDefault(type) + 1;
                // The nth override entry of a type merges into the nth base entry of that type.
                // For example, a second "BoxCollider" entry updates the base's second BoxCollider,
                // or is appended if the base has only one. Unity matches variant overrides by file
                // ID, not by order.
                var match = comps.OfType<JObject>().Where(c => (string)c["type"] == type).Skip(n - 1).FirstOrDefault();
                if (match == null)
                {
                    comps.Add(oc.DeepClone());
                }
                else
                {
                    foreach (var p in oc.Properties())
                    {
                        match[p.Name] = p.Value.DeepClone();
                    }
                }
            }
            var children = (JArray)(result["children"] ??= new JArray());
            foreach (JObject oc in over["children"] ?? new JArray())
            {
                var name = (string)oc["name"];
                // Children are matched by their resolved name, and unnamed override children are
                // always appended.
                var match = name == null ? null : children.OfType<JObject>().FirstOrDefault(c => (string)Resolve(c)["name"] == name);
                if (match == null)
                {
                    children.Add(oc.DeepClone());
                }
                else
                {
                    var merged = Merge(Resolve(match), oc);
                    if (match["base"] != null)
                    {
                        merged["$scope"] = true;
                    }
                    match.Replace(merged);
                }
            }
            return result;
        }

        static Vector3 ReadVector(JToken tok, Vector3 fallback)
        {
            return tok == null ? fallback : (Vector3)Read(tok, typeof(Vector3), null, null, null);
        }

        internal static Type FindType(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (!types.TryGetValue(name, out var type))
            {
                type = Search(name);
                if (type == null)
                {
                    try
                    {
                        Assembly.Load("BattleRoyale");
                    }
                    catch (Exception)
                    {
                    }
                    type = Search(name);
                }
                types[name] = type;
            }
            return type;
        }

        static Type Search(string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        // Sets each field named in the data (any field, like JsonUtility for serialized ones), or a property.
        static void Apply(object target, JObject data, GameObject scope, Context ctx)
        {
            var type = target.GetType();
            foreach (var p in data.Properties())
            {
                // "type" names the class of a component or asset; their own field "type" is written "$type".
                if (p.Name == "type" && target is Object)
                {
                    continue;
                }
                var name = p.Name == "$type" ? "type" : p.Name;
                if (p.Name == "enabled" && target is Behaviour b)
                {
                    b.enabledValue = (bool)p.Value;
                    continue;
                }
                var f = FindField(type, name);
                var prop = f == null ? type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                if (f == null && prop?.CanWrite != true)
                {
                    Debug.LogWarning(type.Name + " has no field " + p.Name);
                    continue;
                }
                var fieldType = f?.FieldType ?? prop.PropertyType;
                if (p.Value.Type == JTokenType.Null)
                {
                    if (!ctx.keepNull.TryGetValue(target, out var set))
                    {
                        ctx.keepNull[target] = set = new HashSet<string>();
                    }
                    set.Add(name);
                }
                try
                {
                    var value = Read(p.Value, fieldType, f != null ? f.GetValue(target) : prop.GetValue(target), scope, ctx);
                    if (f != null)
                    {
                        f.SetValue(target, value);
                    }
                    else
                    {
                        prop.SetValue(target, value);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Bad value for " + type.Name + "." + p.Name + ": " + e.Message);
                }
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, flags);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        static object Read(JToken tok, Type t, object existing, GameObject scope, Context ctx)
        {
            if (tok.Type == JTokenType.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return ReadReference((string)tok, t, scope, ctx);
            }
            if (t.IsEnum)
            {
                return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, (long)tok);
            }
            if (t == typeof(string) || t.IsPrimitive)
            {
                return tok.ToObject(t);
            }
            var e = SerializedFields.ElementType(t);
            if (e != null && tok is JArray array)
            {
                var items = array.Select(x => Read(x, e, null, scope, ctx)).ToList();
                var list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)SerializedFields.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    if (t.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                return list;
            }
            if (tok is JValue v && v.Value != null)
            {
                // A plain JSON value can fill any type that has a public implicit operator from
                // int, float or the value's own CLR type; Unity's serializer uses no conversion
                // operators.
                var op = t.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t
                    && m.GetParameters()[0].ParameterType == (v.Type == JTokenType.Integer ? typeof(int) : v.Type == JTokenType.Float ? typeof(float) : v.Value.GetType()));
                if (op != null)
                {
                    return op.Invoke(null, new[] { tok.ToObject(op.GetParameters()[0].ParameterType) });
                }
            }
            if ((t.IsValueType || SerializedFields.IsPlain(t)) && tok is JObject obj)
            {
                var target = existing ?? SerializedFields.CreateInstance(t);
                Apply(target, obj, scope, ctx ?? new Context());
                return target;
            }
            // A value type written as an array fills its public fields in the order reflection
            // returns them. For example, [1, 2, 3] sets Vector3 x, y and z, and any extra items
            // are ignored.
            if (t.IsValueType && tok is JArray values)
            {
                var target = SerializedFields.CreateInstance(t);
                var fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                for (int i = 0; i < values.Count && i < fs.Length; i++)
                {
                    fs[i].SetValue(target, values[i].ToObject(fs[i].FieldType));
                }
                return target;
            }
            return tok.ToObject(t);
        }

        // "@a/b[:Type]": an object of this file by path from the file's root ("@" the root); "res:path": a resource.
        static Object ReadReference(string s, Type t, GameObject scope, Context ctx)
        {
            if (s.StartsWith("res:"))
            {
                return Resources.Load(s.Substring(4), t);
            }
            if (!s.StartsWith("@") || ctx == null)
            {
                Debug.LogWarning("Bad object reference " + s);
                return null;
            }
            var parts = s.Substring(1).Split(':');
            var path = parts[0];
            GameObject go;
            if (scope != null)
            {
                go = path == "" ? scope : scope.transform.Find(path)?.gameObject;
            }
            else
            {
                var segs = path.Split('/', 2);
                go = ctx.roots.FirstOrDefault(r => r.name == segs[0]);
                if (go != null && segs.Length > 1)
                {
                    go = go.transform.Find(segs[1])?.gameObject;
                }
            }
            if (go == null)
            {
                Debug.LogWarning("Object reference not found: " + s);
                return null;
            }
            if (parts.Length > 1)
            {
                // The ":Type" suffix matches the short or full class name, and the first match
                // wins.
                return go.components.FirstOrDefault(c => c.GetType().Name == parts[1] || c.GetType().FullName == parts[1]);
            }
            return t == typeof(GameObject) || t == typeof(Object) ? go : go.GetComponent(t);
        }
    }
}
