/*
 * Defines how much history to select, either the last span, all of it, or a range, and the time
 * units for a span, each unit tagged with a display-name resource key.
 */
using System;

namespace Obnevio.QuickFields.Agent
{
    public enum HistoryType
    {
        Last = 0,
        All = 1,
        Range = 2,
    }

    public enum HistoryUnit
    {
        [SRDisplayName("TimeSpanUnit_Months")]
        Months = 0,

        [SRDisplayName("TimeSpanUnit_Weeks")]
        Weeks = 1,

        [SRDisplayName("TimeSpanUnit_Days")]
        Days = 2,

        [SRDisplayName("TimeSpanUnit_Hours")]
        Hours = 3,

        [SRDisplayName("TimeSpanUnit_Minutes")]
        Minutes = 4,
    }
}
