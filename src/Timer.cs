using System;
using UnityEngine;

/// <summary>
/// Calls its action once, delay seconds of game time after it was made. It registers itself with
/// the TimerTicker, so callers may drop the reference; setting _active to false cancels it.
/// </summary>
public class Timer
{
    public bool _active = true;
    protected float _fTimeLeft;
    protected Action _action;
    private int _nStartFrame;

    public Timer(float delay, Action action)
    {
        _fTimeLeft = delay;
        _action = action;
        // Time passed in the frame the timer was made does not count against its delay.
        _nStartFrame = Time.frameCount;
        TimerTicker.add(this);
    }

    /// <summary>
    /// Advances the timer by dt seconds; false once it is done or cancelled.
    /// </summary>
    public bool tick(float dt)
    {
        if (!_active)
        {
            return false;
        }
        if (Time.frameCount == _nStartFrame)
        {
            return true;
        }
        _fTimeLeft -= dt;
        if (_fTimeLeft > 0f)
        {
            return true;
        }
        _active = fire();
        return _active;
    }

    /// <summary>
    /// Runs the action when the time is up; true if the timer runs again.
    /// </summary>
    protected virtual bool fire()
    {
        _action();
        return false;
    }
}
