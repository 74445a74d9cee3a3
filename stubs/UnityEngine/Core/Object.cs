// Stand-in for Unity's UnityEngine.Object (identity, destroy, instantiate, find; destroyed objects equal null).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal static readonly List<(Object obj, float time)> pendingDestroy = new();

        readonly int id = ++nextId;
        string objName;
        internal bool destroyed;

        public virtual string name
        {
            get => objName;
            set => objName = value;
        }

        public int GetInstanceID() => id;

        public override int GetHashCode() => id;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                pendingDestroy.Add((obj, Time.time + t));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            // A Transform falls through every branch below and nothing happens, while Unity
            // refuses to destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                if (go.isTemplate)
                {
                    return;
                }
                go.DestroyTree();
            }
            else if (obj is Component c && c is not Transform)
            {
                c.gameObject.RemoveComponent(c);
            }
            else if (obj is not Component)
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // The root of any object is marked here, while Unity applies DontDestroyOnLoad
                // only to root objects and logs a warning for objects that have a parent.
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        /// <summary>
        /// Only active scene GameObjects and their components are searched here, so assets such as
        /// a loaded ScriptableObject are never returned, unlike Unity.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                return GameObject.All.Where(g => g.activeInHierarchy).ToArray();
            }
            return GameObject.All.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components)
                .Where(type.IsInstanceOfType)
                .ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Clone(original, parent, worldPositionStays);
        }

        static T Clone<T>(T original, Transform parent, bool worldStays) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)SerializedFields.CreateInstance(original.GetType());
                SerializedFields.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject.BeginBuild();
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                var t = root.transform;
                var src = srcGo.transform;
                if (parent != null && !worldStays)
                {
                    t.SetParent(parent, false);
                }
                else
                {
                    t.localPosition = src.position;
                    t.localRotation = src.rotation;
                    t.localScale = src.lossyScale;
                    t.SetParent(parent, true);
                }
                foreach (var pair in map)
                {
                    if (pair.Key is Component c)
                    {
                        SerializedFields.CopyFields(c, pair.Value, map);
                    }
                }
            }
            finally
            {
                GameObject.EndBuild();
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelf;
            var st = src.transform;
            foreach (var c in src.components)
            {
                var copy = go.AddComponentInternal(c.GetType(), false, false);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledValue = b.enabled;
                }
                map[c] = copy;
            }
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            foreach (var child in st.children.ToArray())
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        internal static void ResetStandIn() => pendingDestroy.Clear();

        internal static void ProcessPendingDestroy()
        {
            var due = pendingDestroy.Where(p => p.time <= Time.time).ToList();
            pendingDestroy.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due)
            {
                DestroyImmediate(p.obj);
            }
        }
    }
}
