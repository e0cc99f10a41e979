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
        DefineSkillFormula();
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

    /// <summary>
    /// The Lua formula script: ___set_skill_formula___, which the battle manager calls when it
    /// starts, builds the battle formula's factor trees from the bound nodes. A number operand
    /// becomes a Value node; GetProperty's first operand is 0 for the attacker, 1 for the defender,
    /// its second an attribute id (HeroAttrType).
    /// </summary>
    public static void DefineSkillFormula()
    {
        luaSvrManagerState().doString(@"
local f
local function node(name, ...)
    local n = f:create(name)
    for _, c in ipairs({ ... }) do
        if type(c) == 'number' then
            local v = f:create('Value')
            v:setParams(c)
            c = v
        end
        n:addCalcNode(c)
    end
    return n
end
local function attr(who, id)
    return node('GetProperty', who, id)
end
-- 2% plus 0.03% a point of diff, from 2% up to max
local function chance(diff, max)
    return node('Clamp', node('Add', 0.02, node('Multiply', diff, 0.0003)), 0.02, max)
end
-- 1 with probability p, else 0
local function roll(p)
    return node('Floor', node('Add', node('Random01'), p))
end
function ___set_skill_formula___()
    f = Battle3DManager.getInstance().SkillFormula
    -- misses as the defender's dodge exceeds the attacker's rating, at most 80%
    f:setHitChanceFactor(roll(node('Subtract', 1, chance(node('Subtract', attr(1, 107), attr(0, 106)), 0.8))))
    -- 0.05% less damage a point of armour (less penetration) over the attack, more below it
    f:setDefenceFactor(node('Clamp', node('Subtract', 1, node('Multiply', 0.0005,
        node('Subtract', node('Multiply', attr(1, 103), node('Subtract', 1, attr(0, 121))), attr(0, 102)))), 0.3, 1.5))
    -- crit chance from crit over crit resistance, at most 85%; a crit deals 1.5 plus the crit bonus
    f:setCritFactor(node('If', roll(chance(node('Subtract', attr(0, 104), attr(1, 105)), 0.85)), node('Add', 1.5, attr(0, 122)), 1))
    -- damage bonus less reduction, by element: even 1, attacker counters 1.15, defender counters 0.85
    local counter = node('Lookup', node('Add', node('AtkCounterDef'), node('Multiply', 2, node('DefCounterAtk'))))
    counter:setParams(1, 1.15, 0.85)
    f:setFinalTouchFactor(node('Multiply', node('Subtract', node('Add', 1, attr(0, 123)), attr(1, 124)), counter))
end", "skill_formula");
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
