// Stand-in for the Android device behind Unity's AndroidJavaObject: each static call on a Java class is
// recorded in Calls and printed as "Android <class>.<method>(<args>)"; CallStatic<T> answers what a run or a
// test set with SetReturn for that method, else default(T).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public class Call
        {
            public string ClassName;
            public string Method;
            public object[] Args;
        }

        /// <summary>Every static call made on the device, in order.</summary>
        public static readonly List<Call> Calls = new List<Call>();

        static readonly Dictionary<string, object> returns = new Dictionary<string, object>();

        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        /// <summary>What CallStatic&lt;T&gt;(method) returns from now on; null returns default(T) again.</summary>
        public static void SetReturn(string method, object value)
        {
            returns[method] = value;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            object value;
            returns.TryGetValue(methodName, out value);
            if (value == null)
            {
                return default(T);
            }
            if (value is T same)
            {
                return same;
            }
            if (typeof(T) == typeof(byte[]) && value is string s)
            {
                return (T)(object)Encoding.UTF8.GetBytes(s);
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
        }

        void Record(string methodName, object[] args)
        {
            args = args ?? new object[0];
            Calls.Add(new Call { ClassName = className, Method = methodName, Args = args });
            Console.WriteLine("Android " + className + "." + methodName + "(" + string.Join(", ", args.Select(Show)) + ")");
        }

        static string Show(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is byte[] b)
            {
                return "byte[" + b.Length + "]";
            }
            return Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
    }
}
