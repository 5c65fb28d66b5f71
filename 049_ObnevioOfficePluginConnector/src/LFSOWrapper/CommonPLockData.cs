using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents toolkits data model for locking entry
    /// </summary>
    public sealed class CommonPLockData
    {
        /// <summary>
        /// Gets or sets lock date time.
        /// </summary>
        /// <value>Locking date time</value>
        public DateTime LockDateTime
        {
            // DateTime.MinValue until assigned.
            get;
            set;
        }
    }
}
