// Stand-in for xLua (Tencent)'s XLua.Utils over KeraLua: the registration calls of the generated wraps, with
// their stack layout (object: meta -4, methods -3, getters -2, setters -1; class: class table -4, its meta -3,
// static getters -2, static setters -1), and the same registration done by reflection for types without a wrap.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using KeraLua;
using KLua = KeraLua.Lua;
using LuaAPI = XLua.LuaDLL.Lua;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua
{
    public static class Utils
    {
        public const int OBJ_META_IDX = -4;
        public const int METHOD_IDX = -3;
        public const int GETTER_IDX = -2;
        public const int SETTER_IDX = -1;
        public const int CLS_IDX = -4;
        public const int CLS_META_IDX = -3;
        public const int CLS_GETTER_IDX = -2;
        public const int CLS_SETTER_IDX = -1;

        static readonly LuaCSFunction gc = L => { ObjectTranslatorPool.Instance.Find(L).Release(L); return 0; };
        static readonly LuaCSFunction eq = L =>
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaAPI.S(L).PushBoolean(Equals(translator.FastGetCSObj(L, 1), translator.FastGetCSObj(L, 2)));
            return 1;
        };
        static readonly LuaCSFunction tostring = L =>
        {
            LuaAPI.lua_pushstring(L, ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1)?.ToString());
            return 1;
        };
        // list[i] for arrays and lists (0-based, as in C#).
        static readonly LuaCSFunction item = L =>
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            translator.Push(L, ((System.Collections.IList)translator.FastGetCSObj(L, 1))[LuaAPI.xlua_tointeger(L, 2)]);
            return 1;
        };
        static readonly LuaCSFunction setItem = L =>
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            var list = (System.Collections.IList)translator.FastGetCSObj(L, 1);
            Type type = list.GetType();
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
            list[LuaAPI.xlua_tointeger(L, 2)] = translator.GetObject(L, 3, element);
            return 0;
        };
        static readonly Dictionary<Type, Reflected> reflected = new Dictionary<Type, Reflected>();

        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count,
            int getter_count, int setter_count, int type_id = -1)
        {
            KLua s = LuaAPI.S(L);
            s.CreateTable(0, meta_count + 5);
            s.PushCopy(-1);
            translator.metaRefs[type] = s.Ref(LuaRegistry.Index);
            s.PushCopy(-1);
            s.PushBoolean(true);
            s.RawSet(LuaRegistry.Index);
            RegisterFunc(L, -1, "__gc", gc);
            RegisterFunc(L, -1, "__eq", eq);
            RegisterFunc(L, -1, "__tostring", tostring);
            s.CreateTable(0, method_count);
            s.CreateTable(0, getter_count);
            s.CreateTable(0, setter_count);
        }

        /// <summary>Members the wrap did not register are looked up on the base type (e.g. a component's gameObject).</summary>
        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, LuaCSFunction csIndexer,
            LuaCSFunction csNewIndexer, Type base_type, LuaCSFunction arrayIndexer, LuaCSFunction arrayNewIndexer)
        {
            // The csIndexer, csNewIndexer, arrayIndexer and arrayNewIndexer arguments are ignored
            // in this stub: only the base type reaches the object indexer. xLua passes these
            // functions on, so in this stub a wrap's indexer and array-index functions are never
            // called.
            EndObject(L, translator, base_type ?? type.BaseType, false);
        }

        static void EndObject(IntPtr L, ObjectTranslator translator, Type baseType, bool list)
        {
            KLua s = LuaAPI.S(L);
            s.RawGetInteger(LuaRegistry.Index, translator.env.objmetaRef);
            s.Rotate(-5, 1);
            if (baseType == null)
            {
                s.PushNil();
            }
            else
            {
                s.RawGetInteger(LuaRegistry.Index, translator.MetaRef(L, baseType));
            }
            if (list)
            {
                translator.PushFunction(L, item);
                translator.PushFunction(L, setItem);
            }
            s.Call(list ? 7 : 5, 0);
        }

        /// <summary>Calling the class table calls <paramref name="creator"/> with the table as argument 1.</summary>
        public static void BeginClassRegister(Type type, IntPtr L, LuaCSFunction creator, int class_field_count,
            int static_getter_count, int static_setter_count)
        {
            KLua s = LuaAPI.S(L);
            // Unlike xLua, whose BeginClassRegister itself puts UnderlyingSystemType into the new
            // class table, this stub leaves that field out here. Only ReflectRegister adds it, so
            // class tables built by generated wraps lack it.
            s.CreateTable(0, class_field_count);
            s.PushCopy(-1);
            ObjectTranslatorPool.Instance.Find(L).classRefs[type] = s.Ref(LuaRegistry.Index);
            s.CreateTable(0, 3);
            if (creator != null)
            {
                RegisterFunc(L, -1, "__call", creator);
            }
            s.CreateTable(0, static_getter_count);
            s.CreateTable(0, static_setter_count);
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            KLua s = LuaAPI.S(L);
            s.RawGetInteger(LuaRegistry.Index, translator.env.clsmetaRef);
            s.Rotate(-5, 1);
            LuaAPI.lua_pushstring(L, type.FullName);
            s.Call(5, 0);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, LuaCSFunction func)
        {
            KLua s = LuaAPI.S(L);
            idx = s.AbsIndex(idx);
            LuaAPI.lua_pushstring(L, name);
            ObjectTranslatorPool.Instance.Find(L).PushFunction(L, func);
            s.RawSet(idx);
        }

        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            KLua s = LuaAPI.S(L);
            idx = s.AbsIndex(idx);
            LuaAPI.lua_pushstring(L, name);
            translator.Push(L, obj);
            s.RawSet(idx);
        }

        // A type without a wrap: its public members (inherited ones included) as a generated wrap would register them.
        internal static void ReflectRegister(IntPtr L, ObjectTranslator translator, Type type)
        {
            Reflected r;
            lock (reflected)
            {
                if (!reflected.TryGetValue(type, out r))
                {
                    r = new Reflected(type);
                    reflected[type] = r;
                }
            }
            BeginObjectRegister(type, L, translator, 0, r.methods.Count, r.getters.Count, r.setters.Count);
            Register(L, METHOD_IDX, r.methods);
            Register(L, GETTER_IDX, r.getters);
            Register(L, SETTER_IDX, r.setters);
            EndObject(L, translator, null, typeof(System.Collections.IList).IsAssignableFrom(type));
            BeginClassRegister(type, L, r.constructor, r.statics.Count + r.constants.Count + 1, r.staticGetters.Count, r.staticSetters.Count);
            Register(L, CLS_IDX, r.statics);
            Register(L, CLS_GETTER_IDX, r.staticGetters);
            Register(L, CLS_SETTER_IDX, r.staticSetters);
            foreach (KeyValuePair<string, object> constant in r.constants)
            {
                RegisterObject(L, translator, CLS_IDX, constant.Key, constant.Value);
            }
            RegisterObject(L, translator, CLS_IDX, "UnderlyingSystemType", type);
            EndClassRegister(type, L, translator);
        }

        static void Register(IntPtr L, int idx, Dictionary<string, LuaCSFunction> functions)
        {
            foreach (KeyValuePair<string, LuaCSFunction> f in functions)
            {
                RegisterFunc(L, idx, f.Key, f.Value);
            }
        }

        /// <summary>The Lua functions of one type's public members, made once per type.</summary>
        sealed class Reflected
        {
            internal readonly Dictionary<string, LuaCSFunction> methods = new Dictionary<string, LuaCSFunction>();
            internal readonly Dictionary<string, LuaCSFunction> getters = new Dictionary<string, LuaCSFunction>();
            internal readonly Dictionary<string, LuaCSFunction> setters = new Dictionary<string, LuaCSFunction>();
            internal readonly Dictionary<string, LuaCSFunction> statics = new Dictionary<string, LuaCSFunction>();
            internal readonly Dictionary<string, LuaCSFunction> staticGetters = new Dictionary<string, LuaCSFunction>();
            internal readonly Dictionary<string, LuaCSFunction> staticSetters = new Dictionary<string, LuaCSFunction>();
            internal readonly Dictionary<string, object> constants = new Dictionary<string, object>();
            internal readonly LuaCSFunction constructor;

            internal Reflected(Type type)
            {
                const BindingFlags instance = BindingFlags.Public | BindingFlags.Instance;
                const BindingFlags shared = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                IEnumerable<Type> faces = type.IsInterface ? new[] { type } : type.GetInterfaces();
                IEnumerable<MethodInfo> instanceMethods = type.GetMethods(instance).Concat(faces.SelectMany(f => f.GetMethods()));
                foreach (IGrouping<string, MethodInfo> group in instanceMethods.Where(Callable).GroupBy(m => m.Name))
                {
                    methods[group.Key] = Caller(type.FullName + "." + group.Key, group.ToArray<MethodBase>(), true);
                }
                foreach (IGrouping<string, MethodInfo> group in type.GetMethods(shared).Where(Callable).GroupBy(m => m.Name))
                {
                    statics[group.Key] = Caller(type.FullName + "." + group.Key, group.ToArray<MethodBase>(), false);
                }
                foreach (PropertyInfo p in type.GetProperties(instance).Concat(faces.SelectMany(f => f.GetProperties())))
                {
                    AddProperty(p, getters, setters, true);
                }
                foreach (PropertyInfo p in type.GetProperties(shared))
                {
                    AddProperty(p, staticGetters, staticSetters, false);
                }
                foreach (FieldInfo f in type.GetFields(instance))
                {
                    AddField(f, getters, setters, true);
                }
                foreach (FieldInfo f in type.GetFields(shared))
                {
                    if (f.IsLiteral)
                    {
                        constants[f.Name] = f.GetValue(null);
                    }
                    else
                    {
                        AddField(f, staticGetters, staticSetters, false);
                    }
                }
                ConstructorInfo[] constructors = type.GetConstructors();
                if (constructors.Length > 0 && !type.IsAbstract)
                {
                    constructor = Caller(type.FullName + " constructor", constructors, false, 2);
                }
                else if (type.IsValueType)
                {
                    constructor = L =>
                    {
                        ObjectTranslatorPool.Instance.Find(L).Push(L, Activator.CreateInstance(type));
                        return 1;
                    };
                }
                else
                {
                    constructor = L => LuaAPI.luaL_error(L, type.FullName + " does not have a constructor!");
                }
            }

            static bool Callable(MethodInfo m)
            {
                return !m.IsSpecialName && !m.ContainsGenericParameters;
            }

            static void AddProperty(PropertyInfo p, Dictionary<string, LuaCSFunction> get, Dictionary<string, LuaCSFunction> set, bool hasSelf)
            {
                if (p.GetIndexParameters().Length > 0 || get.ContainsKey(p.Name) || set.ContainsKey(p.Name))
                {
                    return;
                }
                if (p.GetGetMethod() != null)
                {
                    get[p.Name] = Getter(hasSelf, p.GetValue);
                }
                if (p.GetSetMethod() != null)
                {
                    set[p.Name] = Setter(hasSelf, p.PropertyType, p.SetValue);
                }
            }

            static void AddField(FieldInfo f, Dictionary<string, LuaCSFunction> get, Dictionary<string, LuaCSFunction> set, bool hasSelf)
            {
                if (get.ContainsKey(f.Name))
                {
                    return;
                }
                get[f.Name] = Getter(hasSelf, f.GetValue);
                if (!f.IsInitOnly && !f.IsLiteral)
                {
                    set[f.Name] = Setter(hasSelf, f.FieldType, f.SetValue);
                }
            }

            // Instance getters get (self), static getters no argument.
            static LuaCSFunction Getter(bool hasSelf, Func<object, object> get)
            {
                return L =>
                {
                    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                    translator.Push(L, get(hasSelf ? translator.FastGetCSObj(L, 1) : null));
                    return 1;
                };
            }

            // Instance setters get (self, value), static setters (value).
            static LuaCSFunction Setter(bool hasSelf, Type type, Action<object, object> set)
            {
                return L =>
                {
                    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                    object self = hasSelf ? translator.FastGetCSObj(L, 1) : null;
                    set(self, translator.GetObject(L, hasSelf ? 2 : 1, type));
                    return 0;
                };
            }

            /// <summary>
            /// Calls the first overload whose parameters fit the Lua arguments (first those with exactly as many
            /// parameters, then with optional and params parameters). Results: the return value, then ref/out values.
            /// </summary>
            static LuaCSFunction Caller(string name, MethodBase[] overloads, bool hasSelf, int first = 0)
            {
                if (first == 0)
                {
                    first = hasSelf ? 2 : 1;
                }
                return L =>
                {
                    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                    object self = hasSelf ? translator.FastGetCSObj(L, 1) : null;
                    int count = LuaAPI.lua_gettop(L) - first + 1;
                    if (!hasSelf || self != null)
                    {
                        for (int pass = 0; pass < 2; pass++)
                        {
                            foreach (MethodBase m in overloads)
                            {
                                ParameterInfo[] ps = m.GetParameters();
                                object[] args = Match(L, translator, ps, first, count, pass == 1);
                                if (args != null)
                                {
                                    return Invoke(L, translator, m, self, ps, args);
                                }
                            }
                        }
                    }
                    return LuaAPI.luaL_error(L, "invalid arguments to " + name + "!");
                };
            }

            // Out parameters take no Lua argument (their values come back as extra results).
            static object[] Match(IntPtr L, ObjectTranslator translator, ParameterInfo[] ps, int first, int count, bool loose)
            {
                bool hasParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute));
                int visible = ps.Count(p => !p.IsOut);
                if (!loose && count != visible || loose && count > visible && !hasParams)
                {
                    return null;
                }
                object[] args = new object[ps.Length];
                int next = 0;
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps[i].IsOut)
                    {
                        continue;
                    }
                    if (loose && hasParams && i == ps.Length - 1)
                    {
                        Type element = ps[i].ParameterType.GetElementType();
                        Array rest = Array.CreateInstance(element, Math.Max(0, count - next));
                        for (int j = 0; j < rest.Length; j++, next++)
                        {
                            if (!translator.Fits(L, first + next, element))
                            {
                                return null;
                            }
                            rest.SetValue(translator.GetObject(L, first + next, element), j);
                        }
                        args[i] = rest;
                    }
                    else if (next < count)
                    {
                        if (!translator.Fits(L, first + next, ps[i].ParameterType))
                        {
                            return null;
                        }
                        args[i] = translator.GetObject(L, first + next++, ps[i].ParameterType);
                    }
                    else if (ps[i].HasDefaultValue)
                    {
                        args[i] = ps[i].DefaultValue;
                    }
                    else
                    {
                        return null;
                    }
                }
                return args;
            }

            static int Invoke(IntPtr L, ObjectTranslator translator, MethodBase m, object self, ParameterInfo[] ps, object[] args)
            {
                ConstructorInfo constructor = m as ConstructorInfo;
                object result = constructor != null ? constructor.Invoke(args) : m.Invoke(self, args);
                LuaAPI.S(L).CheckStack(ps.Length + 2);
                int pushed = 0;
                if (constructor != null || ((MethodInfo)m).ReturnType != typeof(void))
                {
                    translator.Push(L, result);
                    pushed++;
                }
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps[i].ParameterType.IsByRef)
                    {
                        translator.Push(L, args[i]);
                        pushed++;
                    }
                }
                return pushed;
            }
        }
    }
}
