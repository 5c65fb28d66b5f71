namespace Obnevio.ComponentModel
{
    /// <summary>Provides access to the next undo and redo transactions.</summary>
    public interface ISupportUndoPeeking
    {
        /// <summary>Gets the Undo transaction at the top of the stack.</summary>
        string NextUndoTransaction { get; }

        /// <summary>Gets the Redo transaction at the top of the stack.</summary>
        string NextRedoTransaction { get; }
    }
}
