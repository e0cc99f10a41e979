using System;
using System.Collections;
using System.Collections.Generic;
using SLua;
using UnityEngine;
using Utils;

/// <summary>
/// The host's part of a 3D battle: the scene objects the battle code finds by name, the battle
/// window's Lua callbacks (recorded, and printed when Print is set), spawn data as the UI builds it,
/// and the UI's start sequence. The example and the tests share it.
/// </summary>
public static class BattleScene
{
    public static bool Print;

    public static Battle3DManager Start(params PlayerSpawnInfo[] fighters)
    {
        EngineLoop.Reset();
        // A game makes the battle manager once; a host that starts over drops the old managers'
        // event handlers with them.
        battleBaseDefine.BattleEventsManager.Dispose();
        battleBaseDefine.BattleEventsManager.clear();
        BuildScene();
        DefineLuaWindow();
        Battle3DManager battle = Singleton<Battle3DManager>.getInstance();
        battle.Init3DBattle(0, "Maps/Battle3DWalk");
        foreach (PlayerSpawnInfo info in fighters)
        {
            battle.addPlayer(info);
        }
        battle.Step1_StartPreload();
        Frames(3);
        battle.Step2_CreatPlayers();
        Frames(fighters.Length + 2);
        battle.Step3_StartBattleAI();
        return battle;
    }

    public static void BuildScene()
    {
        GameObject world = new GameObject("World");
        world.transform.SetParent(new GameObject("Scene").transform);
        Camera camera = new GameObject("WorldCamera").AddComponent<Camera>();
        camera.transform.SetParent(world.transform);
        camera.transform.localPosition = new Vector3(0, 10, -10);
        camera.transform.localEulerAngles = new Vector3(30, 0, 0);
        GameObject win = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/Battle3DSceneWin"), world.transform);
        win.GetComponent<Canvas>().worldCamera = camera;
        new GameObject("SceneCameraScale").transform.SetParent(new GameObject("UIRoot").transform);
        Scene.StartUpScene._sceneCamera = camera;
    }

    /// <summary>The battle window's Lua table: every method call is recorded as "Name(n)".</summary>
    public static void DefineLuaWindow()
    {
        luaSvrManagerState().doString(
            "Battle3DWin_calls = {}\n" +
            "Battle3DWin = setmetatable({}, { __index = function(t, name) return function(self, s, n)\n" +
            "  local call = name .. '(' .. tostring(n) .. ')'\n" +
            "  Battle3DWin_calls[#Battle3DWin_calls + 1] = call\n" +
            "  if Battle3DWin_print then print('  Lua Battle3DWin:' .. call) end\n" +
            "end end })\n" +
            "Battle3DWin_print = ...", "Battle3DWin", Print);
    }

    public static List<string> LuaCalls()
    {
        List<string> calls = new List<string>();
        foreach (LuaTable.TablePair pair in (LuaTable)luaSvrManagerState()["Battle3DWin_calls"])
        {
            calls.Add((string)pair.value);
        }
        return calls;
    }

    private static LuaState luaSvrManagerState()
    {
        return sluaAux.luaSvrManager.getInstance().luaSvr.luaState;
    }

    /// <summary>Spawn data for a fighter of a configured hero type, with its configured skills.</summary>
    public static PlayerSpawnInfo Spawn(int camp, int heroType, Vector3 pos, int hp, int atk)
    {
        PlayerSpawnInfo info = PlayerSpawnInfo.New();
        info.camp = camp;
        info.heroType = heroType;
        info.idModel = heroType;
        info.idEntity = camp == 1 ? battleBaseDefine.IDGenerator.idHeroGenerator() : battleBaseDefine.IDGenerator.idMonsterGenerator();
        info.v3Pos = pos;
        info.hashAttr = new Hashtable();
        foreach (string key in new[] { "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "20", "21", "22", "23", "24", "hero_prop" })
        {
            info.hashAttr[key] = "0";
        }
        info.hashAttr["1"] = hp.ToString();
        info.hashAttr["cur_hp"] = hp.ToString();
        info.hashAttr["2"] = atk.ToString();
        HeroBaseConfigItem cfg = Singleton<ConfigDataMgr>.getInstance().HeroCfg.GetDataByKey(heroType);
        info.hashSkills = new Hashtable();
        for (int i = 0; i < 4; i++)
        {
            info.hashSkills["skill" + i] = cfg["skill_" + i].ToString();
            info.hashSkills["skillLv" + i] = "1";
        }
        return info;
    }

    public static void Frames(int count, float dt = 0.05f)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Step(dt);
        }
    }
}
