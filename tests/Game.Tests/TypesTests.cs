using System.Collections.Generic;
using battleServer.threat;
using UnityEngine;
using Utils;
using Xunit;

[Collection("Engine")]
public class TypesTests
{
    [Fact]
    public void TimersFireOnTheEngineLoopAfterTheirDelay()
    {
        EngineLoop.Reset();
        int once = 0, periodic = 0, cancelled = 0;
        new Timer(0.25f, () => once++);
        new Timer(0.1f, () => cancelled++)._active = false;
        // No delay: calls at 0, 0.1 and 0.2 s.
        new PeriodicTimer(0f, () => periodic++, 0.1f, 1, 3);

        EngineLoop.Step(0.1f);
        EngineLoop.Step(0.1f);
        Assert.Equal(0, once);
        Assert.Equal(3, periodic);

        EngineLoop.Step(0.1f);
        EngineLoop.Step(0.1f);
        Assert.Equal(1, once);
        Assert.Equal(3, periodic);
        Assert.Equal(0, cancelled);
    }

    [Fact]
    public void AutoDestroyCallsItsTimeEventsThenRemovesItsObject()
    {
        EngineLoop.Reset();
        GameObject effect = new GameObject("effect");
        AutoDestroy autoDestroy = effect.AddComponent<AutoDestroy>();
        autoDestroy.Duration = 0.25f;
        List<string> calls = new List<string>();
        autoDestroy.registerTimeEvent(0.1f, (index, time) => calls.Add(index + "@" + time));
        autoDestroy.onDestroyEvent += () => calls.Add("destroyed");

        EngineLoop.Step(0.1f);
        EngineLoop.Step(0.1f);
        Assert.Equal(new[] { "0@0.1" }, calls);
        Assert.True(effect != null);

        EngineLoop.Step(0.1f);
        Assert.Equal(new[] { "0@0.1", "destroyed" }, calls);
        Assert.True(effect == null);
    }

    [Fact]
    public void PathBezierHandlesAreOffsetsFromTheirEnds()
    {
        EngineLoop.Reset();
        // The 2D bullets' arc: start handle up to the apex, end handle zero.
        PathBezier arc = new PathBezier(Vector3.zero, new Vector3(2, 2, 0), Vector3.zero, new Vector3(4, 0, 0));
        Vector3 point;
        arc.GetPointAtTime(0.5f, out point);
        Assert.Equal(new Vector3(2.75f, 0.75f, 0), point);
        arc.GetPointAtTime(1.2f, out point);
        Assert.Equal(new Vector3(4, 0, 0), point);

        PathBezier line = new PathBezier(Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(3, 4, 0));
        Assert.Equal(5f, line.GetLength(20), 3);
    }

    [Fact]
    public void FirstTargetIsTheForcedTargetOrNone()
    {
        EngineLoop.Reset();
        ThreatDataManager threats = new ThreatDataManager();
        threats.initialize();
        threats.addThreatData(7);
        Assert.Equal(0, threats.getFirstTarget(7));

        threats.getThreatData(7).setForceTarget(9);
        Assert.Equal(9, threats.getFirstTarget(7));
        threats.getThreatData(7).setForceTarget(0);
        Assert.Equal(0, threats.getFirstTarget(7));
        Assert.Null(threats.getThreatData(8));
    }
}
