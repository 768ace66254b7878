// Stand-in for Unity's UnityEngine.Behaviour, MonoBehaviour and the yield instructions (the engine is not rebuilt here); Engine runs their messages and coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        internal bool awoken;
        internal bool started;
        /// <summary>OnEnable has run and OnDisable not since.</summary>
        internal bool enabledCalled;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value)
                {
                    return;
                }
                enabledSelf = value;
                if (value)
                {
                    Engine.Wake(this);
                }
                else
                {
                    Engine.Sleep(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledCalled;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield; null (and an error) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        /// <summary>Stops every coroutine of this behaviour started by that method name.</summary>
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        /// <summary>The routine and the nested IEnumerators it yielded, innermost on top.</summary>
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int readyFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone => true;

        public virtual float progress => 1f;
    }

    /// <summary>A coroutine that yields one waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }
}
