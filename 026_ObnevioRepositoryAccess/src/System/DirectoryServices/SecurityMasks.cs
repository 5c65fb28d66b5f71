/*
 * Single-bit flags that combine bitwise: Owner | Dacl gives 5; None sets none.
 */
#pragma warning disable 1591
using System;


namespace System.DirectoryServices
{
    [Flags]
    public enum SecurityMasks
    {
        None = 0,
        Owner = 1,
        Group = 2,
        Dacl = 4,
        Sacl = 8,
    }
}
#pragma warning restore 1591
