/*
 * Task page flags; each value is a distinct bit, so they combine.
 */
using System;

namespace Obnevio.Project.TaskScheduler
{
    [Flags]
    internal enum PropPages
    {
        Task = 0x1,
        Schedule = 0x2,
        Settings = 0x4
    }
}
