/*
 * Gives Lua the seven methods of a formula node. setFormula takes a Formula. addCalcNode and
 * addExecNode each take another node. haveCalcNodes, haveExecNodes and value return a value, and
 * execute takes nothing and returns nothing. Each callback reads the node from argument 1 and any
 * argument from index 2, calls the method, and pushes true, followed by the result for the three
 * that return one. It returns the number of values pushed. An exception becomes a Lua error.
 */
using System;
using LuaInterface;
using SLua;

/// <summary>
/// Lua binding for SkillFormula.FormulaNodeBase, the parent type the other node bindings name. A
/// node of a type with no binding of its own reaches Lua with this metatable.
/// </summary>
public class Lua_SkillFormula_FormulaNodeBase : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int setFormula(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.FormulaNodeBase)checkSelf(l);
            SkillFormula.Formula a1;
            checkType(l, 2, out a1);
            // The formula from argument 2 is handed over as read, with only its type checked.
            self.setFormula(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int addCalcNode(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.FormulaNodeBase)checkSelf(l);
            SkillFormula.FormulaNodeBase a1;
            checkType(l, 2, out a1);
            // The child node from argument 2 is passed on unchanged. addExecNode below does the
            // same for its own list.
            self.addCalcNode(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int addExecNode(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.FormulaNodeBase)checkSelf(l);
            SkillFormula.FormulaNodeBase a1;
            checkType(l, 2, out a1);
            self.addExecNode(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int haveCalcNodes(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.FormulaNodeBase)checkSelf(l);
            // The result is pushed after the flag, and the return count of 2 covers both.
            var ret = self.haveCalcNodes();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int haveExecNodes(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.FormulaNodeBase)checkSelf(l);
            var ret = self.haveExecNodes();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int execute(IntPtr l)
    {
        try
        {
            var self = (SkillFormula.FormulaNodeBase)checkSelf(l);
            // execute runs before anything is pushed, so if it throws, only the error reaches Lua.
            self.execute();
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
            var self = (SkillFormula.FormulaNodeBase)checkSelf(l);
            // pushValue's overload is chosen by the type value() returns.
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
        getTypeTable(l, "SkillFormula.FormulaNodeBase");
        addMember(l, setFormula);
        addMember(l, addCalcNode);
        addMember(l, addExecNode);
        addMember(l, haveCalcNodes);
        addMember(l, haveExecNodes);
        addMember(l, execute);
        addMember(l, value);
        // No constructor and no parent type are given, so Lua sees this type only through nodes it
        // receives, such as those from Formula.create.
        createTypeMetatable(l, null, typeof(SkillFormula.FormulaNodeBase));
    }
}
