using Obnevio.QuickFields.Scripting;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields;

namespace Obnevio.QuickFields.Scripting.Runtime
{
    /// <summary>
    /// Represents a thing you can use to tell the next script command to process a message.
    /// </summary>
    public class ScriptMessageProcessor
    {

        /// <summary>
        /// Does nothing, so the environment passed in is not kept.
        /// </summary>
        internal void SetEnvironment(ScriptingEnvironment env)
        {
        }
    }
}
