// Stand-in for xLua (Tencent)'s ObjectTranslator and ObjectTranslatorPool over KeraLua: C# values to and from
// the Lua stack (objects as userdata carrying their type's members, Lua functions as any delegate type), and the
// one native entry point through which Lua calls every C# function.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using KeraLua;
using KLua = KeraLua.Lua;
using LuaAPI = XLua.LuaDLL.Lua;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua
{
    public class ObjectTranslatorPool
    {
        public static readonly ObjectTranslatorPool Instance = new ObjectTranslatorPool();

        readonly Dictionary<IntPtr, ObjectTranslator> translators = new Dictionary<IntPtr, ObjectTranslator>();

        /// <summary>The translator of the state <paramref name="L"/> or of the state whose coroutine it is.</summary>
        public ObjectTranslator Find(IntPtr L)
        {
            lock (translators)
            {
                ObjectTranslator translator;
                if (!translators.TryGetValue(L, out translator))
                {
                    translators.TryGetValue(KLua.FromIntPtr(L).MainThread.Handle, out translator);
                }
                return translator;
            }
        }

        internal void Add(IntPtr L, ObjectTranslator translator)
        {
            lock (translators)
            {
                translators[L] = translator;
            }
        }

        internal void Remove(IntPtr L)
        {
            lock (translators)
            {
                translators.Remove(L);
            }
        }
    }

    public class ObjectTranslator
    {
        // Every C# function Lua can call is a C closure of Dispatch whose upvalue indexes this list.
        static readonly LuaFunction dispatch = Dispatch;
        static readonly List<LuaCSFunction> functions = new List<LuaCSFunction>();
        static readonly Dictionary<LuaCSFunction, int> functionIds = new Dictionary<LuaCSFunction, int>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly Dictionary<Type, Func<LuaCallback, Delegate>> delegateMakers = new Dictionary<Type, Func<LuaCallback, Delegate>>();
        static bool referencesLoaded;

        internal readonly LuaEnv env;
        readonly List<object> objects = new List<object>();
        readonly Stack<int> freeIds = new Stack<int>();
        readonly Dictionary<object, int> ids = new Dictionary<object, int>(new IdentityComparer());
        readonly HashSet<Type> registered = new HashSet<Type>();
        internal readonly Dictionary<Type, int> metaRefs = new Dictionary<Type, int>();
        internal readonly Dictionary<Type, int> classRefs = new Dictionary<Type, int>();
        readonly int cacheRef;

        internal ObjectTranslator(LuaEnv env)
        {
            this.env = env;
            KLua s = env.main;
            s.NewTable();
            s.NewTable();
            LuaAPI.lua_pushstring(env.L, "v");
            s.SetField(-2, "__mode");
            s.SetMetaTable(-2);
            cacheRef = s.Ref(LuaRegistry.Index);
        }

        static int Dispatch(IntPtr L)
        {
            LuaCSFunction function;
            lock (functions)
            {
                function = functions[(int)LuaAPI.S(L).ToInteger(KLua.UpValueIndex(1))];
            }
            try
            {
                return function(L);
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>Pushes the bare C closure (its errors come back as marker + message).</summary>
        internal void PushRawFunction(IntPtr L, LuaCSFunction function)
        {
            int id;
            lock (functions)
            {
                if (!functionIds.TryGetValue(function, out id))
                {
                    id = functions.Count;
                    functions.Add(function);
                    functionIds[function] = id;
                }
            }
            KLua s = LuaAPI.S(L);
            s.PushInteger(id);
            s.PushCClosure(dispatch, 1);
        }

        /// <summary>Pushes a Lua function that calls <paramref name="function"/> and raises its luaL_error.</summary>
        internal void PushFunction(IntPtr L, LuaCSFunction function)
        {
            KLua s = LuaAPI.S(L);
            s.RawGetInteger(LuaRegistry.Index, env.wrapRef);
            PushRawFunction(L, function);
            s.Call(1, 1);
        }

        public void Push(IntPtr L, object o)
        {
            KLua s = LuaAPI.S(L);
            switch (o)
            {
                case null:
                    s.PushNil();
                    return;
                case string str:
                    LuaAPI.lua_pushstring(L, str);
                    return;
                case byte[] bytes:
                    s.PushBuffer(bytes);
                    return;
                case bool b:
                    s.PushBoolean(b);
                    return;
                case LuaTable table:
                    s.RawGetInteger(LuaRegistry.Index, table.reference);
                    return;
                case Enum _:
                    PushObject(L, o);
                    return;
            }
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.Char:
                    s.PushInteger(Convert.ToInt64(o));
                    return;
                case TypeCode.UInt64:
                    s.PushInteger((long)(ulong)o);
                    return;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    s.PushNumber(Convert.ToDouble(o));
                    return;
            }
            PushObject(L, o);
        }

        // Objects and enum values push as the same userdata while Lua holds it; other structs as a boxed copy.
        void PushObject(IntPtr L, object o)
        {
            KLua s = LuaAPI.S(L);
            Type type = o.GetType();
            bool cached = !type.IsValueType || type.IsEnum;
            int id;
            if (cached && ids.TryGetValue(o, out id))
            {
                s.RawGetInteger(LuaRegistry.Index, cacheRef);
                if (s.RawGetInteger(-1, id) == LuaType.UserData)
                {
                    s.Remove(-2);
                    return;
                }
                s.Pop(2);
            }
            int meta = MetaRef(L, type);
            if (freeIds.Count > 0)
            {
                id = freeIds.Pop();
                objects[id] = o;
            }
            else
            {
                id = objects.Count;
                objects.Add(o);
            }
            Marshal.WriteInt32(s.NewUserData(4), id);
            s.RawGetInteger(LuaRegistry.Index, meta);
            s.SetMetaTable(-2);
            if (cached)
            {
                ids[o] = id;
                s.RawGetInteger(LuaRegistry.Index, cacheRef);
                s.PushCopy(-2);
                s.RawSetInteger(-2, id);
                s.Pop(1);
            }
        }

        // The __gc of every object userdata.
        internal void Release(IntPtr L)
        {
            int id = Marshal.ReadInt32(LuaAPI.S(L).ToUserData(1));
            object o = objects[id];
            objects[id] = null;
            freeIds.Push(id);
            int current;
            if (o != null && ids.TryGetValue(o, out current) && current == id)
            {
                ids.Remove(o);
            }
        }

        /// <summary>The C# object of the userdata at <paramref name="index"/>, else null.</summary>
        public object FastGetCSObj(IntPtr L, int index)
        {
            KLua s = LuaAPI.S(L);
            if (s.Type(index) != LuaType.UserData || !s.GetMetaTable(index))
            {
                return null;
            }
            bool ours = s.RawGet(LuaRegistry.Index) == LuaType.Boolean;
            s.Pop(1);
            return ours ? objects[Marshal.ReadInt32(s.ToUserData(index))] : null;
        }

        public object GetObject(IntPtr L, int index, Type type)
        {
            KLua s = LuaAPI.S(L);
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }
            Type u = Nullable.GetUnderlyingType(type) ?? type;
            switch (s.Type(index))
            {
                case LuaType.Boolean:
                    return s.ToBoolean(index);
                case LuaType.Number:
                    if (u == typeof(string))
                    {
                        return LuaAPI.lua_tostring(L, index);
                    }
                    object n = s.IsInteger(index) ? (object)s.ToInteger(index) : s.ToNumber(index);
                    if (u.IsEnum)
                    {
                        return Enum.ToObject(u, Convert.ToInt64(n));
                    }
                    return u == typeof(object) || u == typeof(ValueType) ? n : Convert.ChangeType(n, u, CultureInfo.InvariantCulture);
                case LuaType.String:
                    if (u == typeof(byte[]))
                    {
                        return s.ToBuffer(index, false);
                    }
                    string str = LuaAPI.lua_tostring(L, index);
                    if (u.IsEnum)
                    {
                        return Enum.Parse(u, str);
                    }
                    return u == typeof(string) || u == typeof(object) ? str : Convert.ChangeType(str, u, CultureInfo.InvariantCulture);
                case LuaType.UserData:
                    object o = FastGetCSObj(L, index);
                    if (o is IConvertible && u.IsPrimitive && !u.IsInstanceOfType(o))
                    {
                        return Convert.ChangeType(o, u, CultureInfo.InvariantCulture);
                    }
                    return o;
                case LuaType.Function:
                    // A Lua function asked for as object, or as any other non-delegate type, gives
                    // null in this stub. xLua instead hands back a LuaFunction when the target is
                    // object.
                    if (!IsDelegate(u))
                    {
                        return null;
                    }
                    s.PushCopy(index);
                    return MakeDelegate(u, new LuaCallback(env, s.Ref(LuaRegistry.Index)));
                case LuaType.Table:
                    // Only LuaTable or a type it is assignable to is served here, so any other
                    // target gives null. xLua can also copy a Lua table into a List, Dictionary,
                    // array or class with a default constructor.
                    if (!u.IsAssignableFrom(typeof(LuaTable)))
                    {
                        return null;
                    }
                    s.PushCopy(index);
                    return new LuaTable(env, s.Ref(LuaRegistry.Index));
                default:
                    return null;
            }
        }

        public void Get<T>(IntPtr L, int index, out T value)
        {
            object o = GetObject(L, index, typeof(T));
            value = o == null ? default(T) : (T)o;
        }

        public T GetDelegate<T>(IntPtr L, int index) where T : class
        {
            return GetObject(L, index, typeof(T)) as T;
        }

        /// <summary>Whether the Lua value at <paramref name="index"/> can be passed as <paramref name="type"/> (overloads).</summary>
        internal bool Fits(IntPtr L, int index, Type type)
        {
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }
            Type u = Nullable.GetUnderlyingType(type) ?? type;
            switch (LuaAPI.S(L).Type(index))
            {
                case LuaType.None:
                case LuaType.Nil:
                    return !type.IsValueType || u != type;
                case LuaType.Boolean:
                    return u == typeof(bool) || u == typeof(object);
                case LuaType.Number:
                    return (u.IsPrimitive && u != typeof(bool) && u != typeof(IntPtr) && u != typeof(UIntPtr)) || u.IsEnum
                        || u == typeof(decimal) || u == typeof(object) || u == typeof(ValueType);
                case LuaType.String:
                    return u == typeof(string) || u == typeof(byte[]) || u == typeof(object);
                case LuaType.UserData:
                    return u.IsInstanceOfType(FastGetCSObj(L, index));
                case LuaType.Function:
                    return IsDelegate(u);
                case LuaType.Table:
                    return u.IsAssignableFrom(typeof(LuaTable));
                default:
                    return false;
            }
        }

        static bool IsDelegate(Type type)
        {
            return type.IsSubclassOf(typeof(MulticastDelegate)) && type != typeof(MulticastDelegate);
        }

        // Ensures the type's wrap (or its reflection) is registered: object metatable and class table.
        internal void EnsureType(IntPtr L, Type type)
        {
            if (!registered.Add(type))
            {
                return;
            }
            LuaAPI.S(L).CheckStack(30);
            MethodInfo register = FindWrap(type);
            if (register != null)
            {
                register.Invoke(null, new object[] { L });
            }
            else
            {
                Utils.ReflectRegister(L, this, type);
            }
        }

        internal int MetaRef(IntPtr L, Type type)
        {
            EnsureType(L, type);
            return metaRefs[type];
        }

        internal void PushClass(IntPtr L, Type type)
        {
            EnsureType(L, type);
            LuaAPI.S(L).RawGetInteger(LuaRegistry.Index, classRefs[type]);
        }

        static MethodInfo FindWrap(Type type)
        {
            if (type.IsGenericType || type.FullName == null)
            {
                return null;
            }
            string name = "XLua.CSObjectWrap." + type.FullName.Replace(".", "").Replace("+", "") + "Wrap";
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type wrap = assembly.GetType(name, false);
                MethodInfo register = wrap?.GetMethod("__Register", BindingFlags.Public | BindingFlags.Static);
                if (register != null)
                {
                    return register;
                }
            }
            return null;
        }

        /// <summary>The type of this full name ("A.B.C", nested "A.B+C") in an assembly of the program.</summary>
        internal static Type FindType(string name)
        {
            lock (types)
            {
                Type type;
                if (types.TryGetValue(name, out type))
                {
                    return type;
                }
                type = Search(name);
                if (type == null && !referencesLoaded)
                {
                    referencesLoaded = true;
                    LoadReferences();
                    type = Search(name);
                }
                if (type != null && !type.ContainsGenericParameters)
                {
                    types[name] = type;
                    return type;
                }
                return null;
            }
        }

        static Type Search(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        // As in Unity, every assembly of the program counts, also ones nothing has loaded yet (e.g. DOTween46).
        static void LoadReferences()
        {
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    AssemblyName name = AssemblyName.GetAssemblyName(file);
                    if (loaded.Add(name.Name))
                    {
                        Assembly.Load(name);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        // A delegate of any type whose body calls the Lua function; built once per delegate type.
        static Delegate MakeDelegate(Type type, LuaCallback callback)
        {
            Func<LuaCallback, Delegate> maker;
            lock (delegateMakers)
            {
                if (!delegateMakers.TryGetValue(type, out maker))
                {
                    MethodInfo invoke = type.GetMethod("Invoke");
                    ParameterExpression[] parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
                    ParameterExpression target = Expression.Parameter(typeof(LuaCallback), "callback");
                    Expression call = Expression.Call(target, typeof(LuaCallback).GetMethod("Invoke"), Expression.Constant(invoke.ReturnType, typeof(Type)),
                        Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
                    Expression body = invoke.ReturnType == typeof(void) ? call : Expression.Convert(call, invoke.ReturnType);
                    // Any delegate type is compiled here from an expression tree, with no
                    // CSharpCallLua marking needed. xLua, when it has neither a generated bridge
                    // nor emitting for the type, throws InvalidCastException asking for the type
                    // to be added to CSharpCallLua.
                    maker = Expression.Lambda<Func<LuaCallback, Delegate>>(Expression.Lambda(type, body, parameters), target).Compile();
                    delegateMakers[type] = maker;
                }
            }
            return maker(callback);
        }

        sealed class IdentityComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b)
            {
                return a.GetType().IsValueType ? a.Equals(b) : ReferenceEquals(a, b);
            }

            public int GetHashCode(object o)
            {
                return o.GetType().IsValueType ? o.GetHashCode() : RuntimeHelpers.GetHashCode(o);
            }
        }
    }

    /// <summary>The Lua function behind a delegate made from it.</summary>
    internal sealed class LuaCallback
    {
        readonly LuaEnv env;
        readonly int reference;

        internal LuaCallback(LuaEnv env, int reference)
        {
            this.env = env;
            this.reference = reference;
        }

        ~LuaCallback()
        {
            env.ReleaseLater(reference);
        }

        public object Invoke(Type returnType, object[] args)
        {
            return env.Call(reference, args, returnType);
        }
    }
}
