/*
 * Makes SkillFormula.Value available to Lua. reg adds setParams and value and names
 * FormulaNodeBase as the parent type. Each callback resolves the receiver with checkSelf and
 * pushes true before any result. Exceptions are passed to error, which turns them into a Lua
 * error.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_SkillFormula_Value : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            {
                var self = new SkillFormula.Value();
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
    static public int setParams(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.Value)checkSelf(l);
            System.Object[] a1;
            // Arguments from slot 2 onward become one object array, so node:setParams(5) passes a
            // one-element array.
            checkParams(l, 2, out a1);
            self.setParams(a1);
            pushValue(l, true);
            // Only the flag is returned, so Lua gets no value from setParams.
            return 1;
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
            var self = (SkillFormula.Value)checkSelf(l);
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
        getTypeTable(l, "SkillFormula.Value");
        addMember(l, setParams);
        addMember(l, value);
        createTypeMetatable(l, constructor, typeof(SkillFormula.Value), typeof(SkillFormula.FormulaNodeBase));
    }
}
