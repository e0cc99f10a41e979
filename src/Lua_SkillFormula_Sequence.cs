/*
 * Registers SkillFormula.Sequence with Lua using only a constructor; it adds no members of its own
 * and names FormulaNodeBase as the parent type.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_SkillFormula_Sequence : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            {
                var self = new SkillFormula.Sequence();
                pushValue(l, true);
                pushValue(l, self);
                // Returns the success flag and the new node.
                return 2;
            }
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    static public void reg(IntPtr l)
    {
        getTypeTable(l, "SkillFormula.Sequence");
        createTypeMetatable(l, constructor, typeof(SkillFormula.Sequence), typeof(SkillFormula.FormulaNodeBase));
    }
}
