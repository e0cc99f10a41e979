/*
 * Gives Lua a Formula type with eight instance methods. create turns a string into a node and
 * returns it, and subscribeAttr takes an int. The six set methods pass node arguments on to the
 * formula: setExtraFactor takes two, the others one. Every callback reads the formula from
 * argument 1 and its own arguments from index 2, calls the C# method, then pushes true, followed
 * by the result for create. Any exception in those steps becomes a Lua error instead of escaping
 * into Lua.
 */
using System;
using LuaInterface;
using SLua;

/// <summary>
/// Lua binding for SkillFormula.Formula: what a formula script uses to build the factor trees of
/// the battle's formula. It has no constructor, since the battle makes the one formula.
/// </summary>
public class Lua_SkillFormula_Formula : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int create(IntPtr l)
    {
        try
        {
            // Argument 1 is the object the method is called on, as in f:create(name), so the real
            // arguments start at index 2.
            var self = (SkillFormula.Formula)checkSelf(l);
            System.String a1;
            checkType(l, 2, out a1);
            var ret = self.create(a1);
            pushValue(l, true);
            // A node type with no binding of its own gets the FormulaNodeBase metatable.
            pushValue(l, ret);
            // Two values are pushed, the success flag and the node, and the count returned says
            // so.
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int subscribeAttr(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.Formula)checkSelf(l);
            System.Int32 a1;
            checkType(l, 2, out a1);
            self.subscribeAttr(a1);
            pushValue(l, true);
            // subscribeAttr has no result, so only the flag is pushed and the count is 1.
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int setCounterFactor(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.Formula)checkSelf(l);
            SkillFormula.FormulaNodeBase a1;
            checkType(l, 2, out a1);
            // The node is passed as read, with no check beyond its type. The four single-node
            // setters that follow work the same way.
            self.setCounterFactor(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int setHitChanceFactor(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.Formula)checkSelf(l);
            SkillFormula.FormulaNodeBase a1;
            checkType(l, 2, out a1);
            self.setHitChanceFactor(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int setDefenceFactor(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.Formula)checkSelf(l);
            SkillFormula.FormulaNodeBase a1;
            checkType(l, 2, out a1);
            self.setDefenceFactor(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int setCritFactor(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.Formula)checkSelf(l);
            SkillFormula.FormulaNodeBase a1;
            checkType(l, 2, out a1);
            self.setCritFactor(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int setFinalTouchFactor(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.Formula)checkSelf(l);
            SkillFormula.FormulaNodeBase a1;
            checkType(l, 2, out a1);
            self.setFinalTouchFactor(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int setExtraFactor(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.Formula)checkSelf(l);
            SkillFormula.FormulaNodeBase a1;
            // A missing argument arrives as nil, so f:setExtraFactor(node) leaves the second unset.
            checkType(l, 2, out a1);
            SkillFormula.FormulaNodeBase a2;
            // The second node is read from index 3, after the first.
            checkType(l, 3, out a2);
            self.setExtraFactor(a1, a2);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    static public void reg(IntPtr l)
    {
        getTypeTable(l, "SkillFormula.Formula");
        addMember(l, create);
        addMember(l, subscribeAttr);
        addMember(l, setCounterFactor);
        addMember(l, setHitChanceFactor);
        addMember(l, setDefenceFactor);
        addMember(l, setCritFactor);
        addMember(l, setFinalTouchFactor);
        addMember(l, setExtraFactor);
        // null is passed as the constructor, so no Formula can be made from Lua. Unlike the
        // Battle3DManager binding, no parent type is given.
        createTypeMetatable(l, null, typeof(SkillFormula.Formula));
    }
}
