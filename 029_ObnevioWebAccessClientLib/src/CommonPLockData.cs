/*
 * Holds the date and time of a lock.
 */
using System;

namespace Obnevio.WebAccess.ClientLib
{
    public sealed class CommonPLockData
    {
        public DateTime LockDateTime { get; set; }
    }
}
