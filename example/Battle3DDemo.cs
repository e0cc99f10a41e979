using System;
using battleServer.player;
using UnityEngine;

/// <summary>A 3D battle started as the battle UI does, run for a few seconds, then quit.</summary>
public static class Battle3DDemo
{
    public static void Run()
    {
        Console.WriteLine("== 3D battle");
        BattleScene.Print = true;
        Battle3DManager battle = BattleScene.Start(
            BattleScene.Spawn(1, 31005, new Vector3(-4, 0, 0), 800, 120),
            BattleScene.Spawn(2, 35025, new Vector3(4, 0, 0), 600, 90));
        for (int second = 1; second <= 3; second++)
        {
            BattleScene.Frames(20);
            foreach (PlayerDataBase p in battle.PlayerDataMgr.PlayerDatas)
            {
                Transform t = battle.BattlePlayerMgr.getPlayerTrfm(p.idPlayer);
                Console.WriteLine("t = {0:F1} s: fighter {1} (camp {2}) at {3}, HP {4}", Time.time, p.idPlayer, (int)p.UserCamp, t.position, p.getAttribute<float>(1001));
            }
        }
        battle.QuitBattle();
        BattleScene.Frames(1);
        Console.WriteLine("quit: teammates root gone = {0}", GameObject.Find("Scene/World/TeammatesRoot") == null);
    }
}
