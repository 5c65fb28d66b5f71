using System;

namespace Obnevio.OfficePlugin.Common.Event
{
    /// <summary>
    /// Event arguments passed to OutlookItemImported event of the PluginBase class.
    /// </summary>
    public sealed class OutlookItemImpirtedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating a process Id of Office Integration Service
        /// </summary>
        public int? ClientProcessId { get; set; }
    }
}
