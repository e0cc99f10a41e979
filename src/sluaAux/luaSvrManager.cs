using System;
using System.Reflection;
using SLua;
using UnityEngine;

namespace sluaAux
{
    /// <summary>
    /// The game's Lua server: the one Lua state, with every binding of this assembly registered when it
    /// starts, and the game's Lua files, which sit under Resources/lua.
    /// </summary>
    public class luaSvrManager
    {
        public const string luaRoot = "lua/";

        private static luaSvrManager s_Instance;

        public LuaSvr luaSvr = new LuaSvr();

        public static luaSvrManager getInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new luaSvrManager();
            }
            return s_Instance;
        }

        private luaSvrManager()
        {
            // A type looks up a parent's members by name when they are used, so the order of
            // registration does not matter.
            foreach (Type t in typeof(luaSvrManager).Assembly.GetTypes())
            {
                MethodInfo reg = t.IsSubclassOf(typeof(LuaObject)) ? t.GetMethod("reg") : null;
                if (reg != null)
                {
                    reg.Invoke(null, new object[] { luaSvr.luaState.L });
                }
            }
        }

        /// <summary>
        /// Runs the Lua file at path (under Resources/lua); false when there is no such file or it
        /// fails. The only caller passes "" as the second argument.
        /// </summary>
        public bool loadSkillLuaFile(string path, string arg)
        {
            TextAsset code = Resources.Load(luaRoot + path) as TextAsset;
            if (code == null)
            {
                return false;
            }
            try
            {
                luaSvr.luaState.doString(code.text, path);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>The table a loaded module left in the global of that name.</summary>
        public LuaTable getLuaModuleData(string name)
        {
            return luaSvr.luaState[name] as LuaTable;
        }
    }
}
