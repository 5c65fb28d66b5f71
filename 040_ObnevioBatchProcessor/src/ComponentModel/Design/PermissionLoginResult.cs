using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// The result returned by the Obnevio permission login.
    /// </summary>
    public class PermissionLoginResult
    {
        /// <summary>
        /// Returns true if the Obnevio session has been user-interaction-required but user cancels the operation in the UI.
        /// </summary>
        public bool Canceled
        { get; set; }
    }
}
