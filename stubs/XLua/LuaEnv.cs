// Stand-in for xLua (Tencent)'s LuaEnv and LuaTable over the KeraLua package (real Lua 5.4): DoString, require
// through custom loaders, the CS and typeof globals, print as "LUA: ..." on standard output, and table access.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;
using KLua = KeraLua.Lua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public class LuaEnv : IDisposable
    {
        public delegate byte[] CustomLoader(ref string filepath);

        // Runs once per state with (error marker, import, log, searcher); returns the helpers C# uses.
        const string Init = @"
local ERR, import, log, search = ...
local rawequal, rawget, rawset, setmetatable, error, tostring, select, type = rawequal, rawget, rawset, setmetatable, error, tostring, select, type
local concat, gmatch = table.concat, string.gmatch
local function chk(...)
    if rawequal((...), ERR) then error((select(2, ...)), 0) end
    return ...
end
local function wrap(f) return function(...) return chk(f(...)) end end
import, log, search = wrap(import), wrap(log), wrap(search)
local H = { wrap = wrap }
function H.objmeta(mt, methods, getters, setters, base, item, setitem)
    local bi, bn = base and base.__index, base and base.__newindex
    mt.__index = function(o, k)
        local m = methods[k]
        if m ~= nil then return m end
        local g = getters[k]
        if g ~= nil then return g(o) end
        if item ~= nil and type(k) == 'number' then return item(o, k) end
        if bi ~= nil then return bi(o, k) end
    end
    mt.__newindex = function(o, k, v)
        local s = setters[k]
        if s ~= nil then return s(o, v) end
        if setitem ~= nil and type(k) == 'number' then return setitem(o, k, v) end
        if bn ~= nil then return bn(o, k, v) end
        error('cannot set ' .. tostring(k) .. ' on ' .. tostring(o), 2)
    end
end
function H.clsmeta(cls, meta, getters, setters, fqn)
    meta.__index = function(t, k)
        local g = getters[k]
        if g ~= nil then return g() end
        if type(k) == 'string' then
            local n = import(fqn .. '+' .. k)
            if n ~= nil then rawset(t, k, n) end
            return n
        end
    end
    meta.__newindex = function(t, k, v)
        local s = setters[k]
        if s ~= nil then return s(v) end
        error('cannot set static ' .. tostring(k) .. ' of ' .. fqn, 2)
    end
    setmetatable(cls, meta)
end
function H.get(t, k) return t[k] end
function H.set(t, k, v) t[k] = v end
function H.getpath(t, path)
    for k in gmatch(path, '[^%.]+') do
        if t == nil then return nil end
        t = t[k]
    end
    return t
end
function H.setpath(t, path, v)
    local keys = {}
    for k in gmatch(path, '[^%.]+') do keys[#keys + 1] = k end
    for i = 1, #keys - 1 do
        local n = t[keys[i]]
        if n == nil then n = {}; t[keys[i]] = n end
        t = n
    end
    t[keys[#keys]] = v
end
local csmeta = {}
function csmeta.__index(t, k)
    local fqn = rawget(t, '.fqn')
    fqn = (fqn and fqn .. '.' or '') .. tostring(k)
    local v = import(fqn)
    if v == nil then v = setmetatable({ ['.fqn'] = fqn }, csmeta) end
    rawset(t, k, v)
    return v
end
CS = setmetatable({}, csmeta)
function typeof(cls) return cls.UnderlyingSystemType end
function print(...)
    local n, t = select('#', ...), { ... }
    for i = 1, n do t[i] = tostring(t[i]) end
    log(concat(t, '\t', 1, n))
end
table.insert(package.searchers, 2, search)
return H
";

        internal readonly KLua main;
        internal readonly IntPtr L;
        internal readonly ObjectTranslator translator;
        internal int wrapRef, objmetaRef, clsmetaRef, getRef, setRef, getPathRef, setPathRef;
        readonly List<CustomLoader> loaders = new List<CustomLoader>();
        readonly List<int> releases = new List<int>();
        bool disposed;
        int depth; // Lua calls in progress: a Dispose inside one closes the state once the outermost returns

        public LuaTable Global { get; }

        public LuaEnv()
        {
            main = new KLua(true);
            L = main.Handle;
            translator = new ObjectTranslator(this);
            ObjectTranslatorPool.Instance.Add(L, translator);
            if (main.LoadBuffer(Encoding.UTF8.GetBytes(Init), "@xlua_init") != LuaStatus.OK)
            {
                throw new LuaException(LuaAPI.lua_tostring(L, -1));
            }
            main.PushLightUserData(LuaAPI.ErrorMarker);
            translator.PushRawFunction(L, Import);
            translator.PushRawFunction(L, Log);
            translator.PushRawFunction(L, Searcher);
            main.Call(4, 1);
            wrapRef = HelperRef("wrap");
            objmetaRef = HelperRef("objmeta");
            clsmetaRef = HelperRef("clsmeta");
            getRef = HelperRef("get");
            setRef = HelperRef("set");
            getPathRef = HelperRef("getpath");
            setPathRef = HelperRef("setpath");
            main.Pop(1);
            main.PushGlobalTable();
            Global = new LuaTable(this, main.Ref(LuaRegistry.Index));
        }

        int HelperRef(string name)
        {
            main.GetField(-1, name);
            return main.Ref(LuaRegistry.Index);
        }

        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            return DoString(Encoding.UTF8.GetBytes(chunk), chunkName, env);
        }

        public object[] DoString(byte[] chunk, string chunkName = "chunk", LuaTable env = null)
        {
            CheckAlive();
            Tick();
            int top = main.GetTop();
            if (main.LoadBuffer(chunk, chunkName) != LuaStatus.OK)
            {
                throw Error(top);
            }
            if (env != null)
            {
                main.RawGetInteger(LuaRegistry.Index, env.reference);
                main.SetUpValue(-2, 1);
            }
            depth++;
            try
            {
                if (main.PCall(0, -1, 0) != LuaStatus.OK)
                {
                    throw Error(top);
                }
                object[] results = new object[main.GetTop() - top];
                for (int i = 0; i < results.Length; i++)
                {
                    results[i] = translator.GetObject(L, top + 1 + i, typeof(object));
                }
                main.SetTop(top);
                return results;
            }
            finally
            {
                LeaveCall();
            }
        }

        /// <summary>Loaders are asked in order by require, before Lua's own searchers for files.</summary>
        public void AddLoader(CustomLoader loader)
        {
            loaders.Add(loader);
        }

        /// <summary>Releases the Lua references of tables and delegates that C# no longer holds.</summary>
        public void Tick()
        {
            if (disposed)
            {
                return;
            }
            int[] refs;
            lock (releases)
            {
                refs = releases.ToArray();
                releases.Clear();
            }
            foreach (int r in refs)
            {
                main.Unref(LuaRegistry.Index, r);
            }
        }

        /// <summary>
        /// There is no check for live delegates here, unlike xLua, which throws
        /// InvalidOperationException when C# still holds delegates made from Lua functions. A
        /// Dispose made during a Lua call only sets the flag, and LeaveCall closes the state once
        /// the outermost call returns.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (depth == 0)
            {
                main.Close();
                ObjectTranslatorPool.Instance.Remove(L);
            }
        }

        void LeaveCall()
        {
            if (--depth == 0 && disposed)
            {
                disposed = false;
                Dispose();
            }
        }

        internal void ReleaseLater(int reference)
        {
            lock (releases)
            {
                releases.Add(reference);
            }
        }

        void CheckAlive()
        {
            if (disposed)
            {
                throw new InvalidOperationException("the LuaEnv has been disposed");
            }
        }

        LuaException Error(int top)
        {
            string message = LuaAPI.lua_tostring(L, -1) ?? "error object is a " + main.Type(-1) + " value";
            main.SetTop(top);
            return new LuaException(message);
        }

        /// <summary>Calls the Lua function held by <paramref name="function"/> and converts its first result.</summary>
        internal object Call(int function, object[] args, Type returnType)
        {
            CheckAlive();
            int top = main.GetTop();
            main.CheckStack(args.Length + 5);
            main.RawGetInteger(LuaRegistry.Index, function);
            foreach (object arg in args)
            {
                translator.Push(L, arg);
            }
            object result;
            depth++;
            try
            {
                if (main.PCall(args.Length, 1, 0) != LuaStatus.OK)
                {
                    throw Error(top);
                }
                result = returnType == typeof(void) ? null : translator.GetObject(L, -1, returnType);
                main.SetTop(top);
            }
            finally
            {
                LeaveCall();
            }
            if (result == null && returnType.IsValueType && returnType != typeof(void))
            {
                result = Activator.CreateInstance(returnType);
            }
            return result;
        }

        // CS.<name>: the class table of the type named so, or nil.
        static int Import(IntPtr l)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(l);
            Type type = ObjectTranslator.FindType(LuaAPI.lua_tostring(l, 1));
            if (type == null)
            {
                LuaAPI.S(l).PushNil();
            }
            else
            {
                translator.PushClass(l, type);
            }
            return 1;
        }

        static int Log(IntPtr l)
        {
            // This writes to the console, unlike xLua, which passes the same "LUA: " line to
            // UnityEngine.Debug.Log.
            Console.Out.WriteLine("LUA: " + LuaAPI.lua_tostring(l, 1));
            return 0;
        }

        static int Searcher(IntPtr l)
        {
            string name = LuaAPI.lua_tostring(l, 1);
            foreach (CustomLoader loader in ObjectTranslatorPool.Instance.Find(l).env.loaders.ToArray())
            {
                string path = name;
                byte[] code = loader(ref path);
                if (code != null)
                {
                    if (LuaAPI.S(l).LoadBuffer(code, "@" + path) != LuaStatus.OK)
                    {
                        return LuaAPI.luaL_error(l, "error loading module " + name + " from CustomLoader, " + LuaAPI.lua_tostring(l, -1));
                    }
                    return 1;
                }
            }
            LuaAPI.lua_pushstring(l, "no such file '" + name + "' in CustomLoaders!");
            return 1;
        }
    }

    public class LuaTable : IDisposable
    {
        internal readonly LuaEnv env;
        internal int reference;

        internal LuaTable(LuaEnv env, int reference)
        {
            this.env = env;
            this.reference = reference;
        }

        ~LuaTable()
        {
            env.ReleaseLater(reference);
        }

        public T Get<T>(string key)
        {
            return (T)env.Call(env.getRef, new object[] { this, key }, typeof(T));
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            env.Call(env.setRef, new object[] { this, key, value }, typeof(void));
        }

        /// <summary>"a.b.c": nil (default) when a step on the way is nil.</summary>
        public T GetInPath<T>(string path)
        {
            return (T)env.Call(env.getPathRef, new object[] { this, path }, typeof(T));
        }

        /// <summary>"a.b.c" = value, creating missing tables on the way.</summary>
        public void SetInPath<T>(string path, T value)
        {
            env.Call(env.setPathRef, new object[] { this, path, value }, typeof(void));
        }

        public void Dispose()
        {
            env.ReleaseLater(reference);
            GC.SuppressFinalize(this);
        }

        public override string ToString()
        {
            return "table :" + reference;
        }
    }
}
