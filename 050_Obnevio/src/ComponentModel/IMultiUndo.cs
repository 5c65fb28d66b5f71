namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Interface implemented by classes that have undo/redo support.
    /// </summary>
    /// <remarks>
    /// <para>
    /// An implementation of the interface should create one or more <see cref="FixedTransaction" /> or <see
    /// cref="VariableTransaction" /> objects instances. The methods of this class add descriptive information about
    /// customizations of the object to select transaction.
    /// </para>
    /// 
    /// </remarks>
    public interface IMultiUndo
    {
        /// <summary>Undo the specified number of transactions.</summary>
        /// <param name="count">Number of transactions to undo</param>
        ///         <returns>
        /// Descriptions of the undone transactions.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown if attempting to undo more than the number of transactions in the undo list.
        /// </exception>
        string[] Undo(int count);

        /// <summary>Redo the specified number of transactions.</summary>
        /// <returns>
        /// Descriptions of the redone transactions.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown if attempting to redo more than the number of transactions in the redo list.
        /// </exception>
        /// <param name="count">Number of transactions to redo</param>
        string[] Redo(int count);

        /// <summary>Gets a list of descriptions of transactions in the undo stack.</summary>
        /// <value>List of strings containing descriptions of transactions in the undo stack.</value>
        string[] UndoTransactions { get; }

        /// <summary>Gets a list of descriptions of transactions in the redo stack.</summary>
        /// <value>List of strings containing descriptions of transactions in the redo stack.</value>
        string[] RedoTransactions { get; }

        /// <summary>
        /// Gets a value indicating whether there are transactions in the undo stack.
        /// </summary>
        /// <value>
        /// Returns <b>true</b> if there are any transactions in the undo stack.
        /// </value>
        bool HasUndoTransactions { get; }

        /// <summary>
        /// Gets a value indicating whether there are transactions in the redo stack.
        /// </summary>
        /// <value>
        /// Returns <b>true</b> if there are any transactions in the redo stack.
        /// </value>
        bool HasRedoTransactions { get; }

        /// <summary>
        /// Gets a value indicating whether or not the current object allows multiple undos
        /// </summary>
        /// <value>
        /// Returns <b>true</b> if multiple undos are allowed.
        /// </value>
        bool AllowMultiUndo { get; }
    }
}
