using System;

/// <summary>
/// A Timer that, after its delay, calls its action callsPerPeriod times every interval seconds,
/// count periods in all.
/// </summary>
public class PeriodicTimer : Timer
{
    private float _fInterval;
    private int _nCallsPerPeriod;
    private int _nPeriodsLeft;

    public PeriodicTimer(float delay, Action action, float interval, int callsPerPeriod, int count)
        : base(delay, action)
    {
        _fInterval = interval;
        _nCallsPerPeriod = callsPerPeriod;
        _nPeriodsLeft = count;
    }

    protected override bool fire()
    {
        // A frame longer than the interval runs every period that fell in it.
        while (_fTimeLeft <= 0f && _nPeriodsLeft > 0)
        {
            _nPeriodsLeft--;
            for (int i = 0; i < _nCallsPerPeriod; i++)
            {
                _action();
            }
            _fTimeLeft += _fInterval;
        }
        return _nPeriodsLeft > 0;
    }
}
