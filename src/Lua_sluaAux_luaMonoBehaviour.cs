/*
 * Makes sluaAux.luaMonoBehaviour available to Lua with four methods, plus bindScript and folder as
 * string properties with getter and setter callbacks. Every callback resolves the receiver from
 * stack slot 1. It pushes true as a success flag before any result and sends thrown exceptions to
 * error. reg passes null for the constructor, so no constructor is registered and Lua must work
 * with an existing instance. UnityEngine.MonoBehaviour is named as the parent type.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_sluaAux_luaMonoBehaviour : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int loadLuaScript(IntPtr l)
    {
        try
        {
            var self = (sluaAux.luaMonoBehaviour)checkSelf(l);
            // loadLuaScript takes no arguments from Lua, and only the success flag comes back.
            self.loadLuaScript();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int AddSortOrderMono(IntPtr l)
    {
        try
        {
            var self = (sluaAux.luaMonoBehaviour)checkSelf(l);
            SortingOrderMono a1;
            // The SortingOrderMono to add is read from slot 2, right after the receiver.
            checkType<SortingOrderMono>(l, 2, out a1);
            self.AddSortOrderMono(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int RemoveSortOrderMono(IntPtr l)
    {
        try
        {
            var self = (sluaAux.luaMonoBehaviour)checkSelf(l);
            SortingOrderMono a1;
            checkType<SortingOrderMono>(l, 2, out a1);
            // This mirrors AddSortOrderMono: the same slot-2 argument is passed to the removal
            // method.
            self.RemoveSortOrderMono(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int ResetWinSortingOrder(IntPtr l)
    {
        try
        {
            var self = (sluaAux.luaMonoBehaviour)checkSelf(l);
            // This takes no arguments from Lua; only the flag is returned.
            self.ResetWinSortingOrder();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_bindScript(IntPtr l)
    {
        try
        {
            var self = (sluaAux.luaMonoBehaviour)checkSelf(l);
            // Getters return two values, the flag then the field, while the setters below return
            // only the flag.
            pushValue(l, true);
            pushValue(l, self.bindScript);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_bindScript(IntPtr l)
    {
        try
        {
            var self = (sluaAux.luaMonoBehaviour)checkSelf(l);
            String v;
            // The new string comes from slot 2. A Lua assignment such as obj.bindScript = s
            // reaches this callback through the property registered in reg.
            checkType(l, 2, out v);
            self.bindScript = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_folder(IntPtr l)
    {
        try
        {
            var self = (sluaAux.luaMonoBehaviour)checkSelf(l);
            pushValue(l, true);
            // Same shape as get_bindScript: the flag first, then the current folder string.
            pushValue(l, self.folder);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_folder(IntPtr l)
    {
        try
        {
            var self = (sluaAux.luaMonoBehaviour)checkSelf(l);
            String v;
            // The string to store is read from slot 2 and written straight to the field.
            checkType(l, 2, out v);
            self.folder = v;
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
        getTypeTable(l, "sluaAux.luaMonoBehaviour");
        addMember(l, loadLuaScript);
        addMember(l, AddSortOrderMono);
        addMember(l, RemoveSortOrderMono);
        addMember(l, ResetWinSortingOrder);
        // The final true registers this as an instance property, pairing the get and set callbacks
        // under the Lua name bindScript.
        addMember(l, "bindScript", get_bindScript, set_bindScript, true);
        addMember(l, "folder", get_folder, set_folder, true);
        // Naming UnityEngine.MonoBehaviour as the parent links this metatable to the base type's
        // registration.
        createTypeMetatable(l, null, typeof(sluaAux.luaMonoBehaviour), typeof(UnityEngine.MonoBehaviour));
    }
}
