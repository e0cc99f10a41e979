/*
 * Tests the behaviour-tree nodes with small fake conditions and actions that log their hooks, then
 * runs whole hero-against-monster battles through BattleScene to check what the AI does. The node
 * tests call update directly and read the log or status, and BattleScene.Frames advances the
 * engine loop. The battle tests then read action states, positions, hit points and the Lua calls
 * recorded by BattleScene. The constructor resets the shared engine loop before every test, so no
 * state carries over from an earlier test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using battleAI;
using battleBaseDefine;
using battleClient.playerControl;
using battleClient.skillBehaviour;
using battleServer.player;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs test classes of one collection one after another, so these tests and Battle2DTests,
/// which is in the same collection, never step the shared engine loop at the same time.
/// </summary>
[Collection("Engine")]
public class AiTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test.
    /// </summary>
    public AiTests()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// A condition whose check result the test switches by setting Pass between ticks.
    /// </summary>
    private class Cond : AIConditionNode
    {
        public bool Pass;
        public Cond(bool pass) : base(null) { Pass = pass; }
        public override bool check() { return Pass; }
    }

    /// <summary>Logs its hooks as "name:hook"; each onExecute takes the next status, then ends.</summary>
    private class Act : AIAction
    {
        private readonly string _name;
        private readonly List<string> _log;
        /// <summary>
        /// With the queue empty onExecute returns eActionEnd, so an Act built with no statuses ends
        /// on its first execution.
        /// </summary>
        private readonly Queue<EAIActionStatus> _results;
        public Act(string name, List<string> log, Cond cond = null, params EAIActionStatus[] results) : base(null, cond)
        {
            _name = name;
            _log = log;
            _results = new Queue<EAIActionStatus>(results);
        }
        public override void onEnter() { _log.Add(_name + ":enter"); }
        public override void onExit() { _log.Add(_name + ":exit"); }
        public override EAIActionStatus onExecute()
        {
            _log.Add(_name + ":exec");
            return _results.Count > 0 ? _results.Dequeue() : EAIActionStatus.eActionEnd;
        }
    }

    /// <summary>
    /// Asserts that the node is accessible before updating it, as a parent would, so a node refused
    /// by its own condition fails the test here.
    /// </summary>
    private static EAINodeStatus Tick(AIBaseNode root)
    {
        Assert.True(root.access());
        return root.update();
    }

    [Fact]
    public void NodesFollowTheirRules()
    {
        List<string> log = new List<string>();
        EAIActionStatus run = EAIActionStatus.eActionRunning;

        // Priority: the first accessible child, asked again on every tick.
        Cond first = new Cond(false);
        // On the first tick a's condition is false, so b runs and ends on its single execution,
        // giving eEnd. Once first passes, the next tick picks a instead, because the choice is
        // made again each tick.
        AIPriorityNode priority = new AIPriorityNode(null);
        priority.addNode(new Act("a", log, first));
        priority.addNode(new Act("b", log, new Cond(true)));
        Assert.Equal(EAINodeStatus.eEnd, Tick(priority));
        first.Pass = true;
        Tick(priority);
        Assert.Equal(new[] { "b:enter", "b:exec", "b:exit", "a:enter", "a:exec", "a:exit" }, log);

        // Action: enter once, execute while running, exit on the end.
        log.Clear();
        // Queue of one running status: the first update enters and executes (eRunning), the second
        // executes with the queue empty and exits (eEnd).
        Act act = new Act("x", log, null, run);
        Assert.Equal(EAINodeStatus.eRunning, act.update());
        Assert.Equal(EAINodeStatus.eEnd, act.update());
        Assert.Equal(new[] { "x:enter", "x:exec", "x:exec", "x:exit" }, log);

        // Sequence: the next child after each end; the end comes after the last; no children throws.
        log.Clear();
        // Each child ends on its first execution, so tick 1 finishes s1 and the sequence stays
        // running, and tick 2 finishes s2 and ends.
        AISequenceNode sequence = new AISequenceNode(null, null);
        sequence.addNode(new Act("s1", log));
        sequence.addNode(new Act("s2", log));
        Assert.Equal(EAINodeStatus.eRunning, Tick(sequence));
        Assert.Equal(EAINodeStatus.eEnd, Tick(sequence));
        Assert.Equal(new[] { "s1:enter", "s1:exec", "s1:exit", "s2:enter", "s2:exec", "s2:exit" }, log);
        Assert.Throws<ArgumentOutOfRangeException>(() => new AISequenceNode(null, null).access());

        // Parallel: eAnd ends when all children have ended (an ended one is not run again), eOr on the first.
        log.Clear();
        // p1 ends on tick 1 while p2 is still running. On tick 2 only p2 executes, which is why p1
        // appears once in the log.
        AIParallelNode and = new AIParallelNode(null, EAIParallelLogicType.eAnd);
        and.addNode(new Act("p1", log));
        and.addNode(new Act("p2", log, null, run));
        Assert.Equal(EAINodeStatus.eRunning, Tick(and));
        Assert.Equal(EAINodeStatus.eEnd, Tick(and));
        Assert.Equal(new[] { "p1:enter", "p1:exec", "p1:exit", "p2:enter", "p2:exec", "p2:exec", "p2:exit" }, log);
        // o2 ends on its first execution, which is enough for eOr to end although o1 is still
        // running.
        AIParallelNode or = new AIParallelNode(null, EAIParallelLogicType.eOr);
        or.addNode(new Act("o1", log, null, run));
        or.addNode(new Act("o2", log));
        Assert.Equal(EAINodeStatus.eEnd, Tick(or));
        Assert.False(new AIParallelNode(null, EAIParallelLogicType.eAnd, new Cond(false)).access());

        // Removing a child keeps which of the others have ended: only the running one goes on.
        Act removed = new Act("r0", log, null, run);
        // After the first tick r0 and r2 are running and r1 has ended. Removing r0 must not let r1
        // run again.
        and = new AIParallelNode(null, EAIParallelLogicType.eAnd);
        and.addNode(removed);
        and.addNode(new Act("r1", log));
        and.addNode(new Act("r2", log, null, run));
        Tick(and);
        and.removeNode(removed);
        log.Clear();
        Assert.Equal(EAINodeStatus.eEnd, Tick(and));
        Assert.Equal(new[] { "r2:exec", "r2:exit" }, log);

        // A condition holds its parent running while it is false.
        Cond cond = new Cond(false);
        // A false condition reports eRunning instead of failing.
        Assert.Equal(EAINodeStatus.eRunning, cond.update());
        cond.Pass = true;
        Assert.Equal(EAINodeStatus.eEnd, cond.update());
    }

    /// <summary>
    /// Starts a battle of one hero and one monster placed on the x axis, with the given hit points
    /// and attack.
    /// </summary>
    private static Battle3DManager Fight(float heroX, int heroHp, int heroAtk, float monsterX, int monsterHp, int monsterAtk)
    {
        return BattleScene.Start(
            BattleScene.Spawn(1, 31005, new Vector3(heroX, 0, 0), heroHp, heroAtk),
            BattleScene.Spawn(2, 35025, new Vector3(monsterX, 0, 0), monsterHp, monsterAtk));
    }

    private static PlayerDataBase Fighter(Battle3DManager battle, EUserCamp camp)
    {
        return battle.PlayerDataMgr.PlayerDatas.Find(p => p.UserCamp == camp);
    }

    private static BattlePlayerController Ctrl(Battle3DManager battle, PlayerDataBase p)
    {
        return battle.BattlePlayerMgr.getBattlePlayerController(p.idPlayer);
    }

    private static float Hp(PlayerDataBase p)
    {
        return p.getAttribute<float>(1001);
    }

    [Fact]
    public void HeroStandsByChasesAttacksAndCastsTheAttempt()
    {
        // Hero attack 100 against a monster of 9000 hit points and attack 10, twelve units apart.
        Battle3DManager battle = Fight(-6, 9000, 100, 6, 9000, 10);
        PlayerDataBase hero = Fighter(battle, EUserCamp.eCamp1);
        PlayerDataBase monster = Fighter(battle, EUserCamp.eCamp2);
        BattlePlayerController ctrl = Ctrl(battle, hero);

        // No enemy that can be selected: the hero stands by.
        monster.addInvalidOrder((int)EBattlePlayerOrder.eSelected);
        // The monster's AI is off, so it never approaches; with selection invalid the hero has no
        // target and stays idle at -6.
        battle.AICenter.setPlayerAIActive(monster.idPlayer, false);
        BattleScene.Frames(10);
        Assert.Equal(EBattlePlayerActionState.eIdle, ctrl.ActionState);
        Assert.Equal(new Vector3(-6, 0, 0), ctrl.transform.position);

        // Once the monster can be selected again, within five frames the hero runs toward it and
        // its x grows.
        monster.delInvalidOrder((int)EBattlePlayerOrder.eSelected);
        BattleScene.Frames(5);
        Assert.Equal(EBattlePlayerActionState.eRunning, ctrl.ActionState);
        Assert.True(ctrl.transform.position.x > -6);

        // Normal attacks through MeleeSkillBehaviour until the skill's first cool-down is over.
        BattleScene.Frames(160);
        // At least four normal hits of 100 have landed: 9000 - 4 * 100 = 8600 is the highest hit
        // points allowed.
        Assert.InRange(Hp(monster), 0, 9000 - 4 * 100);
        // The manual skill is queued as an attempt; within 30 frames the hero's AI casts it,
        // clears the attempt, and the skill enters cool-down, which is reported to Lua.
        Assert.Equal((int)EFailReason.eNone, battle.FireSkill(hero.idPlayer));
        int uuidSkill = hero.idSkillAttempt;
        BattleScene.Frames(30);
        Assert.Equal(0, hero.idSkillAttempt);
        Assert.True(battle.SkillDynDataMgr.getSkillDynObj(uuidSkill).isCoolingDown());
        Assert.Contains("SkillEnterCD(" + uuidSkill + ")", BattleScene.LuaCalls());
    }

    [Fact]
    public void MonsterChasesAndAttacksWithoutTheManualSkill()
    {
        // The roles are reversed: the monster hits for 100 and the hero's AI is off, so only the
        // monster acts.
        Battle3DManager battle = Fight(-6, 9000, 10, 6, 9000, 100);
        PlayerDataBase hero = Fighter(battle, EUserCamp.eCamp1);
        PlayerDataBase monster = Fighter(battle, EUserCamp.eCamp2);
        BattlePlayerController ctrl = Ctrl(battle, monster);
        battle.AICenter.setPlayerAIActive(hero.idPlayer, false);

        BattleScene.Frames(5);
        Assert.Equal(EBattlePlayerActionState.eRunning, ctrl.ActionState);
        Assert.True(ctrl.transform.position.x < 6);
        BattleScene.Frames(60);
        // At least one hit of 100 has landed on the hero.
        Assert.InRange(Hp(hero), 0, 9000 - 100);

        // The skill's first cool-down is over; the attempt is never cast.
        BattleScene.Frames(70);
        Assert.Equal((int)EFailReason.eNone, battle.FireSkill(monster.idPlayer));
        int uuidSkill = monster.idSkillAttempt;
        BattleScene.Frames(40);
        // The monster's AI leaves the queued attempt in place and the skill never starts cooling
        // down.
        Assert.Equal(uuidSkill, monster.idSkillAttempt);
        Assert.False(battle.SkillDynDataMgr.getSkillDynObj(uuidSkill).isCoolingDown());
    }

    [Fact]
    public void VictoryCelebratesAndTheAiStopsAsAsked()
    {
        // A hero hit of 1000 against 100 hit points, so the first hit kills; the loop stops as
        // soon as the monster is dead, or after 60 frames.
        Battle3DManager battle = Fight(-2, 9000, 1000, 2, 100, 10);
        PlayerDataBase hero = Fighter(battle, EUserCamp.eCamp1);
        PlayerDataBase monster = Fighter(battle, EUserCamp.eCamp2);
        BattlePlayerController ctrl = Ctrl(battle, hero);

        // The hero's one hit ends the battle; its tree celebrates at once, which cuts the rest of
        // the swing.
        for (int i = 0; i < 60 && !monster.isDead(); i++)
        {
            BattleScene.Frames(1);
        }
        // The hero's first skill is its normal attack; stage eNone shows the victory cut the swing
        // short.
        SkillBehaviourBase attack = battle.SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(hero.SkillList[0]);
        Assert.Equal(ECastActionStage.eNone, attack.ActionStage);
        Assert.Equal(EBattlePlayerActionState.eIdle, ctrl.ActionState);
        // The AI is still on at the moment of death and is off 25 frames later, after Lua was told
        // the result.
        Assert.True(battle.AICenter.EnableAI);
        BattleScene.Frames(25);
        Assert.False(battle.AICenter.EnableAI);
        Assert.Contains("VictoryOrFailed(1)", BattleScene.LuaCalls());

        // After quit the trees are gone: even asked to, the AI ticks nothing of the old battle.
        battle.QuitBattle();
        BattleScene.Frames(1);
        // Re-enabling the AI and the hero after QuitBattle must not tick the destroyed battle's
        // trees.
        battle.AICenter.EnableAI = true;
        battle.AICenter.setPlayerAIActive(hero.idPlayer, true);
        // Console output is captured for one frame so an exception printed during the tick fails
        // the test; the writer is restored before asserting.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        BattleScene.Frames(1);
        Console.SetOut(console);
        // A second battle checks the three ways of stopping the AI one at a time.
        Assert.DoesNotContain("Exception", output.ToString());

        // EnableAI stops every tree, setPlayerAIActive and removeFromAIOrderCenter one.
        battle = Fight(-6, 9000, 10, 6, 9000, 10);
        hero = Fighter(battle, EUserCamp.eCamp1);
        monster = Fighter(battle, EUserCamp.eCamp2);
        Transform heroAt = Ctrl(battle, hero).transform;
        Transform monsterAt = Ctrl(battle, monster).transform;
        // With all AI off, neither fighter moves from its start in five frames.
        battle.AICenter.EnableAI = false;
        BattleScene.Frames(5);
        Assert.Equal(new[] { -6f, 6f }, new[] { heroAt.position.x, monsterAt.position.x });
        battle.AICenter.EnableAI = true;
        // Only the monster is switched off: the hero advances while the monster stays at 6.
        battle.AICenter.setPlayerAIActive(monster.idPlayer, false);
        BattleScene.Frames(5);
        Assert.True(heroAt.position.x > -6);
        Assert.Equal(6f, monsterAt.position.x);
        battle.AICenter.setPlayerAIActive(monster.idPlayer, true);
        // Removing the hero from the order centre and putting it on standby stops it, while the
        // re-enabled monster now advances.
        battle.AICenter.removeFromAIOrderCenter(hero.idPlayer);
        heroAt.GetComponent<BattlePlayerController>().standby();
        float heroX = heroAt.position.x;
        BattleScene.Frames(5);
        Assert.Equal(heroX, heroAt.position.x);
        Assert.True(monsterAt.position.x < 6);
    }
}
