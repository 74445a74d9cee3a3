// Stand-in for Unity's UnityEngine.Animator (a parameter store; the data's "events" send animation-event
// methods after a trigger, see README.md "Data files"). Nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    internal class AnimatorEvent
    {
        public string trigger, method;
        public float time;
    }

    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        [SerializeField] List<AnimatorEvent> eventList = new();
        readonly Dictionary<int, object> parameters = new();
        readonly List<(float time, string method)> pending = new();

        // The data's "events": { "<trigger>": [ { "time": s, "method": "Name" } ] }, kept as a serialized list.
        internal Dictionary<string, List<AnimatorEvent>> events
        {
            get => eventList.GroupBy(e => e.trigger).ToDictionary(g => g.Key, g => g.ToList());
            set => eventList = value.SelectMany(kv => kv.Value.Select(e => new AnimatorEvent { trigger = kv.Key, time = e.time, method = e.method })).ToList();
        }

        // FNV-1a of the name: stable across runs.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name)
            {
                h = (h ^ c) * 16777619;
            }
            return (int)h;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            // The trigger stays true, since no transition ever consumes it, and each event listed
            // under its name is scheduled here; in Unity, animation events come from the clips
            // that play.
            parameters[id] = true;
            Fire(id);
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value)
        {
            bool was = GetBool(id);
            parameters[id] = value;
            if (value && !was)
            {
                Fire(id);
            }
        }

        public bool GetBool(string name) => GetBool(StringToHash(name));

        bool GetBool(int id) => parameters.TryGetValue(id, out var v) && v is true;

        /// <summary>
        /// Any name is stored; Unity warns when the controller has no parameter of that name.
        /// </summary>
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;

        public void SetInteger(int id, int value) => parameters[id] = value;

        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;

        public void SetFloat(int id, float value) => parameters[id] = value;

        void Fire(int id)
        {
            foreach (var e in eventList.Where(e => StringToHash(e.trigger) == id))
            {
                pending.Add((Time.time + e.time, e.method));
            }
        }

        void Update()
        {
            foreach (var p in pending.Where(p => p.time <= Time.time).ToList())
            {
                pending.Remove(p);
                gameObject.SendMessage(p.method, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
