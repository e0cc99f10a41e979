using System;
using System.Collections.Generic;
using battleBaseDefine;
using battleServer.player;
using SkillFormula;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Damage, heals, formulas, magic effects and their display, death and victory, floating numbers:
/// a 3D battle started as the UI does, with hits sent as the skill behaviours send them.
/// </summary>
[Collection("Engine")]
public class DamageTests
{
    private readonly List<string> _events = new List<string>();

    public DamageTests()
    {
        EngineLoop.Reset();
    }

    private Battle3DManager Fight(params PlayerSpawnInfo[] fighters)
    {
        Battle3DManager battle = BattleScene.Start(fighters);
        // The fighters are driven by the test, not by their AI.
        battle.AICenter.EnableAI = false;
        // These tests set their own factor trees: the host's Lua ones are dropped.
        battle.SkillFormula.setHitChanceFactor(null);
        battle.SkillFormula.setDefenceFactor(null);
        battle.SkillFormula.setCritFactor(null);
        battle.SkillFormula.setFinalTouchFactor(null);
        Listen(BattleEventID.PLAYER_HURT, "hurt", a => a.iData2 + " " + a.iData3 + (a.bData1 ? " crit" : ""));
        Listen(BattleEventID.PLAYER_DODGE_ATTACK, "dodge", a => a.iData1.ToString());
        Listen(BattleEventID.PLAYER_HP_UPDATE, "hp", a => a.iData1 + " " + a.fData1);
        Listen(BattleEventID.PLAYER_DEAD, "dead", a => a.iData1.ToString());
        Listen(BattleEventID.LAST_HIT, "lasthit", a => a.iData1.ToString());
        Listen(BattleEventID.ADD_MAGIC_EFFECT, "add", a => a.magicDyn.idMagicEffectType.ToString());
        // A plain hurt effect has no state and stays until the next of its type replaces it.
        BattleEventsManager.RegisterEvent(BattleEventID.DEL_MAGIC_EFFECT, a =>
        {
            if (a.magicDyn.State != null)
            {
                _events.Add("del " + a.magicDyn.idMagicEffectType);
            }
        });
        Listen(BattleEventID.PLAYER_HURT_IMMUNITY, "immune", a => a.iData1.ToString());
        Listen(BattleEventID.INTERRUPT_PLAYER_CASTING, "interrupt", a => a.iData1.ToString());
        Listen(BattleEventID.PLAYER_RESURRECTION, "revive", a => a.playerData.idPlayer.ToString());
        _events.Clear();
        return battle;
    }

    private void Listen(uint id, string name, Func<BattleEventArgs, string> text)
    {
        BattleEventsManager.RegisterEvent(id, a => _events.Add(name + " " + text(a)));
    }

    private List<string> Take()
    {
        List<string> events = new List<string>(_events);
        _events.Clear();
        return events;
    }

    private static PlayerSpawnInfo Spawn(int camp, int heroType, float x, int hp, int atk, int element = 0)
    {
        PlayerSpawnInfo info = BattleScene.Spawn(camp, heroType, new Vector3(x, 0, 0), hp, atk);
        info.hashAttr["hero_prop"] = element.ToString();
        return info;
    }

    private static int Skill(Battle3DManager battle, int idPlayer, int idSkillType)
    {
        foreach (int uuid in battle.PlayerDataMgr.getPlayerData(idPlayer).SkillList)
        {
            if (battle.SkillDynDataMgr.getSkillDynObj(uuid).idSkillType == idSkillType)
            {
                return uuid;
            }
        }
        return 0;
    }

    /// <summary>A skill behaviour's hit: the end stage's magic effects on the target, resolved the next frame.</summary>
    private static void Hit(Battle3DManager battle, int idPlayer, int idSkillType, int idTarget, int seed)
    {
        UnityEngine.Random.InitState(seed);
        BattleEventArgs args = BattleEventArgs.GetOne();
        args.iData1 = Skill(battle, idPlayer, idSkillType);
        args.iData2 = idTarget;
        args.skillStage = ESkillStage.eEnd;
        BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args, true);
        BattleScene.Frames(1);
    }

    private static float HP(Battle3DManager battle, int idPlayer)
    {
        return battle.PlayerDataMgr.getPlayerData(idPlayer).getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP);
    }

    [Fact]
    public void NativeDamageComesFromTheAttributesAndHealsRaiseHPToMax()
    {
        PlayerSpawnInfo hero = Spawn(1, 31005, -1, 800, 120);
        PlayerSpawnInfo healer = Spawn(1, 31006, -2, 800, 100);
        healer.hashAttr["cur_hp"] = "780";
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90, 2);
        Battle3DManager battle = Fight(hero, healer, monster);
        battle.switchSkillFormula(0);
        int m = monster.idEntity;

        // Defence: armour 0 against attack 120 gives 1 + 0.05 + 20 * 0.0003 = 1.056; fire beats
        // wind: +15% damage and +0.5 on a crit. 120 * 1.056 * 1.15 = 145.7.
        Hit(battle, hero.idEntity, 310050, m, 0);
        Assert.Equal(new[] { "hurt " + m + " 145", "hp " + m + " 455" }, Take());
        // Seed 49 rolls a crit: (1.5 + 0.5) * 145.7 = 291.
        Hit(battle, hero.idEntity, 310050, m, 49);
        Assert.Equal(new[] { "hurt " + m + " 291 crit", "hp " + m + " 164" }, Take());

        // Dodge 20000 above the hit rating: 80% miss, and seed 1 misses.
        battle.PlayerDataMgr.getPlayerData(m).setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_DODGE, 20000f);
        Hit(battle, hero.idEntity, 310050, m, 1);
        Assert.Equal(new[] { "dodge " + m }, Take());
        Assert.Equal(164f, HP(battle, m));

        // A healer locked on its enemy still gets its friend when it looks for one.
        Assert.Equal(m, battle.BattlePlayerMgr.getNearestTargetPlayer(healer.idEntity, battleServer.database.ETargetSelectType.eEnemy));
        Assert.Equal(hero.idEntity, battle.BattlePlayerMgr.getNearestTargetPlayer(healer.idEntity, battleServer.database.ETargetSelectType.eFriend));

        // The heal skill's end stage heals its caster 100 * 0.5 = 50, as a negative hurt, up to max.
        BattleEventArgs args = BattleEventArgs.GetOne();
        args.iData1 = Skill(battle, healer.idEntity, 310061);
        BattleEventsManager.CallEvent(BattleEventID.SKILL_END_REQUEST, args, true);
        BattleScene.Frames(1);
        Assert.Equal(new[] { "hurt " + healer.idEntity + " -50", "add 1310061", "hp " + healer.idEntity + " 800" }, Take());
    }

    [Fact]
    public void FormulaDamageIsAttackTimesItsFactorTrees()
    {
        PlayerSpawnInfo hero = Spawn(1, 31005, -1, 800, 120);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 60);
        Battle3DManager battle = Fight(hero, monster);
        Formula formula = battle.SkillFormula;
        int m = monster.idEntity;

        // No trees: every factor is 1, so the damage is attack times the coefficient 1.
        Hit(battle, hero.idEntity, 310050, m, 0);
        Assert.Equal("hurt " + m + " 120", Take()[0]);

        // A crit factor built in Lua (a Lua number arrives as a double) and a final touch tree:
        // clamp(attacker attack / defender attack, 0.5, 1.5) = clamp(2, 0.5, 1.5).
        object critNode = sluaAux.luaSvrManager.getInstance().luaSvr.luaState.doString(
            "local v = SkillFormula.Value()\nv:setParams(...)\nreturn v", "crit", 1.5);
        formula.setCritFactor((FormulaNodeBase)critNode);
        formula.setFinalTouchFactor(Node(formula, "Clamp",
            Node(formula, "Divide", Node(formula, "GetProperty", Val(formula, 0), Val(formula, 102)),
                Node(formula, "GetProperty", Val(formula, 1), Val(formula, 102))),
            Val(formula, 0.5f), Val(formula, 1.5f)));
        Hit(battle, hero.idEntity, 310050, m, 0);
        Assert.Equal(new[] { "hurt " + m + " 270 crit", "hp " + m + " 210" }, Take());

        // A hit factor below 1 misses.
        formula.setHitChanceFactor(Val(formula, 0.5f));
        Hit(battle, hero.idEntity, 310050, m, 0);
        Assert.Equal(new[] { "dodge " + m }, Take());
    }

    private static FormulaNodeBase Val(Formula formula, float value)
    {
        Value node = (Value)formula.create("Value");
        node.setParams(new object[] { (double)value });
        return node;
    }

    private static FormulaNodeBase Node(Formula formula, string name, params FormulaNodeBase[] operands)
    {
        FormulaNodeBase node = formula.create(name);
        foreach (FormulaNodeBase operand in operands)
        {
            node.addCalcNode(operand);
        }
        return node;
    }

    /// <summary>Counts its runs, to see which statements a node runs.</summary>
    private class Statement : FormulaNodeBase
    {
        public int runs;

        public override void execute()
        {
            runs++;
        }
    }

    [Fact]
    public void FormulaNodesComputeTheirValues()
    {
        Formula f = new Formula();
        f.START_DEBUG_DATA();
        f.debugSetAttackerParams(102, 120f);
        f.debugSetDefenderParams(102, 60f);
        f.debugSetCounterType(1);

        Assert.Equal(9f, Node(f, "Add", Val(f, 2), Val(f, 3), Val(f, 4)).value());
        Assert.Equal(5f, Node(f, "Subtract", Val(f, 10), Val(f, 3), Val(f, 2)).value());
        Assert.Equal(24f, Node(f, "Multiply", Val(f, 2), Val(f, 3), Val(f, 4)).value());
        Assert.Equal(4.5f, Node(f, "Divide", Val(f, 9), Val(f, 2)).value());
        Assert.Equal(2.5f, Node(f, "Abs", Val(f, -2.5f)).value());
        Assert.Equal(2f, Node(f, "Floor", Val(f, 2.7f)).value());
        Assert.Equal(3f, Node(f, "Ceil", Val(f, 2.2f)).value());
        Assert.Equal(3f, Node(f, "Clamp", Val(f, 5), Val(f, 0), Val(f, 3)).value());
        Assert.Equal(0f, Node(f, "Clamp", Val(f, -1), Val(f, 0), Val(f, 3)).value());
        Assert.Equal(7f, Node(f, "If", Val(f, 1), Val(f, 7), Val(f, 8)).value());
        Assert.Equal(8f, Node(f, "If", Val(f, 0), Val(f, 7), Val(f, 8)).value());
        Assert.Equal(120f, Node(f, "GetProperty", Val(f, 0), Val(f, 102)).value());
        Assert.Equal(60f, Node(f, "GetProperty", Val(f, 1), Val(f, 102)).value());
        Assert.Equal(0f, Node(f, "GetProperty", Val(f, 0), Val(f, 999)).value());
        Assert.Equal(9f, Node(f, "RootNode", Node(f, "Add", Val(f, 4), Val(f, 5)), Val(f, 1)).value());
        Assert.Equal(1f, f.create("AtkCounterDef").value());
        Assert.Equal(0f, f.create("DefCounterAtk").value());
        f.debugSetCounterType(2);
        Assert.Equal(0f, f.create("AtkCounterDef").value());
        Assert.Equal(1f, f.create("DefCounterAtk").value());
        Assert.Null(f.create("Max"));

        Lookup lookup = (Lookup)Node(f, "Lookup", Val(f, 2));
        lookup.setParams(new object[] { 10.0, 20.0, 30.0 });
        Assert.Equal(30f, lookup.value());
        Lookup outside = (Lookup)Node(f, "Lookup", Val(f, 3));
        outside.setParams(new object[] { 10.0, 20.0, 30.0 });
        Assert.Equal(0f, outside.value());

        // Random nodes draw anew at each read, repeatably from a seed.
        RandomInt dice = (RandomInt)f.create("RandomInt");
        dice.setParams(new object[] { 1.0, 7.0 });
        FormulaNodeBase unit = f.create("Random01");
        UnityEngine.Random.InitState(5);
        float[] first = { dice.value(), dice.value(), unit.value() };
        UnityEngine.Random.InitState(5);
        Assert.Equal(first, new[] { dice.value(), dice.value(), unit.value() });
        Assert.All(new[] { first[0], first[1] }, v => Assert.True(v >= 1 && v < 7 && v == Mathf.Floor(v)));
        Assert.InRange(first[2], 0f, 1f);

        // Statements: If runs the one its condition picks, a sequence runs all in order, and the
        // formula runs the counter factor's statements.
        Statement yes = new Statement(), no = new Statement(), after = new Statement();
        FormulaNodeBase choice = Node(f, "If", Val(f, 0));
        choice.addExecNode(yes);
        choice.addExecNode(no);
        FormulaNodeBase sequence = f.create("Sequence");
        sequence.addExecNode(choice);
        sequence.addExecNode(after);
        FormulaNodeBase root = f.create("RootNode");
        root.addExecNode(sequence);
        f.setCounterFactor(root);
        f.END_DEBUG_DATA();
        Assert.Equal(new[] { 0, 1, 1 }, new[] { yes.runs, no.runs, after.runs });
        Assert.Equal(0f, sequence.value());
    }

    [Fact]
    public void DeathRemovesTheFighterAndOneCampLeftWins()
    {
        PlayerSpawnInfo hero = Spawn(1, 31005, -1, 800, 1000);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90);
        Battle3DManager battle = Fight(hero, monster);
        int m = monster.idEntity;
        battle.MagicEffectDataMgr.addMagicEffect(hero.idEntity, Skill(battle, hero.idEntity, 310051), m, 1390884, 1);
        BattleScene.Frames(1);
        Take();

        Hit(battle, hero.idEntity, 310050, m, 0);
        Assert.Equal(new[] { "hurt " + m + " 1000", "hp " + m + " 0", "del 1390884", "dead " + m, "lasthit " + m }, Take());
        Assert.Contains("PlayerDead(" + m + ")", BattleScene.LuaCalls());
        Assert.NotNull(battle.BattlePlayerMgr.getPlayerTrfm(m));

        BattleScene.Frames(32);
        Assert.Null(battle.PlayerDataMgr.getPlayerData(m));
        Assert.Null(battle.BattlePlayerMgr.getPlayerTrfm(m));
        Assert.Contains("VictoryOrFailed(1)", BattleScene.LuaCalls());
    }

    [Fact]
    public void MagicEffectsBlockOrdersTickAndExpireWhereTheChecksAllow()
    {
        PlayerSpawnInfo hero = Spawn(1, 39088, -1, 800, 120);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90);
        Battle3DManager battle = Fight(hero, monster);
        int h = hero.idEntity, m = monster.idEntity;
        int skill = Skill(battle, h, 390881);
        PlayerDataBase target = battle.PlayerDataMgr.getPlayerData(m);

        // The state skill's hit freezes (all orders blocked, casting interrupted), poisons (a DOT
        // of 20 every 0.5 s), binds and speeds up its target.
        Hit(battle, h, 390881, m, 0);
        Assert.Subset(new HashSet<string>(Take()), new HashSet<string> { "interrupt " + m, "add 1390881", "add 1390882", "add 1390883", "add 1390884" });
        Assert.Equal(15, target.InvalidOrder);
        Assert.False(target.canMove() || target.canUseSkillAttack() || target.canUseNormalAttack());
        Assert.Equal(1.5f, target.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_MOVE_SPEED));
        BattleScene.Frames(11);
        Assert.Equal(new[] { "hurt " + m + " 20", "hp " + m + " 580" }, Take());

        // Each ends after its time and gives back what it took.
        BattleScene.Frames(30);
        List<string> events = Take();
        Assert.Subset(new HashSet<string>(events), new HashSet<string> { "del 1390881", "del 1390882", "del 1390883", "del 1390884" });
        Assert.Equal(0, target.InvalidOrder);
        Assert.Equal(1f, target.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_MOVE_SPEED));
        Assert.True(HP(battle, m) <= 540f);

        // On a zero attribute the change is added to zero, and taken off again to zero.
        target.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_MOVE_SPEED, 0f);
        battle.MagicEffectDataMgr.addMagicEffect(h, skill, m, 1390884, 1);
        Assert.Equal(0.5f, target.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_MOVE_SPEED));
        BattleScene.Frames(41);
        Assert.Equal(0f, target.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_MOVE_SPEED));

        // A linked attribute changes by its share of the main change: half of 0.5 more attack speed.
        Row(battle, 1999912, 12, "2000", "25", "1", "50", "0", "26,50");
        int linked = battle.MagicEffectDataMgr.addMagicEffect(h, skill, m, 1999912, 1);
        Assert.Equal(1.25f, target.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_ATTACK_SPEED));
        battle.MagicEffectDataMgr.delDynMagicEffectObj(linked);
        Assert.Equal(1f, target.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_ATTACK_SPEED));

        // A chaos whose caster is gone takes no camp, and gives none back.
        battle.MagicEffectDataMgr.delDynMagicEffectObj(battle.MagicEffectDataMgr.addMagicEffect(0, skill, m, 1390895, 1));
        Assert.Equal(EUserCamp.eCamp2, target.UserCamp);

        // Damage immunity absorbs a hit; a taunt turns the target on the caster; a conjure summons a
        // unit of the caster's camp.
        battle.MagicEffectDataMgr.addMagicEffect(h, skill, h, 1390886, 1);
        battle.MagicEffectDataMgr.addMagicEffect(h, skill, m, 1390896, 1);
        battle.MagicEffectDataMgr.addMagicEffect(h, skill, h, 1390897, 1);
        Hit(battle, m, 350250, h, 0);
        Assert.Contains("immune " + h, Take());
        Assert.Equal(800f, HP(battle, h));
        Assert.Equal(h, battle.ThreatDataMgr.getFirstTarget(m));
        PlayerDataBase summon = battle.PlayerDataMgr.PlayerDatas.Find(p => p.PlayerType == EBattlePlayerType.eSummoned);
        Assert.Equal(EUserCamp.eCamp1, summon.UserCamp);

        // A boss rejects stun only; a fighter immune to control rejects every control state.
        BattleMonsterData boss = new BattleMonsterData(IDGenerator.idMonsterGenerator());
        boss.isBoss = true;
        battle.PlayerDataMgr.addPlayerData(boss);
        Assert.Equal(0, battle.MagicEffectDataMgr.addMagicEffect(h, skill, boss.idPlayer, 1390880, 1));
        Assert.NotEqual(0, battle.MagicEffectDataMgr.addMagicEffect(h, skill, boss.idPlayer, 1390883, 1));
        target.ImmuneCtrl = true;
        Assert.Equal(0, battle.MagicEffectDataMgr.addMagicEffect(h, skill, m, 1390881, 1));
        Assert.Equal(0, battle.MagicEffectDataMgr.addMagicEffect(h, skill, m, 1390890, 1));
        Assert.NotEqual(0, battle.MagicEffectDataMgr.addMagicEffect(h, skill, m, 1390882, 1));

        // A block is lifted only with the last effect that holds it: ending a ghost (selection
        // only) or a silence under a stun sends no unsilence. A block put on a fighter that takes
        // no new state is ignored, and so is its end.
        Listen(BattleEventID.SKILL_SILENCED_REQUEST, "silenced", a => a.bData1.ToString());
        PlayerDataBase heroData = battle.PlayerDataMgr.getPlayerData(h);
        int stun = battle.MagicEffectDataMgr.addMagicEffect(h, skill, h, 1390880, 1);
        int silence = battle.MagicEffectDataMgr.addMagicEffect(h, skill, h, 1390890, 1);
        int ghost = battle.MagicEffectDataMgr.addMagicEffect(h, skill, h, 1390905, 1);
        BattleScene.Frames(3);
        Take();
        battle.MagicEffectDataMgr.delDynMagicEffectObj(ghost);
        battle.MagicEffectDataMgr.delDynMagicEffectObj(silence);
        Row(battle, 1999907, 7, "100", "0", "2", "0", "0", "3000");
        battle.MagicEffectDataMgr.addMagicEffect(h, skill, h, 1999907, 1);
        battle.MagicEffectDataMgr.delDynMagicEffectObj(battle.MagicEffectDataMgr.addMagicEffect(h, skill, h, 1390883, 1));
        BattleScene.Frames(3);
        Assert.DoesNotContain("silenced False", Take());
        Assert.False(heroData.canMove());
        battle.MagicEffectDataMgr.delDynMagicEffectObj(stun);
        BattleScene.Frames(3);
        Assert.Contains("silenced False", Take());
        Assert.True(heroData.canMove());
    }

    [Fact]
    public void TheSevenStatesChangeHitsHPAndTargeting()
    {
        PlayerSpawnInfo hero = Spawn(1, 31005, -1, 800, 120);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90);
        Battle3DManager battle = Fight(hero, monster);
        int h = hero.idEntity, m = monster.idEntity;
        int skill = Skill(battle, h, 310051);
        Action<int, int> add = (idTarget, idEffect) =>
        {
            battle.MagicEffectDataMgr.addMagicEffect(h, skill, idTarget, idEffect, 1);
            BattleScene.Frames(1);
            Take();
        };
        PlayerDataBase heroData = battle.PlayerDataMgr.getPlayerData(h);
        PlayerDataBase monsterData = battle.PlayerDataMgr.getPlayerData(m);

        // The holder's hits deal 50% more; half of each hit on a deflecting holder goes back.
        add(h, 1390904);
        add(m, 1390903);
        Hit(battle, h, 310050, m, 0);
        Assert.Equal(new[] { "hurt " + h + " 90", "hurt " + m + " 90", "hp " + h + " 710", "hp " + m + " 510" }, Take());
        BattleScene.Frames(40);

        // Half the damage taken while the state lasts comes back as HP when it ends; a ghost
        // cannot be selected.
        add(m, 1390906);
        add(m, 1390905);
        Assert.False(monsterData.canBeSelected());
        Hit(battle, h, 310050, m, 0);
        Take();
        BattleScene.Frames(40);
        Assert.Subset(new HashSet<string>(Take()), new HashSet<string> { "hurt " + m + " -60", "hp " + m + " 450" });
        Assert.True(monsterData.canBeSelected());

        // A fixed heal of 30 every 0.5 s.
        add(h, 1390902);
        BattleScene.Frames(11);
        Assert.Equal(new[] { "hurt " + h + " -30", "hp " + h + " 740" }, Take());
        BattleScene.Frames(40);

        // A fatal hit on a reviving holder leaves it dead but counted; 1 s later it has 200 HP.
        add(h, 1390901);
        heroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP, 50f);
        Hit(battle, m, 350250, h, 0);
        Assert.True(heroData.isDead());
        Assert.False(battle.PlayerDataMgr.isOnlyOneCampAliveLeft());
        Assert.DoesNotContain("dead " + h, Take());
        BattleScene.Frames(21);
        Assert.False(heroData.isDead());
        Assert.Equal(200f, HP(battle, h));
        Assert.Subset(new HashSet<string>(Take()), new HashSet<string> { "revive " + h, "hp " + h + " 200", "del 1390901" });

        // The holder's hit that leaves its target at 100 HP or less takes all of it.
        add(h, 1390900);
        monsterData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP, 200f);
        Hit(battle, h, 310050, m, 0);
        Assert.Equal(new[] { "hurt " + m + " 200", "hp " + m + " 0" }, Take().GetRange(0, 2));
    }

    [Fact]
    public void MagicEffectsAreShownOnTheirTargetsAndRemoved()
    {
        PlayerSpawnInfo hero = Spawn(1, 39088, -1, 800, 120);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90);
        Battle3DManager battle = Fight(hero, monster);
        int h = hero.idEntity, m = monster.idEntity;
        int skill = Skill(battle, h, 390881);
        Transform target = battle.BattlePlayerMgr.getPlayerTrfm(m);
        Transform model = battle.BattlePlayerMgr.getPlayerCtrl(m).objPlayerModel.transform;

        // The classes the hero's Lua table names: frozen and poison looks (each a DebuffEffect on
        // the model), a jump that lifts the target and brings it back, an effect at a bind point.
        // The freeze holds the target's clips: no animation event until it ends.
        List<string> clipEvents = new List<string>();
        model.GetComponent<player.ModelObjectBehaviour>().onAnimationEvent += (id, name, data) => clipEvents.Add(id + ":" + name);
        Hit(battle, h, 390881, m, 0);
        Assert.NotNull(model.Find("bingdong(Clone)"));
        Assert.NotNull(model.Find("bp_body/zhongdu(Clone)"));
        Assert.NotNull(model.Find("bp_body/bp_body_jiasu(Clone)"));
        Assert.NotNull(model.GetComponent<battleClient.playerControl.DebuffEffect>());
        Assert.InRange(target.position.z, 0.5f, 1.5f);
        BattleScene.Frames(8);
        Assert.Equal(new Vector3(1, 0, 0), target.position);
        Assert.Empty(clipEvents);
        BattleScene.Frames(40);
        Assert.NotEmpty(clipEvents);
        Assert.Null(model.Find("bingdong(Clone)"));
        Assert.Null(model.Find("bp_body/zhongdu(Clone)"));
        Assert.Null(model.Find("bp_body/bp_body_jiasu(Clone)"));

        // The classes the states give: stun over the head, a knock-back of 3 away from the caster,
        // a damage immunity that scales its holder by 1.5.
        battle.MagicEffectDataMgr.addMagicEffect(h, skill, m, 1390880, 1);
        battle.MagicEffectDataMgr.addMagicEffect(h, skill, m, 1390885, 1);
        battle.MagicEffectDataMgr.addMagicEffect(h, skill, h, 1390886, 1);
        BattleScene.Frames(12);
        Assert.NotNull(model.Find("bp_overhead/bp_overhead_xuanyun(Clone)"));
        Assert.Equal(new Vector3(4, 0, 0), target.position);
        Assert.Equal(Vector3.one * 1.5f, battle.BattlePlayerMgr.getPlayerTrfm(h).localScale);
        BattleScene.Frames(60);
        Assert.Null(model.Find("bp_overhead/bp_overhead_xuanyun(Clone)"));
        Assert.Equal(Vector3.one, battle.BattlePlayerMgr.getPlayerTrfm(h).localScale);
    }

    /// <summary>A magic effect row of the test's own, on any target, always applied; data gives data_1 on.</summary>
    private static void Row(Battle3DManager battle, int id, int state, params string[] data)
    {
        MagicConfigItem row = new MagicConfigItem { status_id = state, cast_area_param = "3,0,0", status_pro = 101 };
        string[] all = { "0", "0", "0", "0", "0", "0" };
        data.CopyTo(all, 0);
        row.data_1 = all[0]; row.data_2 = all[1]; row.data_3 = all[2]; row.data_4 = all[3]; row.data_5 = all[4]; row.data_6 = all[5];
        ((MagicConfig)Utils.Singleton<ConfigDataMgr>.getInstance().GetData(ConfigDataType.MagicEffectBaseDataConfig)).ConfigDataDic[id.ToString()] = row;
        battle.MagicEffectDataMgr.initialize();
    }

    [Fact]
    public void ShapeShiftWearsTheNewModelForItsTimeThenTheOwnAgain()
    {
        PlayerSpawnInfo hero = Spawn(1, 31005, -1, 800, 120);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90);
        Battle3DManager battle = Fight(hero, monster);
        battleClient.playerControl.BattlePlayerController target = battle.BattlePlayerMgr.getPlayerCtrl(monster.idEntity);
        // 1 s as model 36010.
        Row(battle, 1999906, 6, "1000", "0", "36010");
        battle.MagicEffectDataMgr.addMagicEffect(hero.idEntity, Skill(battle, hero.idEntity, 310051), monster.idEntity, 1999906, 1);
        BattleScene.Frames(3);
        Assert.Equal("36010", target.ModelData.ModelID);
        BattleScene.Frames(20);
        Assert.Equal("35025", target.ModelData.ModelID);
    }

    [Fact]
    public void ASummonDiesWhenItsSurvivalTimeIsUp()
    {
        PlayerSpawnInfo hero = Spawn(1, 39088, -1, 800, 120);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90);
        Battle3DManager battle = Fight(hero, monster);
        // The conjure lets its summon live 5 s.
        battle.MagicEffectDataMgr.addMagicEffect(hero.idEntity, Skill(battle, hero.idEntity, 390881), hero.idEntity, 1390897, 1);
        PlayerDataBase summon = battle.PlayerDataMgr.PlayerDatas.Find(p => p.PlayerType == EBattlePlayerType.eSummoned);
        BattleScene.Frames(95);
        Assert.False(summon.isDead());
        BattleScene.Frames(40);
        Assert.True(summon.isDead());
        Assert.Contains("dead " + summon.idPlayer, Take());
    }

    [Fact]
    public void AScaleWithNoStateStaysUntilItIsRemoved()
    {
        PlayerSpawnInfo hero = Spawn(1, 31005, -1, 800, 120);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90);
        Battle3DManager battle = Fight(hero, monster);
        Row(battle, 1999928, 28, "0", "0", "0", "0", "1.6");
        int uuid = battle.MagicEffectDataMgr.addMagicEffect(hero.idEntity, Skill(battle, hero.idEntity, 310051), monster.idEntity, 1999928, 1);
        BattleScene.Frames(40);
        Assert.Equal(new Vector3(1.6f, 1.6f, 1.6f), battle.BattlePlayerMgr.getPlayerTrfm(monster.idEntity).localScale);
        battle.MagicEffectDataMgr.delDynMagicEffectObj(uuid);
        BattleScene.Frames(12);
        Assert.Equal(Vector3.one, battle.BattlePlayerMgr.getPlayerTrfm(monster.idEntity).localScale);
    }

    [Fact]
    public void CooldownChangeAndLevelUpApplyToTheTargetsSkillOfThatType()
    {
        PlayerSpawnInfo hero = Spawn(1, 31005, -1, 800, 120);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90);
        Battle3DManager battle = Fight(hero, monster);
        int h = hero.idEntity;
        battleServer.skill.SkillDynamicObject skill = battle.SkillDynDataMgr.getSkillDynObj(Skill(battle, h, 310051));
        // 1 s off the cooldown of 310051, and one level up for it.
        Row(battle, 1999913, 13, "-1000", "1", "310051");
        Row(battle, 1999918, 18, "310051", "1");
        skill.enterCoolingDown();
        battle.MagicEffectDataMgr.addMagicEffect(h, skill.UUID, h, 1999913, 1);
        battle.MagicEffectDataMgr.addMagicEffect(h, skill.UUID, h, 1999918, 1);
        Assert.Equal(7f, skill.LeftCDTime);
        Assert.Equal(2, skill.Level);

        // A fighter's skills stay in type order, one with no data first and equal types as added.
        BattleMonsterData fighter = new BattleMonsterData(IDGenerator.idMonsterGenerator());
        int[] skills = { battle.SkillDynDataMgr.createSkillDynObject(h, 310051, 1), battle.SkillDynDataMgr.createSkillDynObject(h, 310050, 1),
            battle.SkillDynDataMgr.createSkillDynObject(h, 310050, 1), 0 };
        Array.ForEach(skills, fighter.addSkill);
        Assert.Equal(new[] { 0, skills[1], skills[2], skills[0] }, fighter.SkillList);
    }

    /// <summary>A floating number in play (an idle one is parked far away), by its text or name.</summary>
    private static Transform Shown(string text)
    {
        foreach (Text t in GameObject.Find("Scene/World/HurtRoot").GetComponentsInChildren<Text>())
        {
            if ((t.text == text || t.name == text) && t.transform.localPosition.x < 5000f)
            {
                return t.transform;
            }
        }
        return null;
    }

    [Fact]
    public void HitsFloatPooledNumbersOneAtATimeAndTintTheTarget()
    {
        PlayerSpawnInfo hero = Spawn(1, 31005, -1, 800, 120);
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90);
        Battle3DManager battle = Fight(hero, monster);
        int h = hero.idEntity, m = monster.idEntity;
        Material skin = new Material((Shader)null);
        battle.BattlePlayerMgr.getPlayerCtrl(m).objPlayerModel.AddComponent<SkinnedMeshRenderer>().materials = new[] { skin };

        // A hit shows "-120" above the target, which is tinted dark red for 0.2 s.
        Hit(battle, h, 310050, m, 0);
        Transform number = Shown("-120");
        Assert.NotNull(number);
        Assert.Equal(new Color(0.2f, 0f, 0f), skin.color);
        float y = number.localPosition.y;
        BattleScene.Frames(8);
        Assert.Equal(Color.white, skin.color);
        // It rises and fades for 0.8 s, then goes back to its pool.
        Assert.True(number.localPosition.y > y && number.GetComponent<CanvasGroup>().alpha < 1f);
        BattleScene.Frames(9);
        Assert.Null(Shown("-120"));
        Assert.Equal(1f, number.GetComponent<CanvasGroup>().alpha);

        // A heal and a crit on one fighter: the second number waits 0.15 s.
        BattleEventArgs heal = BattleEventArgs.GetOne();
        heal.iData1 = h;
        heal.iData2 = m;
        heal.iData3 = -50;
        // Pooled arguments keep what their last event set.
        heal.iData4 = 0;
        heal.bData1 = false;
        heal.bData2 = false;
        BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, heal, true);
        battle.SkillFormula.setCritFactor(Val(battle.SkillFormula, 1.5f));
        Hit(battle, h, 310050, m, 0);
        Assert.NotNull(Shown("+50"));
        BattleScene.Frames(2);
        Assert.Null(Shown("暴击  -180"));
        BattleScene.Frames(2);
        Assert.NotNull(Shown("暴击  -180"));

        // A miss grows threefold as it fades, then goes back too.
        BattleEventArgs miss = BattleEventArgs.GetOne();
        miss.iData1 = m;
        BattleEventsManager.CallEvent(BattleEventID.PLAYER_DODGE_ATTACK, miss, true);
        BattleScene.Frames(10);
        Assert.InRange(Shown("MissText(Clone)").localScale.x, 1.5f, 3f);
        BattleScene.Frames(15);
        Assert.Null(Shown("MissText(Clone)"));

        // An immunity borrows a pooled damage number and shows its own label on it.
        BattleEventArgs immune = BattleEventArgs.GetOne();
        immune.iData1 = m;
        BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT_IMMUNITY, immune, true);
        BattleScene.Frames(1);
        Assert.NotNull(Shown("免疫"));
    }

    // The formula the host's Lua script builds when the battle starts.

    [Fact]
    public void TheLuaBuiltFormulaHitsAsWorkedOutFromTheAttributes()
    {
        PlayerSpawnInfo hero = Spawn(1, 31005, -1, 800, 120);
        hero.hashAttr["6"] = "100";
        hero.hashAttr["21"] = "25";
        hero.hashAttr["23"] = "10";
        PlayerSpawnInfo monster = Spawn(2, 35025, 1, 600, 90, 2);
        monster.hashAttr["3"] = "200";
        monster.hashAttr["5"] = "100";
        monster.hashAttr["7"] = "50";
        monster.hashAttr["24"] = "5";
        Battle3DManager battle = BattleScene.Start(hero, monster);
        battle.AICenter.EnableAI = false;
        Listen(BattleEventID.PLAYER_HURT, "hurt", a => a.iData2 + " " + a.iData3 + (a.bData1 ? " crit" : ""));

        // Dodge 50 under rating 100 and crit 0 under resistance 100: both chances at their 2%
        // floor, so seed 0 hits without a crit. Defence: armour 200 * (1 - 0.25) - attack 120 = 30,
        // 1 - 30 * 0.0005 = 0.985. Final touch: (1 + 0.10 - 0.05) * 1.15, fire beats wind.
        // 120 * 0.985 * 1.2075 = 142.7.
        Hit(battle, hero.idEntity, 310050, monster.idEntity, 0);
        Assert.Equal(new[] { "hurt " + monster.idEntity + " 142" }, Take());
    }
}
