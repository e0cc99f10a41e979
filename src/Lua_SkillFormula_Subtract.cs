/*
 * Makes SkillFormula.Subtract available to Lua with a constructor and value, and names
 * FormulaNodeBase as the parent type. Callbacks push true ahead of any result and send exceptions
 * to error.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_SkillFormula_Subtract : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            {
                var self = new SkillFormula.Subtract();
                pushValue(l, true);
                pushValue(l, self);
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
            // The receiver comes from stack slot 1, so Lua calls this as node:value().
            var self = (SkillFormula.Subtract)checkSelf(l);
            var ret = self.value();
            pushValue(l, true);
            pushValue(l, ret);
            // The count 2 covers the flag and the result.
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    static public void reg(IntPtr l)
    {
        getTypeTable(l, "SkillFormula.Subtract");
        addMember(l, value);
        createTypeMetatable(l, constructor, typeof(SkillFormula.Subtract), typeof(SkillFormula.FormulaNodeBase));
    }
}
