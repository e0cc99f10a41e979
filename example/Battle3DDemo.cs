/*
 * Starts a 3D fight between a hero in camp 1 and a monster in camp 2, whose spawn attributes are
 * partly raised above BattleScene.Spawn's zeros. A PLAYER_HURT handler prints every hit, and for
 * the first hit also the attributes the Lua formula reads. Each loop pass steps 20 frames of the
 * default 0.05 s, one second, and prints every fighter's position and HP. The loop stops at 30 s
 * or as soon as the Lua window has recorded a VictoryOrFailed call. Then the winner is printed and
 * the battle is quit.
 */
using System;
using battleBaseDefine;
using battleServer.player;
using UnityEngine;

/// <summary>
/// A 3D battle started as the battle UI does; the fighters' AI runs it to a winner on its own, then
/// it is quit.
/// </summary>
public static class Battle3DDemo
{
    public static void Run()
    {
        Console.WriteLine("== 3D battle, hits by the Lua formula script");
        BattleScene.Print = true;
        PlayerSpawnInfo hero = BattleScene.Spawn(1, 31005, new Vector3(-4, 0, 0), 800, 120);
        // Keys and values are strings, as Spawn writes them; these overwrite Spawn's "0" entries.
        hero.hashAttr["4"] = "300";
        hero.hashAttr["6"] = "80";
        PlayerSpawnInfo monster = BattleScene.Spawn(2, 35025, new Vector3(4, 0, 0), 600, 90);
        monster.hashAttr["3"] = "150";
        monster.hashAttr["7"] = "120";
        Battle3DManager battle = BattleScene.Start(hero, monster);
        // Limits the attribute breakdown to the first hit.
        bool shown = false;
        // Registered after the battle's own handler, so the HP read here is already the new one.
        BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_HURT, args =>
        {
            // iData1 is the attacker, iData2 the target and iData3 the damage, as the print below
            // uses them.
            PlayerDataBase target = battle.PlayerDataMgr.getPlayerData(args.iData2);
            Console.WriteLine("t = {0:F2} s: {1} hits {2} for {3}, HP left {4}", Time.time, args.iData1, args.iData2, args.iData3, target.getAttribute<float>(1001));
            if (!shown)
            {
                shown = true;
                PlayerDataBase attacker = battle.PlayerDataMgr.getPlayerData(args.iData1);
                // Attacker ids 102, 104 and 106 and defender ids 103, 105 and 107 are the ones the
                // Lua formula's hit, defence and crit factors read.
                Console.WriteLine("  from attack {0}, crit {1}, rating {2} against armour {3}, crit resistance {4}, dodge {5}{6}",
                    attacker.getAttribute<float>(102), attacker.getAttribute<float>(104), attacker.getAttribute<float>(106),
                    target.getAttribute<float>(103), target.getAttribute<float>(105), target.getAttribute<float>(107), args.bData1 ? " (crit)" : "");
            }
        });
        // The check runs before each second, so at most one extra second passes after the victory
        // call is recorded.
        for (int second = 1; second <= 30 && !BattleScene.LuaCalls().Exists(c => c.StartsWith("VictoryOrFailed")); second++)
        {
            BattleScene.Frames(20);
            foreach (PlayerDataBase p in battle.PlayerDataMgr.PlayerDatas)
            {
                Transform t = battle.BattlePlayerMgr.getPlayerTrfm(p.idPlayer);
                // getPlayerTrfm can return null once a fighter's object is gone; it then prints
                // "(gone)".
                Console.WriteLine("t = {0:F1} s: fighter {1} (camp {2}) at {3}, HP {4}", Time.time, p.idPlayer, (int)p.UserCamp, t == null ? "(gone)" : t.position.ToString(), p.getAttribute<float>(1001));
            }
        }
        Console.WriteLine("winner: camp {0}", (int)battle.PlayerDataMgr.getVictoryCamp());
        battle.QuitBattle();
        // One frame passes after QuitBattle before the teammates root is looked up.
        BattleScene.Frames(1);
        Console.WriteLine("quit: teammates root gone = {0}", GameObject.Find("Scene/World/TeammatesRoot") == null);
    }
}
