/*
 * Makes SkillFormula.Multiply available to Lua with only a constructor and value, and names
 * FormulaNodeBase as the parent type. Results follow a leading true flag, and exceptions are
 * reported through error.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_SkillFormula_Multiply : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            {
                var self = new SkillFormula.Multiply();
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
            // checkSelf reads the receiver from stack slot 1, so Lua must call this as
            // node:value().
            var self = (SkillFormula.Multiply)checkSelf(l);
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
        getTypeTable(l, "SkillFormula.Multiply");
        addMember(l, value);
        createTypeMetatable(l, constructor, typeof(SkillFormula.Multiply), typeof(SkillFormula.FormulaNodeBase));
    }
}
