using System;
using battleBaseDefine;
using battleServer.player;
using UnityEngine;

/// <summary>
/// A short 3D fight driven as the skill behaviours drive one: every half second each fighter that may
/// attack hits the other, and once the hero's state skill lands. Prints the hits, the
/// magic effects, HP each second and the winner the victory poll reports.
/// </summary>
public static class DamageDemo
{
    public static void Run()
    {
        Console.WriteLine("== Damage: hero 39088 (camp 1) against monster 35025 (camp 2), native formula");
        BattleScene.Print = false;
        PlayerSpawnInfo hero = BattleScene.Spawn(1, 39088, new Vector3(-1, 0, 0), 800, 150);
        hero.idModel = 31005;
        PlayerSpawnInfo monster = BattleScene.Spawn(2, 35025, new Vector3(1, 0, 0), 700, 110);
        Battle3DManager battle = BattleScene.Start(hero, monster);
        battle.AICenter.EnableAI = false;
        battle.switchSkillFormula(0);
        UnityEngine.Random.InitState(8);
        BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_HURT, a =>
            Console.WriteLine("  {0} -> {1}: {2}{3}", a.iData1, a.iData2, a.iData3 < 0 ? "heals " + -a.iData3 : "hits " + a.iData3, a.bData1 ? " (crit)" : ""));
        BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DODGE_ATTACK, a => Console.WriteLine("  {0} dodges", a.iData1));
        BattleEventsManager.RegisterEvent(BattleEventID.ADD_MAGIC_EFFECT, a => Console.WriteLine("  effect {0} on {1} for {2} s", a.magicDyn.idMagicEffectType, a.magicDyn.Targets[0], a.magicDyn.Duration));
        BattleEventsManager.RegisterEvent(BattleEventID.DEL_MAGIC_EFFECT, a =>
        {
            if (a.magicDyn.State != null)
            {
                Console.WriteLine("  effect {0} ends", a.magicDyn.idMagicEffectType);
            }
        });
        BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DEAD, a => Console.WriteLine("  {0} dies", a.iData1));
        BattleEventsManager.RegisterEvent(BattleEventID.LAST_HIT, a => Console.WriteLine("  last hit on {0}", a.iData1));

        for (int round = 1; round <= 20 && !BattleScene.LuaCalls().Exists(c => c.StartsWith("VictoryOrFailed")); round++)
        {
            Hit(battle, hero.idEntity, round == 2 ? 390881 : 390880, monster.idEntity);
            Hit(battle, monster.idEntity, 350250, hero.idEntity);
            BattleScene.Frames(10);
            if (round % 2 == 0)
            {
                Console.WriteLine("t = {0:F1} s: HP hero {1}, monster {2}", Time.time, HP(battle, hero.idEntity), HP(battle, monster.idEntity));
            }
        }
        BattleScene.Frames(25);
        string result = BattleScene.LuaCalls().Find(c => c.StartsWith("VictoryOrFailed"));
        Console.WriteLine("Battle3DWin:{0}: {1}", result, result == "VictoryOrFailed(1)" ? "camp 1 wins" : "camp 1 loses");
        battle.QuitBattle();
        BattleScene.Frames(1);
    }

    /// <summary>What a skill behaviour sends when its hit lands: the skill's end-stage effects on the target.</summary>
    private static void Hit(Battle3DManager battle, int idPlayer, int idSkillType, int idTarget)
    {
        PlayerDataBase player = battle.PlayerDataMgr.getPlayerData(idPlayer);
        if (player == null || player.isDead())
        {
            return;
        }
        if (!player.canUseNormalAttack())
        {
            Console.WriteLine("  {0} cannot attack", idPlayer);
            return;
        }
        BattleEventArgs args = BattleEventArgs.GetOne();
        args.iData1 = player.SkillList.Find(uuid => battle.SkillDynDataMgr.getSkillDynObj(uuid).idSkillType == idSkillType);
        args.iData2 = idTarget;
        args.skillStage = ESkillStage.eEnd;
        BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args, true);
    }

    private static string HP(Battle3DManager battle, int idPlayer)
    {
        PlayerDataBase player = battle.PlayerDataMgr.getPlayerData(idPlayer);
        return player == null ? "(removed)" : player.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP).ToString();
    }
}
