/*
 * Makes SkillFormula.Lookup available to Lua. reg builds the type table, adds setParams and value,
 * and links the metatable to FormulaNodeBase as its parent. Each callback reads the receiver with
 * checkSelf and calls the C# method. It then pushes true before any result, so Lua always sees a
 * success flag first; a thrown exception goes through error instead.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_SkillFormula_Lookup : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            {
                var self = new SkillFormula.Lookup();
                pushValue(l, true);
                pushValue(l, self);
                // The count 2 covers the flag and the new object.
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
            var self = (SkillFormula.Lookup)checkSelf(l);
            System.Object[] a1;
            // Every argument from stack slot 2 onward is gathered into one object array, so
            // node:setParams(a, b, c) passes three elements; slot 1 holds the receiver.
            checkParams(l, 2, out a1);
            self.setParams(a1);
            pushValue(l, true);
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
            var self = (SkillFormula.Lookup)checkSelf(l);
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
        getTypeTable(l, "SkillFormula.Lookup");
        addMember(l, setParams);
        addMember(l, value);
        createTypeMetatable(l, constructor, typeof(SkillFormula.Lookup), typeof(SkillFormula.FormulaNodeBase));
    }
}
