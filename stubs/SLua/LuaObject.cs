// Stand-in for SLua's binding runtime (LuaObject, LuaDelegation, LuaCSFunction): what the generated
// Lua_*.cs bindings call to read arguments, push results and register types, over KeraLua's Lua 5.4.
using System;
using KeraLua;
using LuaInterface;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr l);

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}

namespace SLua
{
    /// <summary>
    /// A binding function returns true and its results, or false and a message (error); the Lua-side
    /// wrapper made in createTypeMetatable raises the message, so scripts can pcall a bound call.
    /// </summary>
    public class LuaObject
    {
        public static object checkSelf(IntPtr l)
        {
            object self = LuaState.get(l, out Lua lua).toObject(lua, 1);
            if (self == null)
            {
                throw new Exception("expect an object as self, got " + lua.TypeName(1));
            }
            return self;
        }

        public static void checkType<T>(IntPtr l, int p, out T v)
        {
            v = (T)LuaState.get(l, out Lua lua).toType(lua, p, typeof(T));
        }

        public static void checkEnum<T>(IntPtr l, int p, out T o)
        {
            checkType(l, p, out o);
        }

        public static void checkArray<T>(IntPtr l, int p, out T[] ta)
        {
            LuaState state = LuaState.get(l, out Lua lua);
            ta = null;
            if (lua.Type(p) == LuaType.Table)
            {
                ta = new T[lua.RawLen(p)];
                for (int i = 0; i < ta.Length; i++)
                {
                    lua.RawGetInteger(p, i + 1);
                    ta[i] = (T)state.toType(lua, -1, typeof(T));
                    lua.Pop(1);
                }
            }
            else if (lua.Type(p) != LuaType.Nil)
            {
                throw new Exception(typeof(T).Name + "[] expected, got " + lua.TypeName(p));
            }
        }

        /// <summary>Every argument from p to the top; Lua numbers arrive as double.</summary>
        public static void checkParams<T>(IntPtr l, int p, out T[] pars)
        {
            LuaState state = LuaState.get(l, out Lua lua);
            pars = new T[Math.Max(0, lua.GetTop() - p + 1)];
            for (int i = 0; i < pars.Length; i++)
            {
                pars[i] = (T)state.toType(lua, p + i, typeof(T));
            }
        }

        public static void pushEnum(IntPtr l, int e)
        {
            LuaState.get(l, out Lua lua);
            lua.PushInteger(e);
        }

        public static void pushValue(IntPtr l, object o)
        {
            LuaState.get(l, out Lua lua).pushValue(lua, o);
        }

        public static int error(IntPtr l, Exception e)
        {
            LuaState.get(l, out Lua lua);
            lua.PushBoolean(false);
            lua.PushString(e.Message);
            return 2;
        }

        /// <summary>Starts the member table of a type; createTypeMetatable finishes it as the global t.</summary>
        public static void getTypeTable(IntPtr l, string t)
        {
            LuaState.get(l, out Lua lua).typePath = t;
            lua.NewTable();
        }

        /// <summary>An instance method under the function's name; a name ending "_s" is static.</summary>
        protected static void addMember(IntPtr l, LuaCSFunction f)
        {
            string name = f.Method.Name;
            LuaState.get(l, out Lua lua).pushFunction(lua, f);
            lua.SetField(-2, name.EndsWith("_s") ? name.Substring(0, name.Length - 2) : name);
        }

        protected static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool instance)
        {
            LuaState state = LuaState.get(l, out Lua lua);
            lua.NewTable();
            state.pushFunction(lua, get);
            lua.SetField(-2, "get");
            state.pushFunction(lua, set);
            lua.SetField(-2, "set");
            lua.PushBoolean(instance);
            lua.SetField(-2, "instance");
            lua.SetField(-2, name);
        }

        /// <summary>
        /// Makes the member table the metatable of self's objects and the global named by getTypeTable,
        /// called as the constructor; members it lacks are looked up in parent's, once parent is registered.
        /// </summary>
        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self, Type parent = null)
        {
            LuaState state = LuaState.get(l, out Lua lua);
            lua.RawGetInteger(LuaRegistry.Index, state.makeClassRef);
            lua.Insert(-2);
            lua.PushString(state.typePath);
            state.pushFunction(lua, con);
            lua.PushString(self.FullName);
            lua.PushString(parent == null ? null : parent.FullName);
            state.call(lua, 5);
        }
    }

    public class LuaDelegation : LuaObject
    {
        /// <summary>
        /// A Lua function gives a delegate over it and 0 (assign); {"+=", f} gives 1 (add) and
        /// {"-=", f} 2 (remove), anything else in the first slot 3. The same function and delegate
        /// type always give the same delegate, so a removal finds what was added.
        /// </summary>
        public static int checkDelegate<T>(IntPtr l, int p, out T ua) where T : class
        {
            object v = LuaState.get(l, out Lua lua).toObject(lua, p);
            int op = 0;
            LuaTable t = v as LuaTable;
            if (t != null)
            {
                op = "+=".Equals(t[1]) ? 1 : "-=".Equals(t[1]) ? 2 : 3;
                v = t[2];
            }
            if (v != null && !(v is LuaFunction))
            {
                throw new Exception(typeof(T).Name + " expected, got " + lua.TypeName(p));
            }
            ua = v == null ? null : (T)(object)((LuaFunction)v).toDelegate(typeof(T));
            return op;
        }
    }
}
