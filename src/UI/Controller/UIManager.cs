using SLua;
using sluaAux;

namespace UI.Controller
{
    /// <summary>The UI's window manager; the battle uses only its calls into the windows' Lua scripts.</summary>
    public class UIManager
    {
        /// <summary>
        /// Calls the Lua function "Table:Method" (the table as self) or the global function func with
        /// (s, n); nothing when the script has not defined it.
        /// </summary>
        public static void CallLuaFuncParam(string func, string s, int n)
        {
            LuaState state = luaSvrManager.getInstance().luaSvr.luaState;
            int colon = func.IndexOf(':');
            if (colon < 0)
            {
                LuaFunction f = state[func] as LuaFunction;
                if (f != null)
                {
                    f.call(s, n);
                }
                return;
            }
            LuaTable self = state[func.Substring(0, colon)] as LuaTable;
            LuaFunction method = self == null ? null : self[func.Substring(colon + 1)] as LuaFunction;
            if (method != null)
            {
                method.call(self, s, n);
            }
        }
    }
}
