/*
 * Start and end window for a timed event, with DateTime fields filled by serialization. Each
 * getter adds the offset returned by GetUtcOffset before any comparison with the local
 * DateTime.Now.
 */
using System;
using Fenlera;

[Serializable]
public class TimerConfig
{
    public DateTime StartDate;

    public DateTime EndDate;

    public DateTime GetStartDate()
    {
        var offset = StartDate.GetUtcOffset();
        var localStartDate = StartDate.Add(offset);
        return localStartDate;
    }

    public DateTime GetEndDate()
    {
        var offset = EndDate.GetUtcOffset();
        var localEndDate = EndDate.Add(offset);
        return localEndDate;
    }

    /// <summary>
    /// Both ends are inclusive: the timer is active from the exact start until the exact end, and
    /// HasExpired only turns true after the end has passed.
    /// </summary>
    public bool IsActive()
    {
        return HasStarted() && !HasExpired();
    }

    public bool HasExpired()
    {
        return DateTime.Now > GetEndDate();
    }

    public bool HasStarted()
    {
        return DateTime.Now >= GetStartDate();
    }

    public override string ToString()
    {
        return string.Format(
            "[TimerConfig] StartDate: {0} EndDate: {1} IsExpired: {2}",
            GetStartDate(), GetEndDate(), HasExpired().ToString());
    }
}
