/*
 * Gives Lua a Battle3DManager type table with a static getInstance and a read-only SkillFormula.
 * Each callback pushes true and then its result, returns the count of pushed values, and turns an
 * exception into a Lua error.
 */
using System;
using LuaInterface;
using SLua;

/// <summary>
/// Lua binding for Battle3DManager: only the way to the running battle's formula, as
/// Battle3DManager.getInstance().SkillFormula.
/// </summary>
public class Lua_Battle3DManager : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int getInstance_s(IntPtr l)
    {
        try
        {
            var ret = Utils.Singleton<Battle3DManager>.getInstance();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            // error reports the exception to Lua, and its return value becomes the callback's
            // result.
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_SkillFormula(IntPtr l)
    {
        try
        {
            var self = (Battle3DManager)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.SkillFormula);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    static public void reg(IntPtr l)
    {
        getTypeTable(l, "Battle3DManager");
        addMember(l, getInstance_s);
        // The null setter leaves SkillFormula without a setter from Lua. The final true registers
        // it as an instance member.
        addMember(l, "SkillFormula", get_SkillFormula, null, true);
        // Singleton<Battle3DManager> is passed as the parent type, which the Formula and node
        // registrations do not pass.
        createTypeMetatable(l, null, typeof(Battle3DManager), typeof(Utils.Singleton<Battle3DManager>));
    }
}
