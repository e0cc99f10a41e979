/*
 * Makes SkillFormula.RootNode available to Lua with a constructor and value, and names
 * FormulaNodeBase as the parent type. As in the sibling bindings, true leads every result and
 * exceptions go to error.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_SkillFormula_RootNode : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            {
                var self = new SkillFormula.RootNode();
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
            // The receiver must be in slot 1, which Lua's colon call syntax supplies.
            var self = (SkillFormula.RootNode)checkSelf(l);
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
        getTypeTable(l, "SkillFormula.RootNode");
        addMember(l, value);
        createTypeMetatable(l, constructor, typeof(SkillFormula.RootNode), typeof(SkillFormula.FormulaNodeBase));
    }
}
