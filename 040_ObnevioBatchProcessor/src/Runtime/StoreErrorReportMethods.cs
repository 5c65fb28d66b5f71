using System;
using System.Windows.Forms;


namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Store functionalities
    /// </summary>
    [Flags]
    public enum StoreErrorReportMethods
    {
        /// <summary>
        /// Use message box to show the storage error.
        /// </summary>
        MessageBox = 1,

        /// <summary>
        /// Use process result to show the storage error.
        /// </summary>
        ProcessResults = 2,

        /// <summary>
        /// Use error log to show the storage error.
        /// </summary>
        ErrorLog = 4,
    }


}
