// Stand-in for the Unbiased Time plug-in: the device clock plus an offset the host can advance, so a
// run can play an absence or another hour of the day.
using System;

public class UnbiasedTime
{
    static readonly UnbiasedTime instance = new UnbiasedTime();
    static TimeSpan offset;

    public static UnbiasedTime Instance => instance;

    /// <summary>The host moves the device clock on (or, with zero, back to the real time).</summary>
    public static void SetOffset(TimeSpan value) => offset = value;

    public static TimeSpan Offset => offset;

    public DateTime Now() => DateTime.Now + offset;
}
