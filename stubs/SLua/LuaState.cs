// Stand-in for SLua's LuaSvr and LuaState: one Lua 5.4 VM from KeraLua, the C# objects handed to it
// (as userdata carrying their type's metatable) and the conversions between Lua and C# values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;
using LuaInterface;
using UnityEngine;

namespace SLua
{
    /// <summary>
    /// Runs one KeraLua Lua 5.4 state per LuaState, registered under its main-thread handle so that
    /// a binding callback given only a pointer reaches the same object maps through get. The
    /// constructor runs the bootstrap chunk with three arguments: a table of metatables, the
    /// collect callback and the index callback. It keeps the makeClass function that chunk returns
    /// as a registry reference for createTypeMetatable. A C# object enters Lua as a userdata
    /// holding an int id, cached in a weak-valued table. The userdata takes the metatable of its
    /// nearest registered type, found by walking up BaseType, with the System.Object fallback that
    /// the bootstrap sets at worst; collect drops the id once Lua frees that userdata. Values
    /// coming back go through toObject and toType, and a Lua table or function is wrapped once per
    /// pointer as a LuaTable or LuaFunction holding a registry reference.
    /// </summary>
    public class LuaSvr
    {
        public LuaState luaState = new LuaState();
    }

    public class LuaState
    {
        // Run once per state: the objects' fallback metatable, the wrapper that raises a binding's
        // (false, message) result, and makeClass, which createTypeMetatable calls.
        private const string Bootstrap = @"
local metas, gc, index = ...
local function check(ok, ...)
    if ok then
        return ...
    end
    error((...), 2)
end
local function wrap(f)
    return f and function(...) return check(f(...)) end
end
metas['System.Object'] = { __gc = gc, __index = wrap(index) }
return function(members, path, ctor, name, parent)
    for k, m in pairs(members) do
        if type(m) == 'function' then
            members[k] = wrap(m)
        else
            m.get, m.set = wrap(m.get), wrap(m.set)
        end
    end
    local mt = { __gc = gc }
    function mt.__index(o, k)
        local m = members[k]
        if type(m) == 'function' then
            return m
        elseif m and m.instance and m.get then
            return m.get(o)
        elseif parent and metas[parent] then
            return metas[parent].__index(o, k)
        end
    end
    function mt.__newindex(o, k, v)
        local m = members[k]
        if type(m) == 'table' and m.instance and m.set then
            return m.set(o, v)
        elseif parent and metas[parent] then
            return metas[parent].__newindex(o, k, v)
        end
        error('no member ' .. tostring(k) .. ' in ' .. name, 2)
    end
    metas[name] = mt
    local cls = setmetatable({}, {
        __call = wrap(ctor),
        __index = function(t, k)
            local m = members[k]
            if type(m) == 'function' then
                return m
            elseif m and not m.instance and m.get then
                return m.get(t)
            end
        end,
        __newindex = function(t, k, v)
            local m = members[k]
            if type(m) == 'table' and not m.instance and m.set then
                return m.set(t, v)
            end
            rawset(t, k, v)
        end,
    })
    local t, last = _G, nil
    for n in path:gmatch('[^.]+') do
        if last then
            t[last] = t[last] or {}
            t = t[last]
        end
        last = n
    end
    t[last] = cls
end
";
        private static readonly Dictionary<IntPtr, LuaState> s_States = new Dictionary<IntPtr, LuaState>();

        internal readonly Lua mainLua = new Lua();
        // Every delegate handed to native Lua, kept for the life of the state.
        private readonly List<Delegate> m_Keep = new List<Delegate>();
        private readonly Dictionary<int, object> m_Objects = new Dictionary<int, object>();
        private readonly Dictionary<object, int> m_Ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<IntPtr, LuaVar> m_Vars = new Dictionary<IntPtr, LuaVar>();
        private int m_LastId;
        private readonly int m_CacheRef;
        private readonly int m_MetasRef;
        internal readonly int makeClassRef;
        internal string typePath;

        public LuaState()
        {
            mainLua.Encoding = System.Text.Encoding.UTF8;
            s_States[mainLua.Handle] = this;
            // Userdata by object id, weak so that a userdata Lua no longer holds is collected (__gc).
            mainLua.NewTable();
            mainLua.NewTable();
            mainLua.PushString("v");
            mainLua.SetField(-2, "__mode");
            mainLua.SetMetaTable(-2);
            m_CacheRef = mainLua.Ref(LuaRegistry.Index);
            mainLua.LoadString(Bootstrap, "slua");
            mainLua.NewTable();
            mainLua.PushCopy(-1);
            m_MetasRef = mainLua.Ref(LuaRegistry.Index);
            pushFunction(mainLua, collect);
            pushFunction(mainLua, index);
            mainLua.PCall(3, 1, 0);
            makeClassRef = mainLua.Ref(LuaRegistry.Index);
        }

        public IntPtr L
        {
            get { return mainLua.Handle; }
        }

        /// <summary>A global, or a field path through globals ("A.B.c"); null when missing.</summary>
        public object this[string path]
        {
            get
            {
                mainLua.PushGlobalTable();
                foreach (string name in path.Split('.'))
                {
                    if (mainLua.Type(-1) != LuaType.Table)
                    {
                        mainLua.Pop(1);
                        return null;
                    }
                    mainLua.GetField(-1, name);
                    mainLua.Remove(-2);
                }
                return pop(mainLua);
            }
        }

        /// <summary>Runs a chunk of Lua with args as its "..."; gives its first result.</summary>
        public object doString(string code, string chunkName, params object[] args)
        {
            if (mainLua.LoadString(code, chunkName) != LuaStatus.OK)
            {
                throw new Exception(pop(mainLua) as string);
            }
            foreach (object a in args)
            {
                pushValue(mainLua, a);
            }
            return call(mainLua, args.Length);
        }

        internal static LuaState get(IntPtr l, out Lua lua)
        {
            lua = Lua.FromIntPtr(l);
            return s_States[lua.MainThread.Handle];
        }

        /// <summary>Calls the function under nargs arguments on the stack; gives its first result.</summary>
        internal object call(Lua lua, int nargs)
        {
            int top = lua.GetTop() - nargs - 1;
            if (lua.PCall(nargs, -1, 0) != LuaStatus.OK)
            {
                throw new Exception(pop(lua) as string);
            }
            object ret = lua.GetTop() > top ? toObject(lua, top + 1) : null;
            lua.SetTop(top);
            return ret;
        }

        internal void pushFunction(Lua lua, LuaCSFunction f)
        {
            if (f == null)
            {
                lua.PushNil();
                return;
            }
            KeraLua.LuaFunction native = new KeraLua.LuaFunction(f);
            m_Keep.Add(native);
            lua.PushCFunction(native);
        }

        private int collect(IntPtr l)
        {
            int id = Marshal.ReadInt32(Lua.FromIntPtr(l).ToUserData(1));
            object o = m_Objects[id];
            m_Objects.Remove(id);
            if (m_Ids.TryGetValue(o, out int current) && current == id)
            {
                m_Ids.Remove(o);
            }
            return 0;
        }

        /// <summary>An unbound object indexed in Lua: a dictionary's value by key, a list's item by its C# index.</summary>
        private int index(IntPtr l)
        {
            try
            {
                Lua lua = Lua.FromIntPtr(l);
                object o = toObject(lua, 1);
                object value = null;
                if (o is IDictionary)
                {
                    value = ((IDictionary)o)[toType(lua, 2, o.GetType().GetGenericArguments()[0])];
                }
                else if (o is IList)
                {
                    value = ((IList)o)[(int)lua.ToNumber(2)];
                }
                lua.PushBoolean(true);
                pushValue(lua, value);
                return 2;
            }
            catch (Exception e)
            {
                return LuaObject.error(l, e);
            }
        }

        private object pop(Lua lua)
        {
            object o = toObject(lua, -1);
            lua.Pop(1);
            return o;
        }

        internal void pushValue(Lua lua, object o)
        {
            if (o == null)
            {
                lua.PushNil();
            }
            else if (o is bool)
            {
                lua.PushBoolean((bool)o);
            }
            else if (o is string)
            {
                lua.PushString((string)o);
            }
            else if (o is float || o is double)
            {
                lua.PushNumber(Convert.ToDouble(o));
            }
            else if (o.GetType().IsPrimitive || o is Enum)
            {
                lua.PushInteger(Convert.ToInt64(o));
            }
            else if (o is Vector3)
            {
                Vector3 v = (Vector3)o;
                pushFields(lua, "x", v.x, "y", v.y, "z", v.z);
            }
            else if (o is Color)
            {
                Color c = (Color)o;
                pushFields(lua, "r", c.r, "g", c.g, "b", c.b, "a", c.a);
            }
            else if (o is Array)
            {
                Array a = (Array)o;
                lua.CreateTable(a.Length, 0);
                for (int i = 0; i < a.Length; i++)
                {
                    pushValue(lua, a.GetValue(i));
                    lua.RawSetInteger(-2, i + 1);
                }
            }
            else if (o is LuaVar)
            {
                lua.RawGetInteger(LuaRegistry.Index, ((LuaVar)o).reference);
            }
            else
            {
                pushObject(lua, o);
            }
        }

        private void pushFields(Lua lua, params object[] nameValues)
        {
            lua.NewTable();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                lua.PushNumber((float)nameValues[i + 1]);
                lua.SetField(-2, (string)nameValues[i]);
            }
        }

        /// <summary>The same object always gives the same userdata while Lua holds it.</summary>
        private void pushObject(Lua lua, object o)
        {
            lua.RawGetInteger(LuaRegistry.Index, m_CacheRef);
            m_Ids.TryGetValue(o, out int id);
            if (lua.RawGetInteger(-1, id) != LuaType.UserData)
            {
                lua.Pop(1);
                id = ++m_LastId;
                m_Objects[id] = o;
                m_Ids[o] = id;
                Marshal.WriteInt32(lua.NewUserData(sizeof(int)), id);
                lua.RawGetInteger(LuaRegistry.Index, m_MetasRef);
                for (Type t = o.GetType(); lua.GetField(-1, t.FullName) != LuaType.Table; t = t.BaseType)
                {
                    lua.Pop(1);
                }
                lua.Remove(-2);
                lua.SetMetaTable(-2);
                lua.PushCopy(-1);
                lua.RawSetInteger(-3, id);
            }
            lua.Remove(-2);
        }

        /// <summary>Numbers come as double, tables as LuaTable, functions as LuaFunction.</summary>
        internal object toObject(Lua lua, int idx)
        {
            switch (lua.Type(idx))
            {
                case LuaType.Boolean:
                    return lua.ToBoolean(idx);
                case LuaType.Number:
                    return lua.ToNumber(idx);
                case LuaType.String:
                    return lua.ToString(idx, false);
                case LuaType.Table:
                case LuaType.Function:
                    return toVar(lua, idx);
                case LuaType.UserData:
                    return m_Objects[Marshal.ReadInt32(lua.ToUserData(idx))];
                default:
                    return null;
            }
        }

        private LuaVar toVar(Lua lua, int idx)
        {
            IntPtr p = lua.ToPointer(idx);
            if (!m_Vars.TryGetValue(p, out LuaVar v))
            {
                bool table = lua.Type(idx) == LuaType.Table;
                lua.PushCopy(idx);
                int reference = lua.Ref(LuaRegistry.Index);
                v = table ? new LuaTable(this, reference) : (LuaVar)new LuaFunction(this, reference);
                m_Vars[p] = v;
            }
            return v;
        }

        /// <summary>The value at idx as type t, or an exception naming what was expected.</summary>
        internal object toType(Lua lua, int idx, Type t)
        {
            object v = toObject(lua, idx);
            if (v == null ? !t.IsValueType : t.IsInstanceOfType(v))
            {
                return v;
            }
            if (v is double && t != typeof(bool) && (t.IsPrimitive || t.IsEnum))
            {
                return t.IsEnum ? Enum.ToObject(t, Convert.ToInt64(v)) : Convert.ChangeType(v, t);
            }
            LuaTable table = v as LuaTable;
            if (table != null && t == typeof(Vector3))
            {
                return new Vector3(number(table["x"]), number(table["y"]), number(table["z"]));
            }
            if (table != null && t == typeof(Color))
            {
                return new Color(number(table["r"]), number(table["g"]), number(table["b"]), number(table["a"]));
            }
            if (table != null && t == typeof(Hashtable))
            {
                Hashtable h = new Hashtable();
                foreach (LuaTable.TablePair kv in table)
                {
                    h[kv.key] = kv.value;
                }
                return h;
            }
            throw new Exception(t.Name + " expected, got " + lua.TypeName(lua.Type(idx)));
        }

        private static float number(object o)
        {
            return (float)(double)o;
        }
    }
}
