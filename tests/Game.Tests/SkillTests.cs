using System;
using System.Collections.Generic;
using System.Linq;
using battleBaseDefine;
using battleClient.playerControl;
using battleClient.skillBehaviour;
using battleServer.player;
using battleServer.skill;
using UnityEngine;
using Xunit;
using static EventManager.DelegateType;

/// <summary>
/// Skill casts on fighters made as the battle makes them (SkillDemo.Fighter), heroes facing +z with
/// monsters ahead; the AI is off, so only the casts the tests make happen. The bus events a cast
/// raises are recorded as (event, skill uuid, fighter, stage).
/// </summary>
[Collection("Engine")]
public class SkillTests : IDisposable
{
    private static readonly Vector3 A = new Vector3(0.5f, 0, 2.5f);
    private static readonly Vector3 B = new Vector3(-1, 0, 4);
    private static readonly Vector3 Lane = new Vector3(30, 0, 0);
    private static readonly uint[] Stages = { BattleEventID.SKILL_START, BattleEventID.SKILL_SING_START, BattleEventID.SKILL_CAST_START, BattleEventID.SKILL_TRAJ_START, BattleEventID.SKILL_END };
    private static readonly uint Hit = BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST;
    private static readonly uint Released = BattleEventID.SKILL_REMOVE_HIT_TARGET_REQUEST;

    private readonly List<Tuple<uint, int, int, ESkillStage>> _events = new List<Tuple<uint, int, int, ESkillStage>>();
    private readonly Dictionary<uint, BattleEventCallback> _listeners = new Dictionary<uint, BattleEventCallback>();
    private Battle3DManager _battle;

    public SkillTests()
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(3);
        foreach (uint id in Stages.Concat(new[] { Hit, Released }))
        {
            uint e = id;
            _listeners[id] = args => _events.Add(Tuple.Create(e, id <= BattleEventID.SKILL_END ? args.skillDyn.UUID : args.iData1, args.iData2, args.skillStage));
        }
    }

    public void Dispose()
    {
        foreach (KeyValuePair<uint, BattleEventCallback> l in _listeners)
        {
            BattleEventsManager.RemoveEvent(l.Key, l.Value);
        }
        if (_battle != null)
        {
            SkillDemo.Stop(_battle);
        }
    }

    /// <summary>Starts the battle; the fighters' data in spawn order.</summary>
    private PlayerDataBase[] Start(params PlayerSpawnInfo[] fighters)
    {
        _battle = BattleScene.Start(fighters);
        _battle.AICenter.EnableAI = false;
        foreach (KeyValuePair<uint, BattleEventCallback> l in _listeners)
        {
            BattleEventsManager.RegisterEvent(l.Key, l.Value);
        }
        return _battle.PlayerDataMgr.PlayerDatas.ToArray();
    }

    private int Skill(PlayerDataBase p, int type)
    {
        return p.SkillList.Find(uuid => _battle.SkillDynDataMgr.getSkillDynObj(uuid).idSkillType == type);
    }

    private void Cast(int frames, params int[] uuids)
    {
        foreach (int uuid in uuids)
        {
            SkillBehaviourBase.sendSkillNextStageReqStatic(uuid);
        }
        BattleScene.Frames(frames);
    }

    /// <summary>The component of the object of that name once it is there and started.</summary>
    private static T Spawned<T>(string name) where T : Component
    {
        for (int i = 0; i < 40 && GameObject.Find(name) == null; i++)
        {
            BattleScene.Frames(1);
        }
        BattleScene.Frames(1);
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>The fighters events of that kind named for the skill, in order (hits: at that stage).</summary>
    private int[] Of(uint id, int uuid, ESkillStage stage = ESkillStage.eEnd)
    {
        return _events.Where(e => e.Item1 == id && e.Item2 == uuid && (id != Hit || e.Item4 == stage)).Select(e => e.Item3).ToArray();
    }

    private Transform Trfm(PlayerDataBase p)
    {
        return _battle.BattlePlayerMgr.getPlayerTrfm(p.idPlayer);
    }

    private BattlePlayerController Ctrl(PlayerDataBase p)
    {
        return _battle.BattlePlayerMgr.getBattlePlayerController(p.idPlayer);
    }

    /// <summary>Raises an event as its senders do, run at once.</summary>
    private void Raise(uint id, int uuid, int target = 0, ESkillStage stage = ESkillStage.eNone)
    {
        BattleEventArgs args = BattleEventArgs.GetOne();
        args.iData1 = uuid;
        args.iData2 = target;
        args.skillStage = stage;
        BattleEventsManager.CallEvent(id, args, true);
    }

    [Fact]
    public void CastWalksTheStagesThroughTheProcessorsAndEntersCooldown()
    {
        PlayerDataBase[] f = Start(SkillDemo.Fighter(1, 31002, Vector3.zero), SkillDemo.Fighter(2, 35025, A));
        int blink = Skill(f[0], 3100201);
        SkillDynamicObject skill = _battle.SkillDynDataMgr.getSkillDynObj(blink);
        Assert.Equal((int)EFailReason.eCooling, _battle.FireSkill(f[0].idPlayer));
        BattleScene.Frames(20);
        Assert.Equal((int)EFailReason.eNone, _battle.FireSkill(f[0].idPlayer));
        Assert.Equal(blink, f[0].idSkillAttempt);

        // The AI takes the attempt and casts it.
        f[0].idSkillAttempt = 0;
        Cast(4, blink);
        Assert.Equal(EBattlePlayerActionState.eSkilling, Ctrl(f[0]).ActionState);
        Assert.True(skill.isCoolingDown());
        Assert.Equal((int)EFailReason.eCooling, _battle.FireSkill(f[0].idPlayer));
        BattleScene.Frames(30);
        Assert.Equal(Stages, _events.Where(e => e.Item2 == blink && e.Item1 <= BattleEventID.SKILL_END).Select(e => e.Item1));
        Assert.Equal(2, BattleScene.LuaCalls().Count(c => c == "SkillEnterCD(" + blink + ")"));
        Assert.Equal(ESkillStatus.eNone, skill.Status);
        Assert.Equal(EBattlePlayerActionState.eIdle, Ctrl(f[0]).ActionState);
    }

    [Fact]
    public void ProcessorsAnswerForTheirSkillTypesAndSilenceStopsTheStart()
    {
        PlayerDataBase[] f = Start(SkillDemo.Fighter(1, 31010, Vector3.zero), SkillDemo.Fighter(2, 35025, A));
        PlayerDataBase hero = f[0];
        SkillDynamicDataManager skills = _battle.SkillDynDataMgr;
        Func<int, int> make = type => skills.createSkillDynObject(hero.idPlayer, type, 1);
        int bolt = Skill(hero, 3101000);
        int dash = make(3100202);
        int god = make(3900101);
        int touch = make(1986);
        int rising = make(3300804);
        Assert.IsType<SiMaYiProcessorTrajectory_3101000>(skills.getSkillDynObj(bolt).getStageProcessor(ESkillStage.eTrajectory));
        Assert.IsType<CommonProcessorEnd>(skills.getSkillDynObj(bolt).getStageProcessor(ESkillStage.eEnd));
        Assert.IsType<AssaultSkillProcessorEnd>(skills.getSkillDynObj(dash).getStageProcessor(ESkillStage.eEnd));
        Assert.IsType<MonsterGodSkillProcessorEnd>(skills.getSkillDynObj(god).getStageProcessor(ESkillStage.eEnd));
        Assert.IsType<PorcessorStart_1986>(skills.getSkillDynObj(touch).getStageProcessor(ESkillStage.eStart));
        Assert.IsType<SkillProcessorEnd_3300804>(skills.getSkillDynObj(rising).getStageProcessor(ESkillStage.eEnd));
        Assert.Equal(0, skills.createSkillDynObject(hero.idPlayer, 42, 1));

        // The bolt's trajectory hit adds 31010031 because its caster owns 3101002; a caster
        // without that skill adds nothing.
        Raise(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, bolt, f[1].idPlayer, ESkillStage.eTrajectory);
        Assert.NotEqual(0, f[1].isAlreadyHaveMagicEffect(31010031));
        Raise(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, skills.createSkillDynObject(f[1].idPlayer, 3101000, 1), hero.idPlayer, ESkillStage.eTrajectory);
        Assert.Equal(0, hero.isAlreadyHaveMagicEffect(31010031));

        // The dash's end clears the caster's dizziness; the monster god's end leaves it.
        _battle.MagicEffectDataMgr.addMagicEffect(hero.idPlayer, dash, hero.idPlayer, 13100202, 1);
        Raise(BattleEventID.SKILL_END_REQUEST, god);
        Assert.NotEqual(0, hero.isAlreadyHaveMagicEffect(13100202));
        Raise(BattleEventID.SKILL_END_REQUEST, dash);
        Assert.Equal(0, hero.isAlreadyHaveMagicEffect(13100202));

        // The resurrection skill's end makes no effect; its rising does.
        Raise(BattleEventID.SKILL_END_REQUEST, rising);
        Assert.Equal(0, hero.isAlreadyHaveMagicEffect(13308040));
        Raise(BattleEventID.PLAYER_RESURRECTION, rising);
        Assert.NotEqual(0, hero.isAlreadyHaveMagicEffect(13308040));

        // Silence blocks skills but not the normal attack; 1986 starts an open touch skill again
        // where the common start would close it.
        SkillDynamicObject touchSkill = skills.getSkillDynObj(touch);
        hero.addInvalidOrder((int)EBattlePlayerOrder.eSkillAtk);
        Raise(BattleEventID.SKILL_START_REQUEST, touch);
        Raise(BattleEventID.SKILL_START_REQUEST, bolt);
        Assert.Equal(ESkillStatus.eNone, touchSkill.Status);
        Assert.Equal(ESkillStatus.eRunning, skills.getSkillDynObj(bolt).Status);
        hero.delInvalidOrder((int)EBattlePlayerOrder.eSkillAtk);
        touchSkill.Openning = true;
        Raise(BattleEventID.SKILL_START_REQUEST, touch);
        Assert.Equal(ESkillStatus.eRunning, touchSkill.Status);
        Assert.True(touchSkill.Openning);
    }

    [Fact]
    public void MeleeHitsTheNearestEnemyOnTheKeyFrame()
    {
        PlayerDataBase[] f = Start(SkillDemo.Fighter(1, 31005, Vector3.zero), SkillDemo.Fighter(2, 35025, A), SkillDemo.Fighter(2, 35025, B));
        int melee = Skill(f[0], 310050);
        Cast(12, melee);
        Assert.Equal(f[1].idPlayer, _battle.SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(melee).idTarget);
        Assert.True(Vector3.Angle(Trfm(f[0]).forward, A) < 0.1f);
        Assert.Empty(Of(Hit, melee));
        BattleScene.Frames(10);
        Assert.Equal(new[] { f[1].idPlayer }, Of(Hit, melee));
        BattleScene.Frames(5);
        Assert.True(f[1].getAttribute<float>(1001) < 1000);
        Assert.Equal(1000, f[2].getAttribute<float>(1001));
    }

    [Fact]
    public void AreasHitTheEnemiesInsideOnceAndTimedOnesReleaseThem()
    {
        PlayerDataBase[] f = Start(SkillDemo.Fighter(1, 31003, Vector3.zero), SkillDemo.Fighter(2, 35025, A),
            SkillDemo.Fighter(2, 35025, B), SkillDemo.Fighter(1, 31005, new Vector3(0, 0, 3.5f)),
            SkillDemo.Fighter(2, 35025, A + new Vector3(2.4f, 0, 2.4f)));
        int a = f[1].idPlayer;
        int b = f[2].idPlayer;
        int box = Skill(f[0], 3100300);
        int circle = Skill(f[0], 3100301);
        int growing = Skill(f[0], 3100302);
        int spin = Skill(f[0], 3100303);

        // A 3 x 4 box at the nearest enemy, living 0.1 s: both monsters, not the friend.
        Cast(0, box);
        RectangleAreaBehaviour rect = Spawned<RectangleAreaBehaviour>("RectangeCollider(Clone)");
        Assert.Equal(new Vector3(3, 1.1f, 4), rect.transform.localScale);
        Assert.Equal(A, rect.transform.position);
        BattleScene.Frames(50);
        Assert.True(rect == null);
        Assert.Equal(new[] { a, b }, Of(Hit, box).OrderBy(id => id));

        // A circle of radius 2.5 for 1 s at the nearest enemy, not reaching the monster 3.39 away in
        // its square's corner; it releases both when it goes, and the skill ends.
        Cast(0, circle);
        SectorAreaBehaviour sector = Spawned<SectorAreaBehaviour>("CircleCollider(Clone)");
        Assert.Equal(SectorAreaBehaviour.EBehaviourType.eTime, sector.BehaviourType);
        Assert.Equal(new Vector3(5, 0.1f, 5), sector.transform.localScale);
        BattleScene.Frames(10);
        Assert.Equal(new[] { a, b }, Of(Hit, circle).OrderBy(id => id));
        Assert.Empty(Of(Released, circle));
        BattleScene.Frames(20);
        Assert.Equal(new[] { a, b }, Of(Released, circle).OrderBy(id => id));
        Assert.Contains(BattleEventID.SKILL_END, _events.Where(e => e.Item2 == circle).Select(e => e.Item1));

        // Two boxes 2 wide that grow to 4 long, 0.5 s apart: each reaches the nearer monster once.
        Cast(80, growing);
        Assert.Equal(new[] { a, a }, Of(Hit, growing));
        Assert.Contains(BattleEventID.SKILL_END, _events.Where(e => e.Item2 == growing).Select(e => e.Item1));

        // The spin's circle of radius 2.5 around the caster for 0.5 s; the spin ends after 1 s.
        Cast(40, spin);
        Assert.Equal(new[] { a }, Of(Hit, spin));
        Assert.Equal(new[] { a }, Of(Released, spin));
        Assert.Contains(BattleEventID.SKILL_END, _events.Where(e => e.Item2 == spin).Select(e => e.Item1));

        // A sector rule of radius 2 and 90 degrees holds what lies ahead within its radius.
        battleServer.database.SkillAreaRule rule = new battleServer.database.SkillAreaRule(1, 2, 90, 0);
        rule.ReferenceTransform = new GameObject("caster").transform;
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(0, 0, 1.5f);
        Assert.True(rule.contain(target));
        target.position = new Vector3(0, 0, 3);
        Assert.False(rule.contain(target));
    }

    [Fact]
    public void ProjectilesFlyToTheirTargetsAndReportTheirHits()
    {
        // 31010's three enemies stand on the lines of its fan: -20, +20 and 0 degrees.
        Vector3 left = Quaternion.Euler(0, -20, 0) * new Vector3(0, 0, 4);
        PlayerDataBase[] f = Start(SkillDemo.Fighter(1, 31010, Vector3.zero), SkillDemo.Fighter(2, 35025, left),
            SkillDemo.Fighter(2, 35025, new Vector3(-left.x, 0, left.z)), SkillDemo.Fighter(2, 35025, new Vector3(0, 0, 5.5f)),
            SkillDemo.Fighter(1, 31012, Lane), SkillDemo.Fighter(2, 35025, Lane + A), SkillDemo.Fighter(2, 35025, Lane + B));
        int[] fan = { f[1].idPlayer, f[2].idPlayer, f[3].idPlayer };
        int a = f[5].idPlayer;
        int b = f[6].idPlayer;
        int multi = Skill(f[0], 3101001);
        int bolt = Skill(f[0], 3101000);
        int volley = Skill(f[0], 3101003);
        int loop = Skill(f[4], 3101200);
        int bounce = Skill(f[4], 3101201);
        int hook = Skill(f[4], 3101202);

        Cast(90, multi, loop);
        Assert.Equal(fan.OrderBy(id => id), Of(Hit, multi).OrderBy(id => id));
        Assert.Equal(new[] { a, a }, Of(Hit, loop));

        // The bolt's hit takes effect at the trajectory stage; the passive follows the normal
        // attack's hit on the same fighter.
        Cast(90, bolt, bounce);
        int target = _battle.SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(bolt).idTarget;
        Assert.Contains(target, fan);
        Assert.Equal(new[] { target }, Of(Hit, bolt, ESkillStage.eTrajectory));
        Assert.Equal(new[] { target }, Of(Hit, Skill(f[0], 3101002)));
        Assert.Equal(new[] { a, b, a }, Of(Hit, bounce));

        Cast(90, volley, hook);
        Assert.Equal(3, Of(Hit, volley).Length);
        Assert.Single(Of(Hit, volley).Distinct());
        Assert.Equal(new[] { a }, Of(Hit, hook));
        Vector3 pulledTo = Trfm(f[4]).position + Trfm(f[4]).forward * 1.5f;
        Assert.True(Vector3.Distance(pulledTo, Trfm(f[5]).position) < 0.01f);
        Assert.Equal(Stages, _events.Where(e => e.Item2 == hook && e.Item1 <= BattleEventID.SKILL_END).Select(e => e.Item1));
    }

    [Fact]
    public void MovementSkillsMoveTheCasterAndHitOnTheWay()
    {
        PlayerDataBase[] f = Start(SkillDemo.Fighter(1, 31002, Vector3.zero), SkillDemo.Fighter(2, 35025, A), SkillDemo.Fighter(2, 35025, B),
            SkillDemo.Fighter(1, 33008, Lane), SkillDemo.Fighter(2, 35025, Lane + A), SkillDemo.Fighter(2, 35025, Lane + B));
        PlayerDataBase hero = f[0];
        PlayerDataBase cutter = f[3];
        int a = f[1].idPlayer;
        int a2 = f[4].idPlayer;
        int b2 = f[5].idPlayer;
        int twice = Skill(hero, 3100200);
        int cuts = Skill(cutter, 3300801);

        // Two keys of the clip, two hits; three cuts from enemy to enemy, the cutter hidden between.
        Cast(0, twice, cuts);
        for (int i = 0; i < 40 && Of(Hit, cuts).Length == 0; i++)
        {
            BattleScene.Frames(1);
        }
        Assert.False(Ctrl(cutter).objPlayerModel.activeSelf);
        BattleScene.Frames(30);
        Assert.Equal(new[] { a, a }, Of(Hit, twice));
        Assert.Equal(new[] { a2, b2, a2 }, Of(Hit, cuts));
        Assert.True(Ctrl(cutter).objPlayerModel.activeSelf);
        Assert.Equal(2, Vector3.Distance(Trfm(cutter).position, Trfm(f[4]).position), 3);

        // The blink lands 2 short of its target; the buff hits its caster.
        int buff = Skill(cutter, 3300802);
        Cast(60, Skill(hero, 3100201), buff);
        Assert.Equal(2, Vector3.Distance(Trfm(hero).position, A), 3);
        Assert.Equal(new[] { cutter.idPlayer }, Of(Hit, buff));

        // The dash runs 8 ahead through the monster; the switch walks its stages and goes idle.
        Vector3 from = Trfm(hero).position;
        int dash = Skill(hero, 3100202);
        int toggle = Skill(cutter, 3300804);
        Cast(60, dash, toggle);
        Assert.Equal(8, Vector3.Distance(from, Trfm(hero).position), 3);
        Assert.Equal(new[] { a }, Of(Hit, dash));
        Assert.Equal(Stages, _events.Where(e => e.Item2 == toggle && e.Item1 <= BattleEventID.SKILL_END).Select(e => e.Item1));
        Assert.Equal(EBattlePlayerActionState.eIdle, Ctrl(cutter).ActionState);

        // The leap lands 1 short of its target.
        int leap = Skill(hero, 3100203);
        Cast(60, leap);
        int target = _battle.SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(leap).idTarget;
        Assert.Equal(new[] { target }, Of(Hit, leap));
        Assert.Equal(1, Vector3.Distance(Trfm(hero).position, _battle.BattlePlayerMgr.getPlayerTrfm(target).position), 3);
    }

    [Fact]
    public void RangeIndicatorDrawsTheSkillAreaUnderTheCasterUntilHidden()
    {
        PlayerDataBase[] f = Start(SkillDemo.Fighter(1, 39001, Vector3.zero), SkillDemo.Fighter(2, 35025, new Vector3(0, 0, 1.8f)));
        Transform caster = Trfm(f[0]);
        Action<int, bool> show = (type, on) =>
        {
            BattleEventArgs args = BattleEventArgs.GetOne();
            args.iData1 = type == 0 ? 0 : _battle.SkillDynDataMgr.createSkillDynObject(f[0].idPlayer, type, 1);
            args.iData2 = f[0].idPlayer;
            args.iData3 = 0;
            args.bData1 = on;
            args.color1 = Color.green;
            BattleEventsManager.CallEvent(BattleEventID.SHOW_SKILL_RANG_AREA, args, true);
            BattleScene.Frames(1);
        };
        Func<Transform> drawn = () => caster.Find("skillRangeAreaDraw");

        // 3101001, a 60 degree sector of radius 6: an arc 2 degrees a step, turned back by half.
        show(3101001, true);
        Mesh mesh = drawn().GetComponent<MeshFilter>().mesh;
        Assert.Equal(31, mesh.vertices.Length);
        Assert.Equal(90, mesh.triangles.Length);
        Assert.Equal(Quaternion.AngleAxis(60, Vector3.up) * new Vector3(0, 0, 6), mesh.vertices[30]);
        Assert.Equal(330, drawn().localEulerAngles.y, 3);
        Assert.Equal(Color.green, drawn().GetComponent<MeshRenderer>().sharedMaterial.color);
        show(0, false);
        Assert.Null(drawn());

        // 3100300, a 3 x 4 box: a six-point strip whose last 1.5 is a band, centred sideways.
        show(3100300, true);
        mesh = drawn().GetComponent<MeshFilter>().mesh;
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 0, 2.5f), new Vector3(3, 0, 4), new Vector3(0, 0, 4), new Vector3(0, 0, 2.5f) }, mesh.vertices);
        Assert.Equal(new[] { 0, 5, 2, 2, 1, 0, 5, 4, 3, 3, 2, 5 }, mesh.triangles);
        Assert.Equal(new Vector3(-1.5f, 0, 0), drawn().localPosition);
        show(0, false);

        // A full circle (3100301, radius 2.5) and a single-target skill (3900100, reach 3) use the
        // circle prefabs, scaled by radius / 5.
        show(3100301, true);
        Assert.Equal(new Vector3(0.5f, 1, 0.5f), drawn().Find("CircleArea(Clone)").localScale);
        show(0, false);
        show(3900100, true);
        Assert.Equal(new Vector3(0.6f, 1, 0.6f), drawn().Find("CircleAreaSingle(Clone)").localScale);
        show(0, false);

        // A cast of 3900101 (a sector 2 ahead, aimed within 2) shows it under its target for 0.2 s.
        Cast(3, Skill(f[0], 3900101));
        Assert.NotNull(Trfm(f[1]).Find("skillRangeAreaDraw"));
        BattleScene.Frames(6);
        Assert.Null(Trfm(f[1]).Find("skillRangeAreaDraw"));
    }

    [Fact]
    public void InterruptStopsTheBeamAndAnUninterruptedCastWalksAllStages()
    {
        PlayerDataBase[] f = Start(SkillDemo.Fighter(1, 31012, Vector3.zero), SkillDemo.Fighter(2, 35025, A));
        int beam = Skill(f[0], 3101203);
        SkillDynamicObject skill = _battle.SkillDynDataMgr.getSkillDynObj(beam);
        Cast(5, beam);

        // The beam spans the caster's weapon and the target's body, stretched by distance / 4.5.
        Transform weapon = Ctrl(f[0]).ModelData.getBp("bp_weapon");
        Transform ray = weapon.Find("31006bp_root_pugong(Clone)");
        Vector3 body = Ctrl(f[1]).ModelData.getBp("bp_body").position;
        Assert.Equal((weapon.position + body) / 2, ray.position);
        Assert.Equal(Vector3.Distance(A, Vector3.zero) / 4.5f, ray.localScale.z, 4);
        Assert.Equal(new[] { f[1].idPlayer }, Of(Hit, beam));
        Assert.Equal(ESkillStatus.eRunning, skill.Status);

        // A state that interrupts casting (dizzy, chaos, terror) raises this for the caster.
        Raise(BattleEventID.INTERRUPT_PLAYER_CASTING, f[0].idPlayer);
        BattleScene.Frames(1);
        Assert.Equal(ESkillStatus.eNone, skill.Status);
        Assert.True(ray == null);
        Assert.Equal(EBattlePlayerActionState.eIdle, Ctrl(f[0]).ActionState);
        Assert.Equal(new[] { f[1].idPlayer }, Of(Released, beam));

        // After its cooldown it casts again and, left alone, walks all its stages.
        BattleScene.Frames(30);
        _events.Clear();
        Cast(40, beam);
        Assert.Equal(Stages, _events.Where(e => e.Item2 == beam && e.Item1 <= BattleEventID.SKILL_END).Select(e => e.Item1));
    }

    [Fact]
    public void StartsWhileCastingOrWithoutATargetInReachGoNoFurther()
    {
        PlayerDataBase[] f = Start(SkillDemo.Fighter(1, 31005, Vector3.zero), SkillDemo.Fighter(2, 35025, A), SkillDemo.Fighter(1, 31005, Lane));
        int melee = Skill(f[0], 310050);
        int wide = Skill(f[0], 310051);
        int alone = Skill(f[2], 310050);
        Func<int, IEnumerable<uint>> stages = uuid => _events.Where(e => e.Item2 == uuid && e.Item1 <= BattleEventID.SKILL_END).Select(e => e.Item1);

        // The melee's start comes while the wide skill casts: refused, the melee reset. The hero
        // in the far lane has no monster within the melee's reach of 3.
        Cast(3, wide);
        Cast(40, melee, alone);
        Assert.Equal(Stages, stages(wide));
        Assert.Equal(new[] { BattleEventID.SKILL_START }, stages(melee));
        Assert.Equal(ESkillStatus.eNone, _battle.SkillDynDataMgr.getSkillDynObj(melee).Status);
        Assert.Equal(new[] { BattleEventID.SKILL_START }, stages(alone));
        Assert.Equal(0, _battle.SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(alone).idTarget);
    }
}
