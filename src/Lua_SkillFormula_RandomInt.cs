/*
 * Makes SkillFormula.RandomInt available to Lua. reg adds setParams and value and names
 * FormulaNodeBase as the parent type. Every callback takes its receiver from stack slot 1 and
 * pushes true before any result. A thrown exception is turned into a Lua error by error.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_SkillFormula_RandomInt : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            {
                var self = new SkillFormula.RandomInt();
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
            var self = (SkillFormula.RandomInt)checkSelf(l);
            System.Object[] a1;
            // All arguments after the receiver go into one object array in call order, so
            // node:setParams(1, 6) passes a two-element array.
            checkParams(l, 2, out a1);
            self.setParams(a1);
            pushValue(l, true);
            // Only the flag is returned; setParams gives Lua no value.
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
            var self = (SkillFormula.RandomInt)checkSelf(l);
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
        getTypeTable(l, "SkillFormula.RandomInt");
        addMember(l, setParams);
        addMember(l, value);
        createTypeMetatable(l, constructor, typeof(SkillFormula.RandomInt), typeof(SkillFormula.FormulaNodeBase));
    }
}
