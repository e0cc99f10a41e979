using System;
using System.Collections.Generic;
using battleBaseDefine;
using battleClient.skillBehaviour;
using battleServer.player;
using battleServer.skill;
using UnityEngine;
using Utils;
using static EventManager.DelegateType;

/// <summary>
/// One cast of each kind of skill the data has, by fighters made as the battle makes them, each
/// hero facing two monsters: prints the stage events each cast walks through and the hits it
/// reports. Passive skills are not cast: they answer their trigger (3101002 follows the hits of
/// 3101000).
/// </summary>
public static class SkillDemo
{
    private static readonly Dictionary<uint, string> s_Events = new Dictionary<uint, string>
    {
        { BattleEventID.SKILL_START, "start" }, { BattleEventID.SKILL_SING_START, "sing" },
        { BattleEventID.SKILL_CAST_START, "cast" }, { BattleEventID.SKILL_TRAJ_START, "trajectory" },
        { BattleEventID.SKILL_END, "end" }, { BattleEventID.SKILL_INTERRUPT, "interrupted" },
        { BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, "hit" }, { BattleEventID.SKILL_REMOVE_HIT_TARGET_REQUEST, "released" },
    };

    public static void Run()
    {
        Console.WriteLine("== Skill casts (two monsters ahead of each hero)");
        Dictionary<uint, BattleEventCallback> listeners = new Dictionary<uint, BattleEventCallback>();
        foreach (KeyValuePair<uint, string> e in s_Events)
        {
            string name = e.Value;
            bool byUuid = e.Key >= BattleEventID.SKILL_INTERRUPT;
            listeners[e.Key] = args => Print(name, byUuid, args);
        }
        foreach (int hero in new[] { 31005, 31010, 31012, 31002, 33008, 31003, 39001 })
        {
            Battle3DManager battle = BattleScene.Start(Fighter(1, hero, Vector3.zero),
                Fighter(2, 35025, new Vector3(0.5f, 0, 2.5f)), Fighter(2, 35025, new Vector3(-1, 0, 4)));
            foreach (KeyValuePair<uint, BattleEventCallback> e in listeners)
            {
                BattleEventsManager.RegisterEvent(e.Key, e.Value);
            }
            battle.AICenter.EnableAI = false;
            PlayerDataBase caster = battle.PlayerDataMgr.PlayerDatas[0];
            foreach (int uuid in caster.SkillList.ToArray())
            {
                SkillDynamicObject skill = battle.SkillDynDataMgr.getSkillDynObj(uuid);
                if (!skill.isPassiveSkill() || skill.CfgData.eCastType == battleServer.database.ESkillCastType.eTouchContinue)
                {
                    Console.WriteLine("hero {0} casts {1} ({2}):", hero, skill.idSkillType, battle.SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(uuid).GetType().Name);
                    SkillBehaviourBase.sendSkillNextStageReqStatic(uuid);
                    BattleScene.Frames(90);
                }
            }
            foreach (PlayerDataBase p in battle.PlayerDataMgr.PlayerDatas)
            {
                Console.WriteLine("  fighter {0} at {1}, HP {2}", p.idPlayer, battle.BattlePlayerMgr.getPlayerTrfm(p.idPlayer).position, p.getAttribute<float>(1001));
            }
            Stop(battle);
        }
        foreach (KeyValuePair<uint, BattleEventCallback> e in listeners)
        {
            BattleEventsManager.RemoveEvent(e.Key, e.Value);
        }
    }

    /// <summary>Spawn data for a configured hero type on its configured model (mode1).</summary>
    public static PlayerSpawnInfo Fighter(int camp, int heroType, Vector3 pos)
    {
        PlayerSpawnInfo info = BattleScene.Spawn(camp, heroType, pos, 1000, 100);
        info.idModel = Singleton<ConfigDataMgr>.getInstance().HeroCfg.GetDataByKey(heroType).mode1;
        return info;
    }

    /// <summary>
    /// Quits the battle as the UI does and detaches the skill behaviour manager's handlers, as the
    /// game does when the battle manager goes away (the next start makes a new one).
    /// </summary>
    public static void Stop(Battle3DManager battle)
    {
        battle.QuitBattle();
        battle.SkillBehaviourMgr2.cleanUp();
        BattleScene.Frames(1);
    }

    /// <summary>Stage events carry the skill object; the others its uuid and the fighter.</summary>
    private static void Print(string name, bool byUuid, BattleEventArgs args)
    {
        if (!byUuid)
        {
            Console.WriteLine("  t={0:F2} {1} {2}", Time.time, args.skillDyn.idSkillType, name);
        }
        else
        {
            SkillDynamicObject skill = Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(args.iData1);
            Console.WriteLine("  t={0:F2} {1} {2} fighter {3} ({4})", Time.time, skill == null ? args.iData1 : skill.idSkillType, name, args.iData2, args.skillStage);
        }
    }
}
