/*
 * Builds a 2D battle window with a Battle2DManager, monster and bullet roots, an 8 by 4 map and
 * one monster path, then drives it with EngineLoop steps of 0.1 s by default. Every manager
 * callback appends a line to _log, and the tests compare that log with positions, statuses,
 * animation names and pooled bullets. Helpers spawn a cached-model monster on a path and set up a
 * firing hero as the Lua caller would. The last tests run Battle2DWin's Lua script and plain Lua
 * against the bound manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using asset;
using SLua;
using sluaAux;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Battle2DTests
{
    private readonly Battle2DManager _mgr;
    private readonly Transform _monsterRoot;
    private readonly Transform _bulletRoot;
    private readonly List<string> _log = new List<string>();
    /// <summary>
    /// Read by the monster-create callback, so a test must change it before spawning for the new
    /// speed to apply.
    /// </summary>
    private float _speed = 200f;

    /// <summary>
    /// The battle window as the scene holds it; paths as the Lua caller sets them: path 1 runs from
    /// (-280, 426) right to (-120, 426) and down to (-120, 142).
    /// </summary>
    public Battle2DTests()
    {
        // Each test gets a new instance and so a fresh engine loop and manager.
        EngineLoop.Reset();
        GameObject win = new GameObject("Battle2DWin");
        win.AddComponent<Canvas>().sortingOrder = 10;
        _monsterRoot = Child("monsterRoot", win.transform, Vector3.zero);
        _monsterRoot.gameObject.AddComponent<Canvas>().sortingOrder = 10;
        _bulletRoot = Child("bulletRoot", win.transform, Vector3.zero);
        _mgr = win.AddComponent<Battle2DManager>();
        _mgr.bulletRoot = _bulletRoot;
        // Model 35025 is preloaded, so monsters using it come from the cache.
        _mgr._dicModelPreload[35025] = AssetManager.getInstance().loadPrefab(_mgr.GetModelPath("35025"));
        // Runs when a monster is made and gives it the current _speed, overriding whatever speed
        // it started with.
        _mgr.onMonsterCreateCallBack = (id, go) =>
        {
            _log.Add("create " + id);
            _mgr._dicMonsterObject[id].SetSpeed(_speed);
        };
        _mgr.onMonsterMoveOverCallBack = (id, go, type) => _log.Add("over " + id + " " + type);
        // The tests' asserts bear out this grid mapping: column c maps to x = (c - 4.5) * 80 and
        // row r to y = (r - 2.5) * 284, so column 1 is -280, column 8 is 280, row 4 is 426 and row
        // 1 is -426.
        _mgr.InitMapInfo(8, 4);
        // Column and row pairs (1,4), (3,4), (3,3) give path 1's three points.
        _mgr.AddMonsterPath(new[] { 1, 3, 3 }, new[] { 4, 4, 3 });
        // Unpaused here so the tests' frames move monsters and bullets.
        _mgr._bPause = false;
    }

    private static Transform Child(string name, Transform parent, Vector3 localPosition)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent);
        t.localPosition = localPosition;
        return t;
    }

    /// <summary>
    /// The default 0.1 s step makes distances easy to check: at speed 200, eight frames cover 160
    /// px.
    /// </summary>
    private static void Frames(int count, float dt = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Step(dt);
        }
    }

    /// <summary>A cached-model monster on path 1: made now, shown at point 0 on the next frame.</summary>
    private MonsterComponent Spawn(int uId, int pathId = 1)
    {
        _mgr.CreateMonster(35025, 7, _monsterRoot, uId, pathId, 0f, new Hashtable());
        Frames(1);
        return _mgr._dicMonsterObject[uId];
    }

    /// <summary>
    /// A hero as the Lua caller sets it up: made from model 31005 (loaded on the next frame), its
    /// stats and fire point filled, a pool of three bullets (the first of a type loads on the next
    /// frame). Lua plays the attack clip when the hero fires.
    /// </summary>
    private HeroComponent Hero(int uId, Vector3 at, int bulletId)
    {
        _mgr.onHeroCreateCallBack = (id, go) => _log.Add("hero " + id);
        _mgr.onFireCallBack = (id, target, forward) =>
        {
            _log.Add("fire " + id + " " + target + " " + forward);
            _mgr._dicHeroObject[id].model.animation.Play("attack", 1);
        };
        _mgr.onFireCompleteCallBack = id => _log.Add("done " + id);
        _mgr.onBulletMoveComplete = (id, target, go) => _log.Add("hit " + id + " " + target);
        _mgr.CreateHero(3, _mgr.transform, uId, 31005);
        Frames(1);
        HeroComponent hero = _mgr._dicHeroObject[uId];
        // Set after loading because the model only exists from the next frame. A range of 1000
        // reaches every point these tests use.
        hero.heroObj.transform.localPosition = at;
        hero.towerObj = hero.heroObj;
        hero.FirePos = Child("firePos", hero.heroObj.transform, Vector3.zero).gameObject;
        hero.centerPos = at;
        hero.range = 1000f;
        hero.attackSpeed = 1f;
        hero.bulletType = 201;
        hero.autoAttack = true;
        // Three bullets of type 201 at speed 400; bulletId chooses the flight, which the bullet
        // test shows as 0 straight, 1 arc and 2 homing.
        _mgr.CreateBullet(uId, 201, bulletId, 0f, _bulletRoot, 3, 400f);
        Frames(1);
        return hero;
    }

    private static Vector3 Pos(MonsterComponent mc)
    {
        return mc.monsterObj.transform.localPosition;
    }

    [Fact]
    public void ResetClearsMonstersBulletsAndHeroes()
    {
        MonsterComponent mc = Spawn(1);
        GameObject from = Child("from", _mgr.transform, Vector3.zero).gameObject;
        // One-bullet pools for heroes 5 and 6, fired at the monster once the models have loaded.
        _mgr.CreateBullet(5, 201, 0, 0f, _bulletRoot, 1, 10f);
        _mgr.CreateBullet(6, 201, 0, 0f, _bulletRoot, 1, 10f);
        _mgr.CreateHero(3, _mgr.transform, 9, 31005);
        Frames(1);
        _mgr.FireBullet(5, 201, from, mc.monsterObj, 1, 0f, 1, false);
        _mgr.FireBullet(6, 201, from, mc.monsterObj, 1, 0f, 1, false);
        Frames(1);
        BulletComponent b5 = _mgr._dicBulletObject[5][0], b6 = _mgr._dicBulletObject[6][0];
        // Clearing hero 5 resets and hides its bullet and leaves hero 6's bullet in flight (status
        // 1).
        _mgr.ClearActiveBulletByHero(5);
        Assert.True(b5.status == 0 && !b5.bulletGo.activeSelf && b6.status == 1);
        // RemoveHeroBullet resets the status but leaves the object shown.
        _mgr.RemoveHeroBullet(6);
        Assert.True(b6.status == 0 && b6.bulletGo.activeSelf);

        // While paused the monster keeps its place over two frames.
        _mgr._bPause = true;
        Vector3 at = Pos(mc);
        // With the quit flag set, the requested monster 2 is never made.
        _mgr._bQuitBattle = true;
        _mgr.CreateMonster(35999, 7, _monsterRoot, 2, 1, 0f, new Hashtable());
        Frames(2);
        Assert.Equal(at, Pos(mc));
        Assert.False(_mgr.IsMonsterExist(2));

        // ClearData empties both dictionaries and the shared target at once; the monster object is
        // gone after a frame.
        _mgr.targetMonsterId = 1;
        _mgr.ClearData();
        Frames(1);
        Assert.Empty(_mgr._dicMonsterObject);
        Assert.Empty(_mgr._dicHeroObject);
        Assert.Equal(0, _mgr.targetMonsterId);
        Assert.True(mc.monsterObj == null);
    }

    [Fact]
    public void MapPathsTurnGridCellsIntoPointsAndFacings()
    {
        // A second path of columns 1, 8, 8, 1, 5 and rows 4, 4, 1, 1 with loop index 1; the fifth
        // column has no row and the path keeps four points.
        _mgr.InitMapInfo(8, 4);
        _mgr.AddMonsterPath(new[] { 1, 8, 8, 1, 5 }, new[] { 4, 4, 1, 1 }, 1);
        _mgr.AddMonsterPath(new[] { 2, 3 }, new[] { 2, 3 });

        Battle2DManager.MapPath path = _mgr._pathList[0];
        Assert.Equal(1, path.LoopIndex);
        Assert.Equal(4, path._pointList.Count);
        Assert.Equal(new[] { -280f, 280f, 280f, -280f }, path._pointList.ConvertAll(p => p.x));
        Assert.Equal(new[] { 426f, 426f, -426f, -426f }, path._pointList.ConvertAll(p => p.y));
        // Each facing points to the next point, right then down then left; the last point is
        // asserted to face down.
        Assert.Equal(new[] { Vector3.right, Vector3.down, Vector3.left, Vector3.down }, path._pointList.ConvertAll(p => p.forward));
        Assert.Equal(Vector3.right, _mgr._pathList[1]._pointList[0].forward);
    }

    [Fact]
    public void MonsterLoadsWithTheFallbackModelWalksItsPathAndHidesAtTheEnd()
    {
        // Model 35999 is not preloaded, yet the monster ends up with model 35025. With a 0.15 s
        // delay it is made on the first frame and stays hidden.
        _mgr.CreateMonster(35999, 7, _monsterRoot, 1, 1, 0.15f, new Hashtable());
        Frames(1);
        Assert.Equal(new[] { "create 1" }, _log);
        MonsterComponent mc = _mgr._dicMonsterObject[1];
        Assert.Equal(35025, mc.modelId);
        Assert.False(mc.monsterObj.activeSelf);

        // Shown after 0.2 s in all, at path 1's first point, running, with x scale -2 while it
        // faces right.
        Frames(2);
        Assert.True(mc.monsterObj.activeSelf);
        Assert.Equal(new Vector3(-280f, 426f, 0f), Pos(mc));
        Assert.Equal("run", mc.model_c.animation.lastAnimationName);
        Assert.Equal(-2f, mc.monsterObj.transform.localScale.x);

        // Eight frames at 200 cover 160 px, exactly from -280 to -120, the turning point, and the
        // status is still Come.
        Frames(8);
        Assert.Equal(new Vector3(-120f, 426f, 0f), Pos(mc));
        Assert.Equal(MonsterStatus.MonsterStatus_Come, mc.status);
        // On the next frame it faces down, model_c is hidden, and the x scale flips back to 2.
        Frames(1);
        Assert.Equal(Vector3.down, mc.forward);
        Assert.False(mc.model_c.gameObject.activeSelf);
        Assert.Equal(2f, mc.monsterObj.transform.localScale.x);
        Assert.Equal(1, _mgr.IsMonsterTypeAlive(7));

        // The second leg is 284 px, about 1.42 s; by the end of the 16 frames the monster has
        // arrived, reported type 0, hidden, and turned Del.
        Frames(16);
        Assert.Equal(new[] { "create 1", "over 1 0" }, _log);
        Assert.False(mc.monsterObj.activeSelf);
        Assert.Equal(MonsterStatus.MonsterStatus_Del, mc.status);
        // Destruction waits a frame, so the monster still exists right after the call.
        _mgr.DestroyMonster(1);
        Assert.True(_mgr.IsMonsterExist(1));
        Frames(1);
        Assert.False(_mgr.IsMonsterExist(1));
    }

    [Fact]
    public void LoopingPathJumpsBackAndTheMonsterFurthestAlongIsDrawnFirst()
    {
        // Path 2 runs (-280, 426), (-200, 426), (-200, 142) and loops back to point 0.
        _mgr.AddMonsterPath(new[] { 1, 2, 2 }, new[] { 4, 4, 3 }, 0);
        MonsterComponent a = Spawn(1);
        MonsterComponent b = Spawn(2, 2);
        Assert.Equal(new[] { 0, 1 }, new[] { a.monsterObj.transform.GetSiblingIndex(), b.monsterObj.transform.GetSiblingIndex() });

        // Monster a is frozen but moved to path 1's last point, (-120, 142), and stays there.
        a.bFreeze = true;
        _mgr.SetMonsterPositionByIndex(1, 2);
        Frames(21);
        Assert.Equal(new Vector3(-120f, 142f, 0f), Pos(a));
        // Monster b walks 80 + 284 = 364 px, about 1.8 s at 200, reports type 888 at the end, then
        // restarts at point 0 with passDis 0, shown and facing right.
        Assert.Contains("over 2 888", _log);
        Assert.Equal(new Vector3(-280f, 426f, 0f), Pos(b));
        Assert.Equal(0f, b.passDis);
        Assert.True(b.monsterObj.activeSelf);
        Assert.Equal(Vector3.right, b.forward);
    }

    [Fact]
    public void MonsterPlaysClipsDiesRelivesTintsShakesAndKeepsItsCentre()
    {
        // Slow enough that the monster stays on the first leg for these frames.
        _speed = 10f;
        MonsterComponent mc = Spawn(1);
        Frames(3);
        _mgr.PlayMonsterAnimation(1, "attack", 1);
        Assert.Equal("attack", mc.model_c.animation.lastAnimationName);

        // Two frames after asking for the display slot, the centre is the monster's own position.
        mc.GetSlot("display");
        Frames(2);
        Assert.Equal(Pos(mc), mc.GetCenterPos());

        DragonBones.UnityUGUIDisplay display = mc.model_c.GetComponentInChildren<DragonBones.UnityUGUIDisplay>();
        Material original = display.material;
        // The red tint lasts 0.25 s; after three frames, 0.3 s, the same material object as before
        // is back.
        mc.SetColor(1f, 0f, 0f, 1f, 0.25f);
        Assert.Equal(Color.red, display.material.color);
        Frames(3);
        Assert.Same(original, display.material);

        // Frozen, so only the shake moves it: displaced within two frames, and back exactly where
        // it was after 0.6 s, past the 0.5 s shake.
        mc.bFreeze = true;
        Vector3 at = Pos(mc);
        mc.Shake(0.5f, 10f);
        Frames(2);
        Assert.NotEqual(at, Pos(mc));
        Frames(4);
        Assert.Equal(at, Pos(mc));

        // With status Stop the dead clip plays but the monster stays shown, and can be revived.
        mc.status = MonsterStatus.MonsterStatus_Stop;
        _mgr.PlayMonsterDie(1);
        Assert.Equal("dead", mc.model_c.animation.lastAnimationName);
        Frames(1);
        Assert.True(mc.monsterObj.activeSelf);
        _mgr.PlayMonsterRelife(1);
        Assert.Equal("chongzu", mc.model_c.animation.lastAnimationName);
        mc.bFreeze = false;
        // Status Relift with the monster unfrozen returns it to running and Move on the next
        // frame.
        mc.status = MonsterStatus.MonsterStatus_Relift;
        Frames(1);
        Assert.Equal("run", mc.model_c.animation.lastAnimationName);
        Assert.Equal(MonsterStatus.MonsterStatus_Move, mc.status);

        // With status Died the type count drops to 0 and the monster is hidden after a frame.
        mc.status = MonsterStatus.MonsterStatus_Died;
        _mgr.PlayMonsterDie(1);
        Assert.Equal(0, _mgr.IsMonsterTypeAlive(7));
        Frames(1);
        Assert.False(mc.monsterObj.activeSelf);
    }

    [Fact]
    public void HeroesFireAtTheLowestMonsterOrTheSharedTargetOnTheirCooldown()
    {
        // Monsters stand still, so targets and hit times depend only on heroes and bullets.
        _speed = 0f;
        // Path 2 starts at (-120, -142), below path 1's start at (-280, 426).
        _mgr.AddMonsterPath(new[] { 3, 3 }, new[] { 2, 1 });
        HeroComponent hero = Hero(1, new Vector3(-200f, 0f, 0f), 0);
        HeroComponent turning = Hero(2, Vector3.zero, 0);
        // Hero 2 at the origin gets fire points pos1 at (0, 10) and pos2 to pos5 at (10, 10 - 5i),
        // from (10, 0) down to (10, -15).
        _mgr.SetHeroAutoAttack(2, false);
        turning.pos1 = Child("pos1", turning.heroObj.transform, new Vector3(0f, 10f, 0f)).gameObject;
        for (int i = 2; i <= 5; i++)
        {
            GameObject pos = Child("pos" + i, turning.heroObj.transform, new Vector3(10f, 10f - 5f * i, 0f)).gameObject;
            // pos2 to pos5 are public fields, set by name through reflection.
            typeof(HeroComponent).GetField("pos" + i).SetValue(turning, pos);
        }
        _mgr.InitData();
        _mgr.CreateMonster(35025, 7, _monsterRoot, 1, 1, 0f, new Hashtable());
        _mgr.CreateMonster(35025, 7, _monsterRoot, 2, 2, 0f, new Hashtable());
        Frames(2);
        // Hero 1 chooses monster 2, the lower of the two, with forward -1, and its bullet waits
        // with status 4.
        Assert.Equal("fire 1 2 -1", _log[_log.Count - 1]);
        BulletComponent bullet = _mgr._dicBulletObject[1][0];
        Assert.Equal(4, bullet.status);

        // Releasing the bullet shows it, reports the fire as done and returns the hero to stand;
        // five frames later it hits monster 2.
        _mgr.SetBulletToFly(1);
        Frames(1);
        Assert.True(bullet.bulletGo.activeSelf);
        Assert.Equal("done 1", _log[_log.Count - 1]);
        Assert.Equal("stand", hero.model.animation.lastAnimationName);
        Frames(5);
        Assert.Equal("hit 1 2", _log[_log.Count - 1]);

        // With a shared target set, both heroes fire at monster 1. The turning hero uses forward 5
        // and flips to x scale -1, since monster 1 lies to its left.
        _mgr.targetMonsterId = 1;
        _mgr.SetHeroAutoAttack(2, true);
        Frames(6);
        Assert.Equal(new[] { "fire 1 2 -1", "fire 2 1 5", "fire 1 1 -1" }, _log.FindAll(e => e.StartsWith("fire")));
        Assert.Equal(-1f, turning.towerObj.transform.localScale.x);

        // AttackMonster sends hero 1's third bullet at monster 2.
        _mgr.AttackMonster(1, 2);
        Frames(1);
        Assert.Equal(2, _mgr._dicBulletObject[1][2].targetId);
        Assert.True(_mgr._dicBulletObject[1][2].bulletGo.activeSelf);
        // Deleting the hero removes it and, after a frame, destroys its object and its bullets.
        _mgr.DeleteHero(1);
        Frames(1);
        Assert.False(_mgr._dicHeroObject.ContainsKey(1));
        Assert.True(hero.heroObj == null && bullet.bulletGo == null);
    }

    [Fact]
    public void BulletsFlyStraightOnAnArcOrHomingHitAndGoBackToThePoolAfterTheirImpact()
    {
        _speed = 0f;
        _mgr.onBulletMoveComplete = (id, target, go) => _log.Add("hit " + id + " " + target);
        // The bullets start 400 px below the monster at (-280, 426).
        GameObject from = Child("from", _mgr.transform, new Vector3(-280f, 26f, 0f)).gameObject;
        // Hero ids 0, 1 and 2 each get a pool whose bullet id equals the hero id.
        for (int id = 0; id < 3; id++)
        {
            _mgr.CreateBullet(id, 201, id, 0f, _bulletRoot, 3, 400f);
        }
        MonsterComponent mc = Spawn(1);
        Assert.True(_mgr.CheckCanFireBullet(0, 201));
        for (int id = 0; id < 3; id++)
        {
            Assert.True(_mgr.FireBullet(id, 201, from, mc.monsterObj, 1, 90f, 1, false, 0, 0, 400f));
        }
        // After firing, hero 0 is refused until its bullet returns to the pool.
        Assert.False(_mgr.CheckCanFireBullet(0, 201));
        BulletComponent straight = _mgr._dicBulletObject[0][0], arc = _mgr._dicBulletObject[1][0], homing = _mgr._dicBulletObject[2][0];

        // After 0.5 s at 400, straight and homing bullets have covered 200 px up; the arc has
        // swung right and is already above y 300.
        Frames(5);
        Assert.Equal(new Vector3(-280f, 226f, 0f), straight.bulletGo.transform.localPosition);
        Assert.Equal(new Vector3(-280f, 226f, 0f), homing.bulletGo.transform.position);
        Vector3 onArc = arc.bulletGo.transform.localPosition;
        Assert.True(onArc.x > -280f && onArc.y > 300f);
        // Straight and homing hit first; the arc hits last and ends at (-250, 426).
        Frames(8);
        Assert.Equal(new[] { "hit 0 1", "hit 2 1", "hit 1 1" }, _log.FindAll(e => e.StartsWith("hit")));
        Assert.Equal(new Vector3(-250f, 426f, 0f), arc.bulletGo.transform.localPosition);
        // On impact the explosion effect shows and the bullet effect hides.
        Assert.True(straight.effectBaoZha.gameObject.activeSelf && !straight.effectBullet.gameObject.activeSelf);

        // After 5 s more the straight bullet is hidden with status 0, and hero 0 can fire again.
        Frames(50);
        Assert.False(straight.bulletGo.activeSelf);
        Assert.Equal(0, straight.status);
        Assert.True(_mgr.CheckCanFireBullet(0, 201));
    }

    [Fact]
    public void PressedPointerAimsTheTurretAndTimeScaleSpeedsTheBattle()
    {
        _speed = 0f;
        // Path 2 now starts at (280, -142).
        _mgr.AddMonsterPath(new[] { 8, 8 }, new[] { 2, 3 });
        HeroComponent turret = Hero(1, new Vector3(0f, -426f, 0f), 2);
        turret.towerId = 120;
        turret.autoAttack = false;
        turret.pos1 = turret.pos2 = turret.FirePos;
        // An orthographic camera of half the screen height, centred at the origin, maps one screen
        // pixel to one world unit, so the screen centre plus (140, -284) lands at world (140,
        // -284).
        Camera ui = new GameObject("UICamera").AddComponent<Camera>();
        ui.orthographic = true;
        ui.orthographicSize = Screen.height / 2f;
        ui.transform.position = new Vector3(0f, 0f, -100f);
        Scene.StartUpScene._uiCamera = ui;
        _mgr.bulletTarGo = new GameObject("bulletTarGo").AddComponent<RectTransform>().gameObject;
        _mgr.bulletTarGo.transform.SetParent(_mgr.transform);
        _mgr.InitData();
        Spawn(1, 2).GetSlot("display");

        // Time scale 2 doubles the battle's speed; the pointer is held down for one frame only.
        _mgr.SetTimeScale(2f);
        _mgr.SetIsPress(true);
        Input.SetMouseButton(0, true);
        Input.mousePosition = new Vector3(Screen.width / 2f + 140f, Screen.height / 2f - 284f, 0f);
        Frames(1);
        Input.SetMouseButton(0, false);
        Input.mousePosition = Vector3.zero;
        Assert.Equal(new Vector3(140f, -284f, 0f), _mgr.bulletTarGo.transform.position);
        // From the turret at (0, -426) to (140, -284) is 140 across and 142 up, about 44.6 degrees
        // clockwise from straight up, giving 360 - 44.6 = 315.4.
        Assert.Equal(315.4f, turret.towerObj.transform.localEulerAngles.z, 1);
        // A manual shot has no monster target, so 0 is reported.
        Assert.Equal("fire 1 0 -1", _log[_log.Count - 1]);

        // The hit comes on the seventh frame and not the sixth, and the aim marker stays where the
        // pointer left it.
        _mgr.SetBulletToFly(1);
        Frames(6);
        Assert.DoesNotContain("hit 1 1", _log);
        Frames(1);
        Assert.Contains("hit 1 1", _log);
        Assert.Equal(new Vector3(140f, -284f, 0f), _mgr.bulletTarGo.transform.position);
    }

    [Fact]
    public void FreeMoverGoesStraightOnACurveOrAlongItsFacingAndHitsEachMonsterOnce()
    {
        // Monsters 1 and 2 lie on y 426 in the straight mover's path; monster 3 is 45 px above it.
        _speed = 0f;
        MonsterComponent[] mcs = { Spawn(1), Spawn(2), Spawn(3) };
        mcs[1].monsterObj.transform.localPosition = new Vector3(-120f, 426f, 0f);
        mcs[2].monsterObj.transform.localPosition = new Vector3(-200f, 471f, 0f);
        foreach (MonsterComponent mc in mcs)
        {
            mc.sizeX = mc.sizeY = 20f;
        }
        // 340 px at 600 takes about 0.57 s, so the skill finishes within the test's frames and
        // damages monsters 1 and 2 once each, never monster 3.
        Battle2DMoveMono skill = Mover(new Vector3(-340f, 426f, 0f), new Vector3(0f, 426f, 0f), Battle2DMoveMono.MoveType.Straight);
        skill.speed = 600f;
        skill.bSkill = true;
        skill.rangeX = 40;
        skill.rangeY = 30;
        skill.SetBattleManager(_mgr);
        skill.onSkillDamageCallBack = ids => _log.Add("damage " + string.Join(",", ids));
        skill.SetRotation();
        skill.DoMove();
        // A 0.4 s curve from the origin to (200, 100), expected at (137.5, 87.5) halfway.
        Battle2DMoveMono curve = Mover(Vector3.zero, new Vector3(200f, 100f, 0f), Battle2DMoveMono.MoveType.Bezier);
        curve.fixTime = 0.4f;
        curve.DoMove();
        // Moves along its facing at 100 and stops at (0, 40), short of its (0, 100) destination.
        Battle2DMoveMono ahead = Mover(Vector3.zero, new Vector3(0f, 100f, 0f), Battle2DMoveMono.MoveType.MoveByForward);
        ahead.fixTime = 0.3f;
        ahead.speed = 100f;
        ahead.SetRotation();
        ahead.DoMove();

        Frames(2);
        Assert.Equal(new Vector3(137.5f, 87.5f, 0f), curve.transform.position);
        Frames(6);
        // Each monster is reported in its own damage call, and the end order is ahead, curve,
        // skill.
        Assert.Equal(new[] { "damage 1", "damage 2" }, _log.FindAll(e => e.StartsWith("damage")));
        Assert.Equal(new[] { "end ahead", "end curve", "end skill" }, _log.FindAll(e => e.StartsWith("end")));
        Assert.Equal(new Vector3(0f, 426f, 0f), skill.transform.position);
        Assert.Equal(new Vector3(200f, 100f, 0f), curve.transform.position);
        Assert.True(ahead.transform.position == new Vector3(0f, 40f, 0f));
    }

    private Battle2DMoveMono Mover(Vector3 from, Vector3 to, Battle2DMoveMono.MoveType type)
    {
        // Placed under the monster root at from; the type names the mover in its end log line.
        Battle2DMoveMono mover = Child("mover", _monsterRoot, from).gameObject.AddComponent<Battle2DMoveMono>();
        mover.destination = to;
        mover.moveType = type;
        string name = type == Battle2DMoveMono.MoveType.Straight ? "skill" : type == Battle2DMoveMono.MoveType.Bezier ? "curve" : "ahead";
        mover.onFinish = go => _log.Add("end " + name);
        return mover;
    }

    [Fact]
    public void LuaScriptSetsTheBattleUpAndListensThroughTheBindings()
    {
        LuaState lua = luaSvrManager.getInstance().luaSvr.luaState;
        lua.doString(((TextAsset)Resources.Load("lua/battle2d/Battle2DWin")).text, "battle2d/Battle2DWin");
        LuaTable win = (LuaTable)lua["Battle2DWin"];
        // Methods are called with the window table as their first argument, as Lua's colon methods
        // expect.
        Func<string, object[], object> call = (name, args) => ((LuaFunction)win[name]).call(new object[] { win }.Concat(args).ToArray());

        // Lua numbers come back as double, hence 804.0.
        Assert.Equal(804.0, call("Start", new object[] { _mgr, 2 }));
        call("Spawn", new object[] { _monsterRoot, 1, 0 });
        Frames(1);
        // After this call the script's create events stop while its show events go on, so create 2
        // reaches _log but not events.
        call("StopNotingCreates", new object[0]);
        call("Spawn", new object[] { _monsterRoot, 2, 0.3 });
        Frames(15);
        LuaTable events = (LuaTable)win["events"];
        Assert.Equal(new object[] { "show 1 type 7", "create 1", "show 1 type 7", "show 2 type 7", "over 1 0" }, events.Select(kv => kv.value));
        Assert.Equal(new[] { "create 1", "create 2" }, _log);
        Assert.Equal("2>3 60", call("Walk", new object[] { new GameObject("walker") }));
    }

    [Fact]
    public void LuaReadsAMonsterThroughTheBoundDictionaryAndSetsItsSpeed()
    {
        MonsterComponent mc = Spawn(1);
        Vector3 at = Pos(mc);
        // The Lua chunk receives the manager and the id as its varargs. A speed of 50 over two 0.1
        // s frames moves the monster 10 px right along path 1.
        luaSvrManager.getInstance().luaSvr.luaState.doString("local mgr, id = ...\nmgr._dicMonsterObject[id]:SetSpeed(50)", "speed", _mgr, 1);
        Frames(2);
        Assert.Equal(at + new Vector3(10f, 0f, 0f), Pos(mc));
    }
}
