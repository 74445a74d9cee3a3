// Stand-in for Unity's UnityEngine.GameObject (components, activation, messages; see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new();
        internal static bool makingTemplates;
        static int buildDepth;
        static readonly List<Component> pendingAwake = new();

        internal readonly List<Component> components = new();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal readonly bool isTemplate;

        /// <summary>
        /// Any string is accepted here, while Unity throws a UnityException when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            isTemplate = makingTemplates;
            if (!isTemplate)
            {
                live.Add(this);
            }
            BeginBuild();
            AddComponentInternal(typeof(Transform), false, false);
            EndBuild();
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => activeSelfValue && (transform.parentValue == null || transform.parentValue.gameObject.activeInHierarchy);

        // Every live scene object: roots in creation order, each tree depth-first by sibling index.
        internal static IEnumerable<GameObject> All
        {
            get
            {
                var result = new List<GameObject>();
                foreach (var g in live.ToArray())
                {
                    if (!g.destroyed && g.transform.parentValue == null)
                    {
                        g.Collect(result, true);
                    }
                }
                return result;
            }
        }

        internal void Collect(List<GameObject> result, bool includeInactive)
        {
            if (!includeInactive && !activeSelfValue)
            {
                return;
            }
            result.Add(this);
            foreach (var child in transform.children)
            {
                child.gameObject.Collect(result, includeInactive);
            }
        }

        /// <summary>
        /// The whole name is compared, so "Parent/Child" matches only an object literally named
        /// that way, unlike Unity, which reads a '/' in the name as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => All.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            BeginBuild();
            try
            {
                return AddComponentInternal(componentType, true, true);
            }
            finally
            {
                EndBuild();
            }
        }

        internal Component AddComponentInternal(Type type, bool fill, bool require)
        {
            if (typeof(Transform).IsAssignableFrom(type) && components.Count > 0)
            {
                var old = transform;
                if (type.IsInstanceOfType(old))
                {
                    // Asking for a Transform type the object already has returns the existing one
                    // here, while Unity logs that such a component is already added and returns
                    // null.
                    return old;
                }
                var nt = (Transform)SerializedFields.CreateInstance(type);
                nt.go = this;
                nt.TakeOver(old);
                components[0] = nt;
                old.destroyed = true;
                return nt;
            }
            if (require)
            {
                foreach (var attr in type.GetCustomAttributes<RequireComponent>(true))
                {
                    foreach (var rt in attr.Types.Where(t => t != null && GetComponent(t) == null))
                    {
                        AddComponentInternal(rt, fill, true);
                    }
                }
            }
            // No DisallowMultipleComponent check is made, so a second copy of such a component is
            // added, while Unity refuses it, logs an error and returns null.
            var c = (Component)SerializedFields.CreateInstance(type);
            c.go = this;
            components.Add(c);
            if (!isTemplate)
            {
                pendingAwake.Add(c);
            }
            if (fill)
            {
                Placeholders.Fill(c, this);
            }
            return c;
        }

        // While a tree is being built (Instantiate, prefab, scene, AddComponent with placeholders),
        // Awake/OnEnable wait; they run in creation order once the outermost build ends.
        internal static void BeginBuild() => buildDepth++;

        internal static void EndBuild()
        {
            if (--buildDepth > 0)
            {
                return;
            }
            while (pendingAwake.Count > 0)
            {
                var list = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (var c in list)
                {
                    if (!c.destroyed && c.gameObject.activeInHierarchy)
                    {
                        Activate(c);
                    }
                }
            }
        }

        internal static new void ResetStandIn()
        {
            live.Clear();
            pendingAwake.Clear();
            buildDepth = 0;
            makingTemplates = false;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy && !isTemplate && !destroyed)
            {
                Propagate(value);
            }
        }

        internal void Propagate(bool active)
        {
            foreach (var c in components.ToArray())
            {
                if (active)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c, true);
                }
            }
            foreach (var child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue && active == activeInHierarchy)
                {
                    child.gameObject.Propagate(active);
                }
            }
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || c.gameObject.isTemplate)
            {
                return;
            }
            if (!c.awoken && buildDepth > 0)
            {
                pendingAwake.Add(c);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, "Awake");
            }
            if (!c.destroyed && !c.enabledState && c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabledValue))
            {
                c.enabledState = true;
                Messages.Send(c, "OnEnable");
                EngineLoop.QueueStart(c);
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                Messages.Send(c, "OnDisable");
            }
            if (stopCoroutines && c is MonoBehaviour mb)
            {
                Coroutine.StopAll(mb, null);
            }
        }

        internal void DestroyTree()
        {
            if (destroyed)
            {
                return;
            }
            var nodes = new List<GameObject>();
            Collect(nodes, true);
            foreach (var g in nodes)
            {
                foreach (var c in g.components.ToArray())
                {
                    Deactivate(c, true);
                }
            }
            foreach (var g in nodes)
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed)
                    {
                        Messages.Send(c, "OnDestroy");
                    }
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            transform.parentValue?.children.Remove(transform);
        }

        internal void RemoveComponent(Component c)
        {
            Deactivate(c, true);
            if (c.awoken)
            {
                Messages.Send(c, "OnDestroy");
            }
            components.Remove(c);
            c.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            var nodes = new List<GameObject>();
            Collect(nodes, includeInactive);
            foreach (var g in nodes)
            {
                results.AddRange(g.components.OfType<T>());
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentValue)
            {
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found && found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy || destroyed)
            {
                return;
            }
            bool received = false;
            foreach (var c in components.ToArray())
            {
                received |= Messages.Send(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
    }
}
