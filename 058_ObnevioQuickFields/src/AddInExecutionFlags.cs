using System;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Why an add-in is being run (AddInExecutionContext.ExecutionSource); tested bit by bit.
    /// </summary>
    [Flags]
    public enum AddInExecutionSource
    {
        None = 0,
        SessionOpen = 0x1,
        Update = 0x2,
        Migrate = 0x4
    }

    /// <summary>
    /// The outcome of an add-in run (AddInExecutionResult); tested bit by bit.
    /// </summary>
    [Flags]
    public enum AddInExecutionResultFlags
    {
        None = 0,
        Success = 0x1
    }
}
