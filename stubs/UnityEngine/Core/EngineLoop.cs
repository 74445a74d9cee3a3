// Stand-in for Unity's player loop: EngineLoop (frames), Time, message dispatch, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<Component> startQueue = new();
        static readonly Action<float> simulate = FindSimulate();

        public static bool QuitRequested { get; private set; }

        internal static void RequestQuit() => QuitRequested = true;

        public static void Start(string sceneName)
        {
            SceneManager.LoadNow(sceneName, LoadSceneMode.Single);
            Frame();
        }

        public static void Run(float seconds)
        {
            // Every frame is one fixed Step of 1/30 s, so Run(1f) gives 30 frames. The 0.001 keeps
            // float error such as 30.00001 from rounding up to 31.
            int frames = (int)Math.Ceiling(seconds / Time.Step - 0.001);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.Advance();
            Input.NextFrame();
            RunStarts();
            // FixedUpdate and Physics.Simulate run exactly once per frame, and not at all when
            // paused, where Unity runs zero or more fixed steps per frame. OnGUI is also sent once
            // per frame, where Unity sends it once per GUI event.
            if (Time.timeScale > 0f)
            {
                Phase("FixedUpdate");
                simulate?.Invoke(Time.fixedDeltaTime);
            }
            RunStarts();
            Phase("Update");
            Coroutine.RunPhase(false);
            Phase("LateUpdate");
            Phase("OnGUI");
            Coroutine.RunPhase(true);
            Object.ProcessPendingDestroy();
            SceneManager.ProcessPending();
            GameObject.live.RemoveAll(g => g.destroyed);
        }

        // Destroys every object and clears the static state of every stand-in (each type's ResetStandIn).
        public static void Reset()
        {
            // The objects are only flagged as destroyed; no OnDisable or OnDestroy message is
            // sent.
            foreach (var g in GameObject.live)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            var flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var type in typeof(EngineLoop).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                type.GetMethod("ResetStandIn", flags, Type.EmptyTypes)?.Invoke(null, null);
            }
        }

        internal static void ResetStandIn()
        {
            startQueue.Clear();
            QuitRequested = false;
        }

        internal static void QueueStart(Component c)
        {
            if (!c.started)
            {
                startQueue.Add(c);
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var list = startQueue.ToArray();
                startQueue.Clear();
                foreach (var c in list)
                {
                    if (!c.started && c.enabledState && !c.destroyed)
                    {
                        c.started = true;
                        Messages.Send(c, "Start");
                    }
                }
            }
        }

        static void Phase(string message)
        {
            foreach (var g in GameObject.All)
            {
                if (!g.activeSelfValue)
                {
                    continue;
                }
                foreach (var c in g.components.ToArray())
                {
                    if (c.enabledState && c.started && !c.destroyed)
                    {
                        Messages.Send(c, message);
                    }
                }
            }
        }

        static Action<float> FindSimulate()
        {
            var m = typeof(EngineLoop).Assembly.GetType("UnityEngine.Physics")?.GetMethod("Simulate", new[] { typeof(float) });
            return m == null ? null : (Action<float>)m.CreateDelegate(typeof(Action<float>));
        }
    }

    public static class Time
    {
        internal const float Step = 1f / 30f;
        static double scaled, unscaled;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = Step;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup => (float)unscaled;

        internal static void Advance()
        {
            frameCount++;
            // Time comes from frame counts, not from the wall clock, so realtimeSinceStartup also
            // grows by exactly Step per frame.
            deltaTime = Step * timeScale;
            scaled += deltaTime;
            unscaled += Step;
            time = (float)scaled;
        }

        internal static void ResetStandIn()
        {
            scaled = unscaled = 0;
            time = deltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = Step;
            frameCount = 0;
        }
    }

    // Finds message methods (Awake, Update, OnTriggerEnter, SendMessage targets...) by name, private too.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new();

        internal static MethodInfo Find(Type type, string name)
        {
            if (!cache.TryGetValue((type, name), out var m))
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1);
                }
                cache[(type, name)] = m;
            }
            return m;
        }

        internal static bool Send(Component c, string name, object arg = null)
        {
            var m = Find(c.GetType(), name);
            if (m == null)
            {
                return false;
            }
            try
            {
                var args = m.GetParameters().Length == 0 ? null : new[] { arg };
                var result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (result is IEnumerator routine && c is MonoBehaviour mb)
                {
                    Coroutine.Start(mb, routine, null);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> running = new();

        internal MonoBehaviour owner;
        string methodName;
        readonly Stack<IEnumerator> stack = new();
        bool done;
        object wait;
        double resumeAt;
        int lastFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            co.Step();
            return co;
        }

        internal void Stop() => done = true;

        internal static void StopAll(MonoBehaviour owner, string methodName)
        {
            foreach (var co in running)
            {
                if (ReferenceEquals(co.owner, owner) && (methodName == null || co.methodName == methodName))
                {
                    co.done = true;
                }
            }
        }

        void Step()
        {
            lastFrame = Time.frameCount;
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (wait is WaitForSeconds w)
                {
                    // The wait is on scaled time and checked once per frame. At 1/30 s frames, a
                    // 0.1 s wait resumes on the third later frame, and the 0.0001 margin absorbs
                    // float error in the summed time.
                    resumeAt = Time.time + w.seconds - 0.0001;
                }
                return;
            }
        }

        bool Ready()
        {
            if (lastFrame >= Time.frameCount)
            {
                return false;
            }
            return wait switch
            {
                WaitForSeconds => Time.time >= resumeAt,
                WaitForEndOfFrame => false,
                Coroutine other => other.done,
                AsyncOperation op => op.isDone,
                _ => true
            };
        }

        internal static void RunPhase(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (!co.done && (endOfFrame ? co.wait is WaitForEndOfFrame : co.Ready()))
                {
                    co.Step();
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void ResetStandIn() => running.Clear();
    }
}
