/*
 * Bit flags that change how a condition compares values; they combine with |.
 */
using System;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    [Flags]
    public enum ConditionModifiers
    {
        None = 0,
        CaseSensitive = 1
    }
}
