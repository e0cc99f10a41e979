/*
 * Drives a 3D battle between one hero in camp 1 and one monster in camp 2 through the same calls
 * the UI makes. It then checks the scene, the Lua notifications, the event bus, skill firing, wave
 * movement, the camera and teardown. Each test gets a fresh instance, so the constructor starts a
 * new battle every time. BattleScene.Frames advances the engine and BattleScene.LuaCalls reports
 * what was sent to Lua.
 */
using System.Collections.Generic;
using battleBaseDefine;
using battleClient.playerControl;
using battleClient.skillBehaviour;
using battleServer.player;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static EventManager.DelegateType;

[Collection("Engine")]
public class Battle3DTests
{
    private Battle3DManager battle;
    /// <summary>
    /// Field initializers run before the constructor, so both spawn infos exist when Start is
    /// called; the arguments are camp, hero type, position, HP and attack.
    /// </summary>
    private PlayerSpawnInfo hero = BattleScene.Spawn(1, 31005, new Vector3(-4, 0, 0), 800, 120);
    private PlayerSpawnInfo monster = BattleScene.Spawn(2, 35025, new Vector3(4, 0, 0), 600, 90);

    public Battle3DTests()
    {
        BattleScene.Print = false;
        battle = BattleScene.Start(hero, monster);
    }

    [Fact]
    public void ABattleStartsAsTheUiStartsIt()
    {
        Assert.Contains("PreloadComplete(0)", BattleScene.LuaCalls());
        Assert.Contains("CreateModelComplete(0)", BattleScene.LuaCalls());
        Assert.Equal(EBattleState.eRunning, battle.BattleState);

        // Each fighter's object sits under the teammates root and is named by its entity id and
        // hero type, for example "<id>_31005".
        Transform fighter = battle.TeamateRoot.Find(hero.idEntity + "_31005");
        Assert.Equal(new Vector3(-4, 0, 0), fighter.position);
        BattlePlayerController ctrl = fighter.GetComponent<BattlePlayerController>();
        Assert.NotNull(ctrl.ModelData.ModelRootObj);
        Assert.NotNull(fighter.GetComponentInChildren<BoxCollider>());
        Assert.NotNull(fighter.GetComponent<NavMeshAgent>());
        Assert.NotEmpty(fighter.GetComponents<SkillBehaviourBase>());
        // Attribute 1001 holds the 800 HP passed to Spawn.
        Assert.Equal(800f, battle.PlayerDataMgr.getPlayerData(hero.idEntity).getAttribute<float>(1001));
        Assert.Equal(EUserCamp.eNone, battle.PlayerDataMgr.getVictoryCamp());

        // The victory poll, about once a second, tells the UI when one camp is left.
        battle.PlayerDataMgr.getPlayerData(monster.idEntity).setDead(true);
        Assert.Equal(EUserCamp.eCamp1, battle.PlayerDataMgr.getVictoryCamp());
        // The 25 frames give the victory poll time to run, and the end of the battle also switches
        // the AI off.
        BattleScene.Frames(25);
        Assert.Contains("VictoryOrFailed(1)", BattleScene.LuaCalls());
        Assert.False(battle.AICenter.EnableAI);
    }

    [Fact]
    public void HpBarsFollowTheFightersAndTheirHp()
    {
        // Both HP bars start full, one per fighter.
        Assert.Equal(2, new List<Slider>(GameObject.Find("Scene/World").GetComponentsInChildren<Slider>()).FindAll(s => s.value == 1f).Count);
        BattleEventArgs args = BattleEventArgs.GetOne();
        args.iData1 = hero.idEntity;
        args.fData1 = 200f;
        args.fData2 = 800f;
        // Passing true runs the handlers at once instead of queueing the event, and 200 of 800 HP
        // puts the hero's bar at 0.25.
        BattleEventsManager.CallEvent(BattleEventID.PLAYER_HP_UPDATE, args, true);
        Assert.Contains(0.25f, new List<Slider>(GameObject.Find("Scene/World").GetComponentsInChildren<Slider>()).ConvertAll(s => s.value));
    }

    [Fact]
    public void TheEventBusRunsTenQueuedEventsAFrameInOrder()
    {
        List<int> seen = new List<int>();
        BattleEventCallback handler = a => seen.Add(a.iData1);
        BattleEventsManager.RegisterEvent(9001, handler);
        for (int i = 0; i < 12; i++)
        {
            BattleEventArgs args = BattleEventArgs.GetOne();
            args.iData1 = i;
            BattleEventsManager.CallEvent(9001, args);
        }
        // One update drains at most ten queued events, oldest first, so events 10 and 11 stay
        // queued.
        BattleEventsManager.update();
        Assert.Equal(10, seen.Count);
        Assert.Equal(0, seen[0]);
        // An immediate call skips the queue and lands as the eleventh entry, ahead of the two
        // events still waiting.
        BattleEventsManager.CallEvent(9001, BattleEventArgs.GetOne(), true);
        Assert.Equal(11, seen.Count);
        BattleEventsManager.update();
        // The next update delivers the leftovers, 10 then 11, at indexes 11 and 12.
        Assert.Equal(new[] { 10, 11 }, seen.GetRange(11, 2));
        BattleEventsManager.RemoveEvent(9001, handler);
        BattleEventsManager.CallEvent(9001, BattleEventArgs.GetOne(), true);
        // After RemoveEvent the handler no longer runs, so the count stays at 13.
        Assert.Equal(13, seen.Count);

        // Lua reads and writes the pooled arguments through the binding.
        BattleEventArgs fromLua = (BattleEventArgs)sluaAux.luaSvrManager.getInstance().luaSvr.luaState.doString(
            "local a = BattleEventArgs.GetOne() a.iData1 = 7 a.sData1 = 'hit' return a", "args");
        Assert.Equal(7, fromLua.iData1);
        Assert.Equal("hit", fromLua.sData1);
    }

    [Fact]
    public void FireSkillSaysWhyASkillCannotBeQueued()
    {
        // With the AI off, no skill is fired outside these calls, so the cooldown and queue
        // results depend only on what the test does.
        battle.AICenter.EnableAI = false;
        // The checks run in this order: an unknown player id, a skill still cooling down right
        // after the start, a free skill after 200 frames, then a second fire while the first is
        // still pending.
        Assert.Equal((int)EFailReason.ePlayerDataNotExist, battle.FireSkill(999));
        Assert.Equal((int)EFailReason.eCooling, battle.FireSkill(hero.idEntity));
        BattleScene.Frames(200);
        Assert.Equal((int)EFailReason.eNone, battle.FireSkill(hero.idEntity));
        Assert.Equal((int)EFailReason.eAttempt, battle.FireSkill(hero.idEntity));
    }

    [Fact]
    public void FightersRunToTheNextWaveAndTheCameraShakes()
    {
        battle.ChangeNextWavePos(hero.idEntity, new Vector3(-4, 0, 6));
        battle.RunToNextWavePos();
        BattleScene.Frames(200);
        Assert.Contains("AllArriveNextWavePos(0)", BattleScene.LuaCalls());

        Vector3 cameraAt = battle.WorldCamera.transform.position;
        // The shake moves the camera within two frames and returns it to its exact starting
        // position 20 frames later.
        battle.CameraShake(new Vector3(1, 1, 0), 0.5f);
        BattleScene.Frames(2);
        Assert.NotEqual(cameraAt, battle.WorldCamera.transform.position);
        BattleScene.Frames(20);
        Assert.Equal(cameraAt, battle.WorldCamera.transform.position);

        battle.pause();
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void QuitClearsTheBattleAndASecondOneStarts()
    {
        // Quitting takes one frame to destroy the scene roots, and it empties the player data.
        battle.QuitBattle();
        BattleScene.Frames(1);
        Assert.Null(GameObject.Find("Scene/World/TeammatesRoot"));
        Assert.Empty(battle.PlayerDataMgr.PlayerDatas);
        Assert.Equal(EBattleState.eNone, battle.BattleState);

        PlayerSpawnInfo again = BattleScene.Spawn(1, 31006, new Vector3(0, 0, 0), 500, 50);
        // A second battle goes through the same steps in order: init with a map, add players,
        // preload, then create players, with frames in between so each stage can finish.
        battle.Init3DBattle(1, "Maps/Battle3DWalk");
        battle.addPlayer(again);
        battle.Step1_StartPreload();
        BattleScene.Frames(3);
        battle.Step2_CreatPlayers();
        BattleScene.Frames(3);
        Assert.NotNull(battle.TeamateRoot.Find(again.idEntity + "_31006"));
    }
}
