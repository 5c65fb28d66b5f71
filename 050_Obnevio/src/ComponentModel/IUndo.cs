using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.Project;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Defines the methods and properties for an undo stack.
    /// </summary>
    /// <remarks>
    /// An undo stack is a series of actions that can be reverted (see <see cref="IUndo.Undo"/>).  It may
    /// also keep a redo stack, which is actions that have been undone, but can be redone using <see cref="IUndo.Redo"/>.
    /// </remarks>
    public interface IUndo
    {
        /// <summary>
        /// Begins a new undo transaction.
        /// </summary>
        /// <remarks>
        /// All the actions added to the undo stack will be grouped as a single transaction
        /// until <see cref="IUndo.EndTransaction"/> is called.
        /// </remarks>
        void BeginTransaction();
        /// <summary>
        /// Begins a new undo transaction and sets the name of the transaction.
        /// </summary>
        /// <remarks>
        /// All the actions added to the undo stack will be grouped as a single transaction
        /// until <see cref="IUndo.EndTransaction(System.String)"/> is called.
        /// </remarks>
        void BeginTransaction(string name);
        /// <summary>
        /// Ends an undo transaction.
        /// </summary>
        /// <remarks>
        /// The transaction will be added to the top of the undo stack.  If more
        /// operations are added to the stack, they will be grouped as a new transaction
        /// until <see cref="IUndo.EndTransaction"/> is called.
        /// </remarks>
        void EndTransaction();
        /// <summary>
        /// Ends an undo transaction, and gives the transaction a name or overrides the previous name that was supplied.
        /// </summary>
        /// <param name="name">The name of the transaction.</param>
        void EndTransaction(string name);
        /// <summary>
        /// Cancels the current undo transaction, without adding it to the stack.
        /// </summary>
        void CancelTransaction();
        /// <summary>
        /// Adds an operation to the top of the stack.
        /// </summary>
        /// <param name="operation">The operation which was used to modify the data.</param>
        /// <param name="data">Data used to revert the action.</param>
        void Add(object operation, object data);
        /// <summary>
        /// Adds an operation to the top of the stack, and sets the transaction name.
        /// </summary>
        /// <param name="operation">The operation which was used to modify the data.</param>
        /// <param name="data">Data needed to revert the action.</param>
        /// <param name="transactionName"></param>
        void Add(object operation, object data, string transactionName);

        /// <summary>
        /// Determines whether there is an undo transaction.
        /// </summary>
        /// <returns></returns>
        bool CanUndo();
        /// <summary>
        /// Determines whether there is a redo transaction.
        /// </summary>
        /// <returns></returns>
        bool CanRedo();

        /// <summary>
        /// Performs an undo operation on the last transaction in the stack.
        /// </summary>
        void Undo();
        /// <summary>
        /// Performs a redo operation on the last transaction on the redo stack.
        /// </summary>
        void Redo();
        /// <summary>
        /// Deletes the undo and redo stacks.
        /// </summary>
        void Reset();
        /// <summary>
        /// Marks this moment as the original state.
        /// </summary>
        void ResetState();
        /// <summary>
        /// Determines whether the operation has undone everything until ResetState.
        /// </summary>
        /// <returns></returns>
        bool InOriginalState();

        /// <summary>
        /// Indicates whether a transaction is currently being recorded.
        /// </summary>
        bool IsTransactionInProgress { get; }

        /// <summary>
        /// Indicates whether the current, in-progress is the one tht will be added to the stack at the top.
        /// </summary>
        bool IsCurrentTransactionTopmost { get; }

        /// <summary>
        /// Returns the next undo transaction, without actually removing it from the stack.
        /// </summary>
        IUndoTransaction NextUndo { get; }
        /// <summary>
        /// Returns the next redo transaction, without actually removing it from the stack.
        /// </summary>
        IUndoTransaction NextRedo { get; }
    }

    /// <summary>
    /// Represents a single modification to an object that can be undone.
    /// </summary>
    public interface IUndoAction
    {
        /// <summary>
        /// Operation which was used to modify the data.
        /// </summary>
        object Operation { get; }
        /// <summary>
        /// Data used to revert this action.
        /// </summary>
        object Data { get; }
    }

    /// <summary>
    /// Represents a single modification to an object that can be undone that was originally in scope.
    /// </summary>
    /// <typeparam name="T">Type of object that the undo modifications were on.</typeparam>
    public interface IUndoAction<T> : IUndoAction
    {
        /// <summary>
        /// Operation which was used to modify the data.
        /// </summary>
        new T Operation { get; }
    }

    /// <summary>
    /// Represents a single undo transaction that consists of one or more undo modifications.
    /// </summary>
    public interface IUndoTransaction
    {
        /// <summary>
        /// Display name for the undo transaction.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// When this transaction was created.
        /// </summary>
        DateTime TimeStamp { get; }
        /// <summary>
        /// Internal transaction ID.
        /// </summary>
        int ID { get; }
    }

    /// <summary>
    /// Represents a single undo transaction that consists of one or more undo modifications that were originally in scope.
    /// </summary>
    /// <typeparam name="T">Type of object that the undo modifications were on.</typeparam>
    public interface IUndoTransaction<T> : IUndoTransaction
    {
        /// <summary>
        /// The stack of actions in this transaction.
        /// </summary>
        Stack<IUndoAction<T>> Actions { get; }
    }

    /// <summary>
    /// Defines the methods and properties for an undo stack.
    /// </summary>
    /// <typeparam name="T">Object type for the undo operations.</typeparam>
    /// <remarks>
    /// An undo stack is a series of actions that can be reverted (see <see cref="IUndo.Undo"/>).  It may
    /// also keep a redo stack, which is actions that have been undone, but can be redone using <see cref="IUndo.Redo"/>.
    /// </remarks>
    public interface IUndo<T> : IUndo
    {
        /// <summary>
        /// Gets and sets the maximum depth of transactions to record.
        /// </summary>
        int MaximumTransactionCount { get; set; }

        /// <summary>
        /// The current (in-progress) transaction.  Null if no transaction is in progress.
        /// </summary>
        IUndoTransaction<T> CurrentTransaction { get; }

        /// <summary>
        /// Indicates whether the undo stack is currently executing a transaction.
        /// </summary>
        bool IsDoingUndoRedo { get; }

        /// <summary>
        /// Adds an operation to the top of the stack.
        /// </summary>
        /// <param name="operation">The operation which was used to modify the data.</param>
        /// <param name="data">Data used to revert the action.</param>
        void Add<Y>(T operation, Y data);

        /// <summary>
        /// Adds an operation to the top of the stack, and sets the transaction name.
        /// </summary>
        /// <param name="operation">The operation which was used to modify the data.</param>
        /// <param name="data">Data needed to revert the action.</param>
        /// <param name="transactionName">Display name of the transaction containing this action.</param>
        void Add<Y>(T operation, Y data, string transactionName);

        /// <summary>
        /// Registers a function that can be used to revert this action.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="handler"></param>
        /// <typeparam name="Y"></typeparam>
        void Register<Y>(T action, UndoHandler<Y> handler);

        /// <summary>
        /// Removes a handler for this action.
        /// </summary>
        /// <param name="action"></param>
        void Unregister(T action);

        /// <summary>
        /// Removes a handler for this action.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="handler"></param>
        /// <typeparam name="Y"></typeparam>
        void Unregister<Y>(T action, UndoHandler<Y> handler);
    }
}
