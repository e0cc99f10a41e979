// Stand-in for SLua's LuaTable and LuaFunction: C# handles on Lua values, held by a registry
// reference for the life of the state (one handle per Lua value).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using KeraLua;

namespace SLua
{
    /// <summary>
    /// Unlike SLua's LuaVar, this class has no Dispose, so the registry reference is never
    /// released.
    /// </summary>
    public abstract class LuaVar
    {
        internal readonly LuaState state;
        internal readonly int reference;

        internal LuaVar(LuaState state, int reference)
        {
            this.state = state;
            this.reference = reference;
        }

        internal Lua push()
        {
            Lua lua = state.mainLua;
            lua.RawGetInteger(LuaRegistry.Index, reference);
            return lua;
        }
    }

    public sealed class LuaTable : LuaVar, IEnumerable<LuaTable.TablePair>
    {
        public struct TablePair
        {
            public object key;
            public object value;
        }

        internal LuaTable(LuaState state, int reference) : base(state, reference)
        {
        }

        /// <summary>
        /// Read-only here, while SLua's LuaTable indexers also have setters that write the value
        /// into the Lua table.
        /// </summary>
        public object this[string key]
        {
            get { return get(key); }
        }

        public object this[int index]
        {
            get { return get(index); }
        }

        private object get(object key)
        {
            Lua lua = push();
            state.pushValue(lua, key);
            lua.GetTable(-2);
            object v = state.toObject(lua, -1);
            lua.Pop(2);
            return v;
        }

        public IEnumerator<TablePair> GetEnumerator()
        {
            List<TablePair> pairs = new List<TablePair>();
            Lua lua = push();
            lua.PushNil();
            while (lua.Next(-2))
            {
                pairs.Add(new TablePair { key = state.toObject(lua, -2), value = state.toObject(lua, -1) });
                lua.Pop(1);
            }
            lua.Pop(1);
            return pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class LuaFunction : LuaVar
    {
        private readonly Dictionary<Type, Delegate> m_Delegates = new Dictionary<Type, Delegate>();

        internal LuaFunction(LuaState state, int reference) : base(state, reference)
        {
        }

        /// <summary>Calls the function; gives its first result. A Lua error is thrown as an Exception.</summary>
        public object call(params object[] args)
        {
            Lua lua = push();
            foreach (object a in args)
            {
                state.pushValue(lua, a);
            }
            return state.call(lua, args.Length);
        }

        /// <summary>A delegate of the given (void) type that calls this function with its arguments.</summary>
        internal Delegate toDelegate(Type type)
        {
            if (!m_Delegates.TryGetValue(type, out Delegate d))
            {
                ParameterExpression[] ps = Array.ConvertAll(type.GetMethod("Invoke").GetParameters(), p => Expression.Parameter(p.ParameterType));
                Expression args = Expression.NewArrayInit(typeof(object), Array.ConvertAll(ps, p => (Expression)Expression.Convert(p, typeof(object))));
                d = Expression.Lambda(type, Expression.Call(Expression.Constant(this), typeof(LuaFunction).GetMethod("call"), args), ps).Compile();
                m_Delegates[type] = d;
            }
            return d;
        }
    }
}
