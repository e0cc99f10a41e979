/*
 * Loads the demo window script onto a GameObject through luaMonoBehaviour and reads the global
 * Window table it defines. Each Lua function is called with the table as self. ShowEffects and
 * HideEffect change three SortingOrderMono objects, whose orders are printed. OpenPanel binds a
 * second luaMonoBehaviour. TryShow returns a message for a wrong argument. The last call goes
 * through UIManager.CallLuaFuncParam by the name "Window:OnEvent", and the first entry of
 * Window.opened is read back.
 */
using System;
using SLua;
using sluaAux;
using UI.Controller;
using UnityEngine;

/// <summary>
/// The host's part for a Lua-driven window: binds the demo window script to a GameObject through
/// luaMonoBehaviour, calls its functions as the UI would, and prints what the script did.
/// </summary>
public static class LuaDemo
{
    public static void Run()
    {
        luaMonoBehaviour win = new GameObject("DemoWindow").AddComponent<luaMonoBehaviour>();
        win.folder = "demo";
        win.bindScript = "window";
        // folder and bindScript are set before loadLuaScript, which reads them.
        win.loadLuaScript();
        LuaState state = luaSvrManager.getInstance().luaSvr.luaState;
        LuaTable window = (LuaTable)state["Window"];
        Console.WriteLine("Lua: loaded window script " + window["name"]);

        SortingOrderMono fire = new GameObject("FxFire").AddComponent<SortingOrderMono>();
        SortingOrderMono smoke = new GameObject("FxSmoke").AddComponent<SortingOrderMono>();
        SortingOrderMono glow = new GameObject("FxGlow").AddComponent<SortingOrderMono>();
        ((LuaFunction)window["ShowEffects"]).call(window, fire, smoke, glow);
        Console.WriteLine("Lua: showed 3 effects, orders fire={0} smoke={1} glow={2}", fire.sortingOrder, smoke.sortingOrder, glow.sortingOrder);
        ((LuaFunction)window["HideEffect"]).call(window, smoke);
        Console.WriteLine("Lua: hid smoke, orders fire={0} glow={1}", fire.sortingOrder, glow.sortingOrder);

        luaMonoBehaviour panel = new GameObject("DemoPanel").AddComponent<luaMonoBehaviour>();
        ((LuaFunction)window["OpenPanel"]).call(window, panel);
        Console.WriteLine("Lua: bound {0}/{1} to DemoPanel, Panel.script = {2}", panel.folder, panel.bindScript, state["Panel.script"]);
        // The call's return value is printed as the caught message.
        Console.WriteLine("Lua: wrong argument caught in Lua: " + ((LuaFunction)window["TryShow"]).call(window, "smoke"));

        UIManager.CallLuaFuncParam("Window:OnEvent", "SkillEnterCD", 3);
        // Reads entry 1 of Window.opened, the 1-based list OnEvent writes to.
        Console.WriteLine("Lua: Window:OnEvent recorded " + ((LuaTable)state["Window.opened"])[1]);
    }
}
