/*
 * Makes SkillFormula.Random01 available to Lua with a parameterless constructor and value, and
 * names FormulaNodeBase as the parent type. Callbacks push true ahead of any result and send
 * exceptions to error.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_SkillFormula_Random01 : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            {
                var self = new SkillFormula.Random01();
                pushValue(l, true);
                pushValue(l, self);
                // Two values reach Lua: the success flag, then the new node.
                return 2;
            }
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int value(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.Random01)checkSelf(l);
            // The wrapper calls value afresh on each Lua call and stores nothing between calls.
            var ret = self.value();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    static public void reg(IntPtr l)
    {
        getTypeTable(l, "SkillFormula.Random01");
        addMember(l, value);
        createTypeMetatable(l, constructor, typeof(SkillFormula.Random01), typeof(SkillFormula.FormulaNodeBase));
    }
}
