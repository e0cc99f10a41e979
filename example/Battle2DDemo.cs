/*
 * Runs a scripted 2D battle on a window the host builds itself. Run builds the window with a
 * monster root and a bullet root, attaches a Battle2DManager, runs the Lua window script, and
 * calls the script's Start and Spawn through Call, which passes the Lua table as self. Callbacks
 * on the manager finish each hero and monster as it is created. Then 110 steps of 0.1 s run: the
 * script's queued events print after every step, monster snapshots print every 20 steps, and a
 * sweep skill starts at step 60. Call and PrintLuaEvents read the shared statics, so Run must load
 * the script before either is used.
 */
using System;
using SLua;
using sluaAux;
using UnityEngine;

/// <summary>
/// A short 2D tower-defence battle. The host builds the battle window a Unity scene would hold; the
/// window's Lua script (lua/battle2d/Battle2DWin) sets the map and callbacks, spawns the monsters
/// and does the damage; the host fills what the bindings here give Lua no handle on (monster
/// speed, hero stats, the hero's attack clip) and drives the frames.
/// </summary>
public static class Battle2DDemo
{
    /// <summary>
    /// The Lua Battle2DWin table, set only after the script has run; Call and PrintLuaEvents fail
    /// before that.
    /// </summary>
    private static LuaTable s_Win;
    /// <summary>
    /// How many entries of the Lua events list have been printed. Run sets it back to 0 so printing
    /// starts again at entry 1.
    /// </summary>
    private static int s_Printed;

    public static void Run()
    {
        Console.WriteLine("== 2D battle (Lua: lua/battle2d/Battle2DWin)");
        EngineLoop.Reset();
        GameObject window = new GameObject("Battle2DWin");
        window.AddComponent<Canvas>().sortingOrder = 10;
        Transform monsterRoot = Child("monsterRoot", window.transform, Vector3.zero);
        monsterRoot.gameObject.AddComponent<Canvas>().sortingOrder = 10;
        Transform bulletRoot = Child("bulletRoot", window.transform, Vector3.zero);
        Battle2DManager mgr = window.AddComponent<Battle2DManager>();
        mgr.bulletRoot = bulletRoot;

        LuaState lua = luaSvrManager.getInstance().luaSvr.luaState;
        lua.doString(((TextAsset)Resources.Load("lua/battle2d/Battle2DWin")).text, "battle2d/Battle2DWin");
        s_Win = (LuaTable)lua["Battle2DWin"];
        s_Printed = 0;
        // C# evaluates arguments left to right, so Lua Start has set the map before _pathList[0]
        // is read for printing.
        Console.WriteLine("Lua: map set, size read back {0}; path points {1}", Call("Start", mgr, 1), Points(mgr._pathList[0]));

        // Registered before CreateHero and the Lua Spawn calls so that every creation below
        // reaches them. Each callback looks its object up by id in the manager's dictionaries.
        mgr.onMonsterCreateCallBack += (id, go) => mgr._dicMonsterObject[id].SetSpeed(60f);
        mgr.onHeroCreateCallBack += (id, go) =>
        {
            HeroComponent hero = mgr._dicHeroObject[id];
            hero.heroObj.transform.localPosition = new Vector3(-200f, 250f, 0f);
            // The hero object itself is its tower, and a firePos child at its origin is its fire
            // point. centerPos is copied only after localPosition is set, so it holds (-200, 250,
            // 0).
            hero.towerObj = hero.heroObj;
            hero.FirePos = Child("firePos", hero.heroObj.transform, Vector3.zero).gameObject;
            hero.centerPos = hero.heroObj.transform.localPosition;
            hero.range = 250f;
            hero.attackSpeed = 0.8f;
            hero.bulletType = 201;
            hero.autoAttack = true;
            hero.canAttack = true;
            Console.WriteLine("t={0:F1}s hero {1} at {2}, range {3}", Time.time, id, hero.centerPos, hero.range);
        };
        mgr.onFireCallBack += (id, target, forward) => mgr._dicHeroObject[id].model.animation.Play("attack", 1);
        mgr.CreateHero(3, window.transform, 1, 31005);
        // Bullet type 201 matches the hero's bulletType set in the hero callback.
        mgr.CreateBullet(1, 201, 0, 0f, bulletRoot, 8, 300f);
        for (int i = 1; i <= 3; i++)
        {
            // The third argument is 0, 1.5 and 3 for monsters 1, 2 and 3.
            Call("Spawn", monsterRoot, i, (i - 1) * 1.5);
        }

        Battle2DMoveMono skill = null;
        // 110 steps of 0.1 s give 11 s of battle. Snapshots print at steps 20, 40, 60, 80 and 100,
        // so five in all.
        for (int frame = 1; frame <= 110; frame++)
        {
            EngineLoop.Step(0.1f);
            PrintLuaEvents();
            if (frame % 20 == 0)
            {
                foreach (MonsterComponent mc in mgr._dicMonsterObject.Values)
                {
                    Console.WriteLine("t={0:F1}s   monster {1} at {2}, walked {3:F0}, drawn {4}", Time.time, mc.MonsterId, mc.monsterObj.transform.localPosition, mc.passDis, mc.monsterObj.transform.GetSiblingIndex());
                }
            }
            if (frame == 60)
            {
                // Runs once at step 60, 6 s of steps in, so skill is non-null when read after the
                // loop.
                skill = Skill(mgr, monsterRoot);
            }
        }
        mgr.SetTimeScale(1f);
        mgr.ClearData();
        EngineLoop.Step(0.1f);
        // Counts are read one step after ClearData, not straight after it.
        Console.WriteLine("cleared: monsters {0}, heroes {1}, skill ended at {2}", mgr._dicMonsterObject.Count, mgr._dicHeroObject.Count, skill.transform.localPosition);
    }

    /// <summary>A sweep down the path's second leg, hitting each monster within 40 once.</summary>
    private static Battle2DMoveMono Skill(Battle2DManager mgr, Transform monsterRoot)
    {
        // Starts 284 units above its destination; at speed 400 the sweep covers that in about 0.71
        // s, some 8 steps of 0.1 s. destination, speed and the skill flags are set before
        // SetRotation and DoMove.
        Battle2DMoveMono skill = Child("sweep", monsterRoot, new Vector3(-120f, 426f, 0f)).gameObject.AddComponent<Battle2DMoveMono>();
        skill.SetBattleManager(mgr);
        skill.destination = new Vector3(-120f, 142f, 0f);
        skill.speed = 400f;
        skill.bSkill = true;
        skill.rangeX = 40;
        skill.onSkillDamageCallBack = ids => Console.WriteLine("t={0:F1}s skill sweep hits monsters {1}", Time.time, string.Join(",", ids));
        skill.onFinish = go => Console.WriteLine("t={0:F1}s skill sweep ends at {1}", Time.time, go.transform.localPosition);
        skill.SetRotation();
        skill.DoMove();
        Console.WriteLine("t={0:F1}s skill sweep from (-120, 426) down to (-120, 142)", Time.time);
        return skill;
    }

    /// <summary>
    /// Puts s_Win in front of the arguments so the Lua function receives the window as self, like
    /// win:name(...). For example, Call("Spawn", root, 2, 1.5) calls it with (s_Win, root, 2, 1.5).
    /// </summary>
    private static object Call(string name, params object[] args)
    {
        object[] all = new object[args.Length + 1];
        all[0] = s_Win;
        args.CopyTo(all, 1);
        return ((LuaFunction)s_Win[name]).call(all);
    }

    /// <summary>
    /// Reads the Lua events list from 1-based index s_Printed + 1 up to the first nil, so each
    /// entry prints once across calls. With s_Printed at 2 and four entries, entries 3 and 4 print
    /// and s_Printed ends at 4.
    /// </summary>
    private static void PrintLuaEvents()
    {
        LuaTable events = (LuaTable)s_Win["events"];
        // The pre-increment counts the entry just printed before the next index is read.
        for (object e = events[s_Printed + 1]; e != null; e = events[++s_Printed + 1])
        {
            Console.WriteLine("t={0:F1}s Lua: {1}", Time.time, e);
        }
    }

    private static string Points(Battle2DManager.MapPath path)
    {
        return string.Join(" ", path._pointList.ConvertAll(p => "(" + p.x + ", " + p.y + ")"));
    }

    /// <summary>
    /// The local position is set after parenting, so it is relative to parent.
    /// </summary>
    private static Transform Child(string name, Transform parent, Vector3 localPosition)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent);
        t.localPosition = localPosition;
        return t;
    }
}
