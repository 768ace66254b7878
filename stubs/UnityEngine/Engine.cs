// Stand-in for Unity's player loop and UnityEngine.Time (the engine is not rebuilt here): Engine is the stand-in's own entry point that start/ and the tests drive, a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>frameCount * deltaTime.</summary>
        public static float time { get; internal set; }

        /// <summary>
        /// Fixed at 0.02 s per frame, whatever real time passes, unlike Unity, where deltaTime is
        /// the measured length of the previous frame. So Time.time in this stub is only a frame
        /// counter scaled by 0.02: after frame 50 it reads 1.0, even if the run took a few
        /// milliseconds.
        /// </summary>
        public static float deltaTime { get; } = 0.02f;

        public static int frameCount { get; internal set; }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>True while a coroutine waits on an AsyncOperation or a CustomYieldInstruction (network, mostly).</summary>
        public static bool Busy
        {
            get
            {
                return coroutines.Exists(c => c.waitFor is AsyncOperation || c.stack.Count > 0 && c.stack.Peek() is CustomYieldInstruction);
            }
        }

        /// <summary>One frame: time advances, pending Start calls, Update, coroutines, end of frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // Unity's Time.time is the seconds since the game started. Here it is derived from the
            // frame count alone, so any wait based on time lasts a set number of Step calls, not
            // wall-clock time.
            Time.time = Time.frameCount * Time.deltaTime;
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledCalled && !b.started)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine && b is MonoBehaviour m)
                    {
                        m.StartCoroutine(routine);
                    }
                }
            }
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledCalled && b.started)
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && !(c.waitFor is WaitForEndOfFrame) && Ready(c))
                {
                    Advance(c);
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                // Unity resumes end-of-frame waits after the frame has been rendered. Nothing
                // renders in this stub, so these coroutines just run after every other coroutine
                // of the same frame has advanced.
                if (!c.done && c.waitFor is WaitForEndOfFrame)
                {
                    Advance(c);
                }
            }
        }

        /// <summary>Steps until done() or maxFrames; sleeps ~1 ms between frames while Busy.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Step();
                if (Busy)
                {
                    Thread.Sleep(1);
                }
            }
            return done();
        }

        /// <summary>Steps until nothing has been Busy for ten frames in a row, or the timeout.</summary>
        public static void Settle(int timeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            int calm = 0;
            while (calm < 10 && watch.ElapsedMilliseconds < timeoutMs)
            {
                Step();
                calm = Busy ? 0 : calm + 1;
                if (Busy)
                {
                    Thread.Sleep(1);
                }
            }
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.destroyed)
                {
                    Send(b, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>Drops every live object (no messages), coroutine, the time, the quit flag and the loaded scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    // Objects are only flagged as destroyed here. No OnDisable or OnDestroy is
                    // sent, unlike Unity's Destroy, which sends OnDisable and OnDestroy to the
                    // object's behaviours.
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
            Time.frameCount = 0;
            Time.time = 0;
            QuitRequested = false;
            SceneManager.activeScene = "";
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName))
                {
                    c.Stop();
                }
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return Time.frameCount >= c.readyFrame;
            }
        }

        /// <summary>Runs the coroutine to its next wait; a yielded IEnumerator (a CustomYieldInstruction too) runs nested.</summary>
        static void Advance(Coroutine c)
        {
            c.waitFor = null;
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.Stop();
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Stop();
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = top.Current;
                c.readyFrame = Time.frameCount + 1;
                return;
            }
        }

        /// <summary>Awake once the object is active, then OnEnable when enabled.</summary>
        internal static void Wake(Component c)
        {
            var b = c as Behaviour;
            if (b is null || b.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabledSelf && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Sleep(Behaviour b)
        {
            if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>The object's activeInHierarchy changed: the subtree's behaviours wake, or sleep and lose their coroutines.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (nowActive)
                {
                    Wake(c);
                }
                else if (c is Behaviour b)
                {
                    Sleep(b);
                    if (b is MonoBehaviour m)
                    {
                        StopCoroutines(m, null);
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, nowActive);
                }
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is Behaviour b)
            {
                Sleep(b);
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                if (b is MonoBehaviour m)
                {
                    StopCoroutines(m, null);
                }
                behaviours.Remove(b);
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
            go.destroyed = true;
        }

        /// <summary>A message sent by name: any visibility, the most derived class that declares it.</summary>
        internal static object Send(Behaviour b, string method, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), method, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
                }
                methods[(type, name)] = found;
            }
            return found;
        }
    }
}
