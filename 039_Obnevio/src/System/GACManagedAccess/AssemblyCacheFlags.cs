/*
 * Declares one internal flag value, GAC, equal to 2.
 */
using System;

namespace System.GACManagedAccess
{
    [Flags]
    internal enum AssemblyCacheFlags
    {
        GAC = 2
    }
}
