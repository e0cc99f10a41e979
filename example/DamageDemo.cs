/*
 * Runs a fight between hero type 39088, drawn with model 31005, and monster 35025, both at 1600
 * HP, on formula 0, with the random state seeded. Handlers print hurts, dodges, magic effects
 * being added and ending, deaths and last hits. Each second it tries FireSkill for the hero until
 * one call returns eNone, then steps 20 frames and prints both HPs. This stops at 20 s or at the
 * first VictoryOrFailed call the Lua window records. After 25 more frames, that recorded call
 * decides the printed result, and then the battle is quit.
 */
using System;
using battleBaseDefine;
using battleServer.player;
using UnityEngine;

/// <summary>
/// A short 3D fight on the native formula, fought by the fighters' AI; once it is ready, the hero's state
/// skill is fired as the battle UI fires it. Prints the hits, the magic effects, HP each second and
/// the winner the victory poll reports.
/// </summary>
public static class DamageDemo
{
    public static void Run()
    {
        Console.WriteLine("== Damage: hero 39088 (camp 1) against monster 35025 (camp 2), native formula");
        BattleScene.Print = false;
        PlayerSpawnInfo hero = BattleScene.Spawn(1, 39088, new Vector3(-1, 0, 0), 1600, 150);
        hero.idModel = 31005;
        PlayerSpawnInfo monster = BattleScene.Spawn(2, 35025, new Vector3(1, 0, 0), 1600, 110);
        Battle3DManager battle = BattleScene.Start(hero, monster);
        battle.switchSkillFormula(0);
        // Seeded after Start but before any frame is stepped, so UnityEngine.Random draws in the
        // fight repeat run to run.
        UnityEngine.Random.InitState(8);
        BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_HURT, a =>
            Console.WriteLine("  {0} -> {1}: {2}{3}", a.iData1, a.iData2, a.iData3 < 0 ? "heals " + -a.iData3 : "hits " + a.iData3, a.bData1 ? " (crit)" : ""));
        BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DODGE_ATTACK, a => Console.WriteLine("  {0} dodges", a.iData1));
        BattleEventsManager.RegisterEvent(BattleEventID.ADD_MAGIC_EFFECT, a => Console.WriteLine("  effect {0} on {1} for {2} s", a.magicDyn.idMagicEffectType, a.magicDyn.Targets[0], a.magicDyn.Duration));
        BattleEventsManager.RegisterEvent(BattleEventID.DEL_MAGIC_EFFECT, a =>
        {
            // An ended effect is printed only when its State is set.
            if (a.magicDyn.State != null)
            {
                Console.WriteLine("  effect {0} ends", a.magicDyn.idMagicEffectType);
            }
        });
        BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DEAD, a => Console.WriteLine("  {0} dies", a.iData1));
        BattleEventsManager.RegisterEvent(BattleEventID.LAST_HIT, a => Console.WriteLine("  last hit on {0}", a.iData1));

        bool fired = false;
        for (int second = 1; second <= 20 && !BattleScene.LuaCalls().Exists(c => c.StartsWith("VictoryOrFailed")); second++)
        {
            // FireSkill is retried each second until it returns eNone once; it is never called
            // again after that.
            if (!fired && battle.FireSkill(hero.idEntity) == (int)EFailReason.eNone)
            {
                fired = true;
                Console.WriteLine("  the hero's skill is ready and fired");
            }
            BattleScene.Frames(20);
            Console.WriteLine("t = {0:F1} s: HP hero {1}, monster {2}", Time.time, HP(battle, hero.idEntity), HP(battle, monster.idEntity));
        }
        BattleScene.Frames(25);
        string result = BattleScene.LuaCalls().Find(c => c.StartsWith("VictoryOrFailed"));
        // The recorded call reads "Name(n)", so "VictoryOrFailed(1)" means camp 1. With no such
        // call, result is null and "camp 1 loses" is printed.
        Console.WriteLine("Battle3DWin:{0}: {1}", result, result == "VictoryOrFailed(1)" ? "camp 1 wins" : "camp 1 loses");
        battle.QuitBattle();
        BattleScene.Frames(1);
    }

    private static string HP(Battle3DManager battle, int idPlayer)
    {
        PlayerDataBase player = battle.PlayerDataMgr.getPlayerData(idPlayer);
        // Prints "(removed)" once the player data is gone.
        return player == null ? "(removed)" : player.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP).ToString();
    }
}
