// Stand-in for Unity's serialization rules: which fields are serialized, copying them (Instantiate)
// and blank placeholders for serialized fields left null (see README.md "Data files").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new();

        internal static object CreateInstance(Type type) => Activator.CreateInstance(type, true);

        internal static FieldInfo[] Of(Type type)
        {
            if (!cache.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    // Fields marked [SerializeReference], such as interface-typed ones, are left
                    // out here, while Unity serializes them.
                    list.AddRange(t.GetFields(flags).Where(f => !f.IsInitOnly && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType)));
                }
                cache[type] = fields = list.ToArray();
            }
            return fields;
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        internal static bool IsSerializable(Type t)
        {
            var e = ElementType(t);
            return e != null ? ElementType(e) == null && IsSerializable(e) : t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlain(t);
        }

        // A [Serializable] class or struct of the game or the stand-ins (Unity structs like Vector3 count too).
        internal static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || t.Assembly == typeof(object).Assembly
                || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
            {
                return false;
            }
            return t.IsSerializable || t.IsValueType && t.Namespace == "UnityEngine";
        }

        // Copies serialized fields by value; references to objects in the map (the copied tree) go to their copies.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Of(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
            }
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 10)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out var copy) ? copy : o;
            }
            var e = ElementType(type);
            if (e != null)
            {
                var src = (IList)v;
                var list = type.IsArray ? Array.CreateInstance(e, src.Count) : (IList)CreateInstance(type);
                for (int i = 0; i < src.Count; i++)
                {
                    var item = CopyValue(src[i], e, map, depth + 1);
                    if (type.IsArray)
                    {
                        list[i] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            // A struct is returned as it is, so a list or class held inside a [Serializable]
            // struct stays shared between original and copy, while Unity's Instantiate gives the
            // copy its own.
            if (type.IsValueType || !IsPlain(v.GetType()))
            {
                return v;
            }
            var result = CreateInstance(v.GetType());
            CopyFields(v, result, map, depth + 1);
            return result;
        }
    }

    internal static class Placeholders
    {
        static readonly HashSet<Type> filling = new();
        static readonly Dictionary<Type, Type> concrete = new();

        // host: the GameObject that gets placeholder children (null for assets: they get prefab-like templates).
        internal static void Fill(object target, GameObject host, ICollection<string> keepNull = null)
        {
            var type = target.GetType();
            if (filling.Count > 8 || !filling.Add(type))
            {
                return;
            }
            try
            {
                foreach (var f in SerializedFields.Of(type))
                {
                    if (keepNull != null && keepNull.Contains(f.Name))
                    {
                        continue;
                    }
                    var v = f.GetValue(target);
                    if (v == null)
                    {
                        v = Make(f, host);
                        if (v != null)
                        {
                            f.SetValue(target, v);
                        }
                    }
                    else if (SerializedFields.IsPlain(v.GetType()) && !v.GetType().IsValueType)
                    {
                        Fill(v, host);
                    }
                    else if (v is IList list && SerializedFields.ElementType(f.FieldType) is Type e && SerializedFields.IsPlain(e) && !e.IsValueType)
                    {
                        foreach (var item in list)
                        {
                            if (item != null)
                            {
                                Fill(item, host);
                            }
                        }
                    }
                }
            }
            finally
            {
                filling.Remove(type);
            }
        }

        static object Make(FieldInfo f, GameObject host)
        {
            var t = f.FieldType;
            if (t == typeof(string))
            {
                return "";
            }
            if (SerializedFields.ElementType(t) is Type e)
            {
                return t.IsArray ? Array.CreateInstance(e, 0) : SerializedFields.CreateInstance(t);
            }
            if (!typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsValueType || filling.Contains(t))
                {
                    return null;
                }
                var plain = SerializedFields.CreateInstance(t);
                Fill(plain, host);
                return plain;
            }
            // A null field of a UnityEngine.Object type gets a new asset, child GameObject or
            // component here, while Unity leaves unassigned object references null.
            var ct = Concrete(t);
            if (ct == null || filling.Contains(ct))
            {
                return null;
            }
            if (!typeof(Component).IsAssignableFrom(ct) && ct != typeof(GameObject))
            {
                var asset = (Object)SerializedFields.CreateInstance(ct);
                asset.name = f.Name;
                Fill(asset, null);
                return asset;
            }
            bool saved = GameObject.makingTemplates;
            GameObject.makingTemplates = host == null || host.isTemplate;
            try
            {
                // The placeholder becomes a real child named after the field, so it shows up among
                // the host's children, which Unity never adds.
                var child = new GameObject(f.Name);
                if (host != null)
                {
                    child.transform.SetParent(host.transform, false);
                }
                return ct == typeof(GameObject) ? child : child.AddComponentInternal(ct, true, true);
            }
            finally
            {
                GameObject.makingTemplates = saved;
            }
        }

        static Type Concrete(Type t)
        {
            if (!t.IsAbstract)
            {
                return t == typeof(Object) || t == typeof(Component) ? null : t;
            }
            if (!concrete.TryGetValue(t, out var c))
            {
                concrete[t] = c = t.Assembly.GetTypes().FirstOrDefault(x => t.IsAssignableFrom(x) && !x.IsAbstract && x.GetConstructor(Type.EmptyTypes) != null);
            }
            return c;
        }
    }
}
