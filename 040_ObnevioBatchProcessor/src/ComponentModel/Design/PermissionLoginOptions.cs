using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// A class contains all the options customized by developer that are related to a Obnevio permission login.
    /// </summary>
    public class PermissionLoginOptions
    {
        /// <summary>
        /// Create an option class for a Obnevio permission login.
        /// </summary>
        public PermissionLoginOptions()
        { }
    }
}
