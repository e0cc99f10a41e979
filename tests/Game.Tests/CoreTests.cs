/*
 * Checks three engine-side utilities in isolation: the named object pools, the pseudo-random proc
 * roll with its constant table, and the component that reveals a panel's children after a delay.
 * The constructor resets the engine loop before each test, and EngineLoop.Step advances time by
 * the given seconds.
 */
using System;
using System.IO;
using battlebase;
using UnityEngine;
using Utils;
using Xunit;

[Collection("Engine")]
public class CoreTests
{
    public CoreTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void ObjectPoolsHandsOutGrowsAndRecycles()
    {
        ObjectPools pools = Singleton<ObjectPools>.getInstance();
        Assert.Same(pools, ObjectPools.Instance);
        Transform root = new GameObject("PoolRoot").transform;
        GameObject prefab = new GameObject("Arrow");
        pools.InitObj("arrow", prefab, root, 2);
        // Prewarming with a count of 2 creates two copies named after the prefab with a 1-based
        // suffix.
        Assert.Equal(new[] { "Arrow_1", "Arrow_2" }, new[] { root.GetChild(0).name, root.GetChild(1).name });

        GameObject a = pools.GetObj("arrow");
        GameObject b = pools.GetObj("arrow");
        GameObject c = pools.GetObj("arrow");
        Assert.Equal("Arrow_1", a.name);
        Assert.False(a.activeSelf);
        Assert.Equal("Arrow_2", c.name);
        // The third request finds the pool empty and grows it to three children under the root.
        Assert.Equal(3, root.childCount);

        pools.RecycleObj("arrow", b);
        Assert.Same(b, pools.GetObj("arrow"));
        pools.RecycleAllObj("arrow");
        // Recycling everything returns every object to the pool, after which a is handed out
        // again.
        Assert.Same(a, pools.GetObj("arrow"));

        pools.ClearData();
        EngineLoop.Step(0.02f);
        // ClearData's destruction only shows after a step, and a destroyed object compares equal
        // to null through Unity's overloaded equality.
        Assert.True(a == null);
        Assert.Equal(0, root.childCount);

        StringWriter log = new StringWriter();
        TextWriter old = Console.Out;
        // Console output is captured because a request on an unknown key returns null and logs a
        // message naming that key; the finally block restores the writer even if the assertion
        // fails.
        Console.SetOut(log);
        try
        {
            Assert.Null(pools.GetObj("arrow"));
        }
        finally
        {
            Console.SetOut(old);
        }
        Assert.Contains("arrow", log.ToString());
    }

    [Fact]
    public void PseudoRandomFollowsTheTableAndRaisesTheChanceAfterMisses()
    {
        Assert.Equal(0.25701f, PseudoQueryP2C.queryC(50));
        Assert.Equal(0.01475f, PseudoQueryP2C.queryC(12));
        Assert.Equal(0.03221f, PseudoQueryP2C.queryC(13));
        // With false, the percentage comes back unchanged as a fraction, so 30 gives 0.3.
        Assert.Equal(0.3f, PseudoQueryP2C.queryC(30, false));
        Assert.Equal(1f, PseudoQueryP2C.queryC(100));

        // After n misses in a row the chance is C * (n + 1).
        UnityEngine.Random.InitState(7);
        // The expected rolls come from a System.Random with the same seed, so the test holds only
        // while check draws the same sequence. For example, after two misses the chance is 3 * c.
        System.Random same = new System.Random(7);
        PseudoRandom roll = new PseudoRandom(25);
        float c = PseudoQueryP2C.queryC(25);
        float p = c;
        int misses = 0;
        int procs = 0;
        for (int i = 0; i < 40; i++)
        {
            p = c * (misses + 1);
            bool expected = (float)same.NextDouble() <= p;
            Assert.Equal(expected, roll.check());
            if (expected)
            {
                procs++;
                misses = 0;
            }
            else
            {
                misses++;
            }
        }
        // A count between 1 and 39 shows that both procs and misses occurred in the 40 rolls.
        Assert.InRange(procs, 1, 39);

        // A chance of 100 maps to a constant of 1, so every check procs.
        PseudoRandom always = new PseudoRandom(100);
        for (int i = 0; i < 10; i++)
        {
            Assert.True(always.check());
        }
    }

    [Fact]
    public void DelayToShowChildrenRevealsAfterTheDelay()
    {
        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        GameObject child = new GameObject("Child");
        child.transform.SetParent(panel.transform);
        // The component is added while the panel is inactive, so activating the panel is what
        // starts the timer and hides the child.
        panel.AddComponent<DelayToShowChildren>().delayTime = 1f;

        panel.SetActive(true);
        Assert.False(child.activeSelf);
        EngineLoop.Step(0.5f);
        Assert.False(child.activeSelf);
        // 0.5 + 0.6 = 1.1 seconds, which passes the 1 second delay.
        EngineLoop.Step(0.6f);
        Assert.True(child.activeSelf);
    }
}
