using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the live Timers each frame from a scene object it makes for itself; a new scene gets a
/// new ticker with no timers.
/// </summary>
public class TimerTicker : MonoBehaviour
{
    private static TimerTicker s_ticker;
    private readonly List<Timer> _listTimers = new List<Timer>();

    public static void add(Timer timer)
    {
        if (s_ticker == null)
        {
            s_ticker = new GameObject("TimerTicker").AddComponent<TimerTicker>();
        }
        s_ticker._listTimers.Add(timer);
    }

    private void Update()
    {
        foreach (Timer timer in _listTimers.ToArray())
        {
            if (!timer.tick(Time.deltaTime))
            {
                _listTimers.Remove(timer);
            }
        }
    }
}
