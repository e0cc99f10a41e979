/*
 * Main runs ten demos in a fixed order: three small ones defined here, then the demo classes.
 * PoolDemo asks a pool made with 2 objects for three and recycles one. ProcDemo rolls a 25%
 * PseudoRandom 40 times from seed 1, so the X/. string repeats run to run. DelayDemo activates a
 * panel holding a DelayToShowChildren set to 1 s and samples its child's state over time.
 */
using System;
using battlebase;
using UnityEngine;
using Utils;
using static BattleScene;

/// <summary>
/// The start: does the host's part (Unity's scene and loop, the Lua callers) and prints what the
/// battle module's jobs produce.
/// </summary>
public static class Program
{
    public static void Main()
    {
        PoolDemo();
        ProcDemo();
        DelayDemo();
        UiDemo.Run();
        LuaDemo.Run();
        Battle2DDemo.Run();
        Battle3DDemo.Run();
        DamageDemo.Run();
        SkillDemo.Run();
        HelpersDemo.Run();
    }

    private static void PoolDemo()
    {
        Console.WriteLine("== ObjectPools");
        EngineLoop.Reset();
        ObjectPools pools = Singleton<ObjectPools>.getInstance();
        Transform root = new GameObject("BulletRoot").transform;
        // The pool starts with 2 objects, so the third GetObj below asks for more than it was made
        // with; root.childCount shows what it holds afterwards.
        pools.InitObj("bullet", new GameObject("Bullet"), root, 2);
        GameObject a = pools.GetObj("bullet");
        GameObject b = pools.GetObj("bullet");
        GameObject c = pools.GetObj("bullet");
        Console.WriteLine("handed out: {0}, {1}, {2} (pool now holds {3})", a.name, b.name, c.name, root.childCount);
        // After a is recycled, the next GetObj shows which object the pool hands out.
        pools.RecycleObj("bullet", a);
        Console.WriteLine("after recycling {0}, the next one is {1}", a.name, pools.GetObj("bullet").name);
        Console.WriteLine("unknown pool gives: {0}", pools.GetObj("nothing") == null ? "null" : "an object");
    }

    private static void ProcDemo()
    {
        Console.WriteLine("== PseudoRandom (25% proc, seed 1)");
        UnityEngine.Random.InitState(1);
        PseudoRandom roll = new PseudoRandom(25);
        string rolls = "";
        int procs = 0;
        for (int i = 0; i < 40; i++)
        {
            bool hit = roll.check();
            procs += hit ? 1 : 0;
            rolls += hit ? "X" : ".";
        }
        // X marks a proc and . a miss; the count is out of 40 rolls.
        Console.WriteLine("{0}  {1} procs in 40 rolls (C = {2})", rolls, procs, PseudoQueryP2C.queryC(25));
    }

    private static void DelayDemo()
    {
        Console.WriteLine("== DelayToShowChildren (delay 1 s)");
        EngineLoop.Reset();
        GameObject panel = new GameObject("Panel");
        // The panel stays inactive while its child and component are added, and is activated only
        // after delayTime is set.
        panel.SetActive(false);
        GameObject child = new GameObject("Reward");
        child.transform.SetParent(panel.transform);
        panel.AddComponent<DelayToShowChildren>().delayTime = 1f;
        panel.SetActive(true);
        // Six samples, each followed by 5 frames of 0.05 s, so they are 0.25 s apart and span the
        // 1 s delay.
        for (int i = 0; i < 6; i++)
        {
            Console.WriteLine("t = {0:F1} s: child shown = {1}", Time.time, child.activeSelf);
            Frames(5, 0.05f);
        }
    }
}
