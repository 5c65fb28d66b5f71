using Obnevio.Project;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// default item-specific undo system for Batch Processor.
    /// </summary>
    public class BPItemUndo : UndoSystem<string>
    {
        /// <summary>
        /// Default constructor without thread safety.
        /// </summary>
        public BPItemUndo()
            : base(false)
        {
        }
    }
}
