/*
 * Tests that run Lua scripts through the SLua state held by luaSvrManager. The constructor resets
 * the engine loop, binds a luaMonoBehaviour to the "window" script in the "demo" folder and loads
 * it, so the global Window table exists before each test runs. CallWindow looks up one of Window's
 * functions and calls it with the table as its first argument. The tests then check the results
 * through that state's globals and through fields of the components.
 */
using System.Linq;
using SLua;
using sluaAux;
using UI.Controller;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class LuaTests
    {
        /// <summary>
        /// The Window and Panel globals the tests read are looked up in this state.
        /// </summary>
        private readonly LuaState _state = luaSvrManager.getInstance().luaSvr.luaState;

        public LuaTests()
        {
            EngineLoop.Reset();
            luaMonoBehaviour win = new GameObject("Win").AddComponent<luaMonoBehaviour>();
            win.folder = "demo";
            win.bindScript = "window";
            // folder and bindScript are set before loading because the test expects Window.name to
            // read "demo/window".
            win.loadLuaScript();
        }

        private object CallWindow(string method, params object[] args)
        {
            LuaTable window = (LuaTable)_state["Window"];
            // The table itself goes first as self, the same as Window:method(...) in Lua; for
            // example, CallWindow("HideEffect", b) calls Window.HideEffect(Window, b).
            return ((LuaFunction)window[method]).call(new object[] { window }.Concat(args).ToArray());
        }

        private static SortingOrderMono Effect(string name)
        {
            return new GameObject(name).AddComponent<SortingOrderMono>();
        }

        [Fact]
        public void BoundScriptOrdersItsEffectsAndBindsAPanel()
        {
            SortingOrderMono a = Effect("FxA"), b = Effect("FxB"), c = Effect("FxC");
            CallWindow("ShowEffects", a, b, c);
            CallWindow("HideEffect", b);
            luaMonoBehaviour panel = new GameObject("Panel").AddComponent<luaMonoBehaviour>();
            CallWindow("OpenPanel", panel);

            // With b hidden, the effects still shown are expected to be numbered 1 and 2 in the
            // order they were passed.
            Assert.Equal(new[] { 1, 2 }, new[] { a.sortingOrder, c.sortingOrder });
            Assert.Equal("demo/window", _state["Window.name"]);
            Assert.Equal("panel", panel.bindScript);
            Assert.Equal("demo/panel", _state["Panel.script"]);
        }

        [Fact]
        public void LuaBuildsAndCallsBoundClassesAndCatchesAWrongArgument()
        {
            Assert.Equal(2.5, _state.doString("local v = SkillFormula.Value() v:setParams(2.5) return v:value()", "ctor"));

            SortingOrderMono fx = Effect("Fx");

            // A string passed where a SortingOrderMono belongs is expected to come back from
            // TryShow as an error message string, not as a thrown exception.
            Assert.Contains("SortingOrderMono expected, got string", (string)CallWindow("TryShow", "fx"));
            Assert.Equal("shown", CallWindow("TryShow", fx));
        }

        [Fact]
        public void CallLuaFuncParamCallsTheTableMethodWithSelfOnlyWhenDefined()
        {
            // The "Table:Method" string names a table and a function, and the extra arguments end
            // up joined as "cd3". The next two calls name a missing function and a missing table;
            // they must neither throw nor add to opened.
            UIManager.CallLuaFuncParam("Window:OnEvent", "cd", 3);
            UIManager.CallLuaFuncParam("Window:NoSuchMethod", "x", 1);
            UIManager.CallLuaFuncParam("NoSuchWindow:OnEvent", "x", 1);

            LuaTable opened = (LuaTable)_state["Window.opened"];
            Assert.Equal("cd3", opened[1]);
            Assert.Null(opened[2]);
        }
    }
}
