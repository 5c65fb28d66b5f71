using Obnevio.Project;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// default global undo system for Batch Processor.
    /// </summary>
    public class BPGlobalUndo : UndoSystem<string>
    {
        /// <summary>
        /// Default constructor without thread safety.
        /// </summary>
        public BPGlobalUndo()
            : base(false)
        {
        }
    }
}
