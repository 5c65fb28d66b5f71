using System;
using System.Collections.Generic;
using System.Text;
using Obnevio.ComponentModel;
using Obnevio.Collections;

namespace Obnevio.Project
{
    /// <summary>
    /// Base class for any implementer of an undoable queue
    /// </summary>
    public abstract class UndoBase : IUndo, IMultiUndo
    {
        /// <summary>
        /// Occurs when the contents of the undo or redo stack change
        /// </summary>
        public event EventHandler ContentsChanged;

        /// <summary>
        /// Initializes a new instance of <see cref="UndoBase"/>
        /// </summary>
        protected UndoBase()
        {
            this.undoStack = new UndoStack();
            this.redoStack = new UndoStack();
            this.undoInProgress = false;
            this.redoInProgress = false;
            // this event is used to proxy the ContentsChanged event from the stacks.
            this.undoStack.ContentsChanged += new NoisyDeque<UndoTransaction>.ContentsChangedEventHandler(UndoStack_ContentsChanged);
            this.redoStack.ContentsChanged += new NoisyDeque<UndoTransaction>.ContentsChangedEventHandler(RedoStack_ContentsChanged);
        }

        /// <summary>
        /// Performs an Undo or Redo and discards any return value
        /// </summary>
        /// <param name="redo">True performs a redo, False performs an Undo</param>
        private void PerformUndoWrapper(bool redo)
        {
            this.PerformUndoWrapper2(redo);
        }

        /// <summary>
        /// Performs an Undo or Redo and returns the name of the undone/redone operation
        /// </summary>
        /// <param name="redo">True performs a redo, False performs an Undo</param>
        /// <returns>The name of the operation that was undone/redone or Null if no undo/redo was possible</returns>
        private string PerformUndoWrapper2(bool redo)
        {
            // The && binds tighter than ||, so this reads as "undo with a non-empty undo stack, or
            // redo with a non-empty redo stack". With nothing to pop the method returns null and
            // no transaction is opened.
            if (!redo && undoStack.Count > 0 || redo && redoStack.Count > 0)
            {
                UndoTransaction transaction;
                if (!redo)
                {
                    // Set the in-progress flag only after popping, so EndTransaction below can
                    // tell where the replayed transaction belongs. During an undo it goes onto the
                    // redo stack.
                    transaction = undoStack.Pop();
                    undoInProgress = true;
                }
                else
                {
                    transaction = redoStack.Pop();
                    redoInProgress = true;
                }
                // Opens a fresh transaction under the popped transaction's name. The inverse
                // actions recorded by PerformUndo through Add collect in it, and EndTransaction
                // files it. This only happens when no outer transaction is open; otherwise
                // BeginTransaction just bumps the counter and the actions join the outer one.
                BeginTransaction(transaction.Name);
                // Derived classes may replace the popped transaction here, since it is passed by
                // ref, so the loop below replays whatever transaction they leave.
                PreProcessTransaction(ref transaction, redo);
                // process the operations
                while (transaction.Count > 0)
                {
                    UndoAction action = transaction.Pop();
                    try
                    {
                        PerformUndo(action, redo);
                    }
                    catch (Exception e)
                    {
                        // A failing action is reported and skipped. The remaining actions still
                        // run, and the transaction is still closed and filed.
                        BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(230, e, new object[] { (redo) ? Resource.UndoError_Redo : Resource.UndoError_Undo, action.Operation }));
                    }
                }
                PostProcessTransaction(redo);
                // This must run while the in-progress flag is still set. After an undo,
                // EndTransaction pushes onto the redo stack. After a redo, the flag is cleared, so
                // the result goes back onto the undo stack and undoDifference rises by one.
                EndTransaction();
                if (!redo)
                {
                    undoInProgress = false;
                }
                else
                {
                    redoInProgress = false;
                }

                // This is the popped transaction's name, not the name of the one filed by
                // EndTransaction. The two match unless PreProcessTransaction replaced it.
                return transaction.Name;
            }
            return null;
        }

        /// <summary>
        /// Performs an undo operation.
        /// </summary>
        /// <param name="action">The <see cref="UndoAction"/> containing the undo operation</param>
        /// <param name="redo">True if this is a redo, false if it is an undo</param>
        /// <remarks>Because this undo system is designed to function where ever undo/redo is needed, we need a
        /// callback to inform any relivant code that an undo operation should be performed.</remarks>
        protected abstract void PerformUndo(UndoAction action, bool redo);

        /// <summary>
        /// Invokes ContentsChanged
        /// </summary>
        private void OnContentsChanged(object sender, EventArgs e)
        {
            if (ContentsChanged != null)
            {
                ContentsChanged(sender, e);
            }
        }

        /// <summary>
        /// Allows derived classes to process a transaction before running an undo/redo sequence
        /// </summary>
        /// <param name="transaction">The transaction to process</param>
        /// <param name="redo">True if this is a redo operation, false if undo</param>
        protected virtual void PreProcessTransaction(ref UndoTransaction transaction, bool redo)
        {
        }

        /// <summary>
        /// Allows derived classes to process a transaction after to running an undo/redo sequence
        /// </summary>
        /// <param name="redo">True if this is a redo operation, false if undo</param>
        protected virtual void PostProcessTransaction(bool redo)
        {
        }

        #region Undo Stuff

        /// <summary>
        /// Performs undo (a single undo)
        /// </summary>
        public void Undo()
        {
            bool undone = CanUndo();
            PerformUndoWrapper2(false);
            // Decremented only when a transaction was undone, so Undo on an empty stack leaves
            // undoDifference as it is.
            if (undone)
            {
                undoDifference--;
            }
        }

        /// <summary>
        /// Performs the specified number of undo's
        /// </summary>
        /// <param name="count">The number of undo's to perform</param>
        /// <returns>An array of string containing the name of the undo'ed operations</returns>
        public string[] Undo(int count)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < count; i++)
            {
                // Each step adds null once the undo stack runs out. With count 3 and one
                // transaction, the result is [name, null, null], and undoDifference drops by 1.
                bool undone = CanUndo();
                names.Add(PerformUndoWrapper2(false));
                if (undone)
                {
                    undoDifference--;
                }
            }
            return names.ToArray();
        }

        /// <summary>
        /// Performs redo (a single redo)
        /// </summary>
        public void Redo()
        {
            // Unlike Undo, this does not touch undoDifference here. The +1 comes from
            // EndTransaction pushing the replayed transaction onto the undo stack.
            PerformUndoWrapper2(true);
        }

        /// <summary>
        /// Performs the specified number of redo's
        /// </summary>
        /// <param name="count">The number of redo's to perform</param>
        /// <returns>An array of string containing the name of the redo'ed operations</returns>
        public string[] Redo(int count)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < count; i++)
            {
                names.Add(PerformUndoWrapper2(true));
            }
            return names.ToArray();
        }

        /// <summary>
        /// Begins an Undo/Redo transaction
        /// </summary>
        public void BeginTransaction()
        {
            BeginTransaction(String.Empty);
        }

        /// <summary>
        /// Begins an Undo/Redo transaction
        /// </summary>
        /// <param name="name">A name for the transaction</param>
        public void BeginTransaction(string name)
        {
            // Nested Begin/End pairs share one transaction. Only the outermost Begin creates it,
            // and only the matching outermost End files it. Inner names are ignored.
            transactionCounter++;
            if (currentTransaction == null)
            {
                currentTransaction = new UndoTransaction(name);
            }
        }

        /// <summary>
        /// Ends an Undo/Redo transaction
        /// </summary>
        public void EndTransaction()
        {
            EndTransaction(String.Empty);
        }

        /// <summary>
        /// Ends an Undo/Redo transaction
        /// </summary>
        /// <param name="name">A name for the Undo/Redo operation</param>
        public void EndTransaction(string name)
        {
            // Ending without a matching Begin takes the counter below zero. From then on it never
            // returns to 0 through this path, and nothing is filed until Reset.
            transactionCounter--;
            if (transactionCounter == 0)
            {
                // only apply the name if we are given one.
                if (!String.IsNullOrEmpty(name))
                {
                    // Only the outermost End can rename the transaction. An empty or null name
                    // keeps the name given at Begin.
                    currentTransaction.Name = name;
                }

                // if we are currently performing an undo operation
                if (undoInProgress)
                {
                    // UndoStack.Push itself drops empty transactions, so an undo that records no
                    // inverse actions leaves nothing to redo.
                    redoStack.Push(currentTransaction);
                }
                // don't record transactions that have no actions!
                else if (currentTransaction.Count > 0)
                {
                    // During a redo, undoInProgress is false, so the re-recorded transaction lands
                    // here. This is what counts the redo in undoDifference.
                    undoStack.Push(currentTransaction);
                    undoDifference++;
                }
                // Cleared even when the transaction was empty and not pushed, so the next Begin
                // starts fresh.
                currentTransaction = null;
            }
        }

        /// <summary>
        /// Cancels the current Undo/Redo transaction
        /// </summary>
        public void CancelTransaction()
        {
            // Discards the whole outer transaction, including actions recorded by enclosing
            // levels, once the count reaches 0. An inner cancel alone discards nothing.
            transactionCounter--;
            if (transactionCounter == 0)
            {
                currentTransaction = null;
            }
        }

        /// <summary>
        /// Adds an operation to the undo stack
        /// </summary>
        /// <param name="operation">The name of the operation</param>
        /// <param name="data">The operation's data</param>
        public void Add(object operation, object data)
        {
            // defer to the other method with no name
            Add(operation, data, String.Empty);
        }

        /// <summary>
        /// Adds an operation to the undo stack
        /// </summary>
        /// <param name="operation">The name of the operation</param>
        /// <param name="data">The operation's data</param>
        /// <param name="transactionName">The name of the transaction</param>
        public void Add(object operation, object data, string transactionName)
        {
            // we need to see if a transaction is in progress (and if not create one!)
            bool cached = false;
            // An Add outside any transaction becomes its own one-action transaction, opened here
            // and closed below.
            if (!IsTransactionInProgress)
            {
                BeginTransaction(transactionName);
                cached = true;
            }
            currentTransaction.Push(new UndoAction(operation, data));
            // if we are not processing a transaction and we add a new operation, the redo
            // stack should be cleared.
            if (!undoInProgress && !redoInProgress)
            {
                // A new edit makes the redo history invalid. Actions recorded while replaying an
                // undo or redo must not wipe it, or redo after undo would become impossible.
                redoStack.Clear();
            }

            // since we began the transaction, we need to end it!
            if (cached)
            {
                EndTransaction();
            }
        }

        /// <summary>
        /// Removes the last undo operation
        /// </summary>
        /// <returns>The removed item</returns>
        public IUndoAction Remove()
        {
            // This only removes from the open transaction. Filed transactions on the undo stack
            // are never touched.
            if (currentTransaction != null)
            {
                return currentTransaction.Pop();
            }
            return null;
        }

        /// <summary>
        /// Returns if there are operations on the undo stack
        /// </summary>
        public bool CanUndo()
        {
            return (undoStack.Count > 0);
        }

        /// <summary>
        /// Returns if there are operations on the redo stack
        /// </summary>
        public bool CanRedo()
        {
            return (redoStack.Count > 0);
        }

        /// <summary>
        /// Returns if a transaction is in progress.
        /// </summary>
        public bool IsTransactionInProgress
        {
            get
            {
                return (currentTransaction != null);
            }
        }

        /// <summary>
        /// Returns if the current stream is the topmost
        /// </summary>
        public bool IsCurrentTransactionTopmost
        {
            get
            {
                // This is true only at the first nesting level. It is false both when no
                // transaction is open (0) and when nested deeper.
                return (transactionCounter == 1);
            }
        }

        /// <summary>
        /// Returns an array of strings containing the transactions in the undo array
        /// </summary>
        public string[] UndoTransactions
        {
            get
            {
                List<string> names = new List<string>();
                // Enumeration starts at the front of the deque, where Push adds, so the most
                // recent transaction comes first.
                foreach (UndoTransaction transaction in undoStack)
                {
                    names.Add(transaction.Name);
                }
                return names.ToArray();
            }
        }

        #endregion

        #region IUndoManager

        /// <summary>
        /// Returns an array of strings containing the transactions in the redo array
        /// </summary>
        public string[] RedoTransactions
        {
            get
            {
                List<string> names = new List<string>();
                foreach (UndoTransaction transaction in redoStack)
                {
                    names.Add(transaction.Name);
                }
                return names.ToArray();
            }
        }

        /// <summary>
        /// Gets if there are any transactions on the undo stack
        /// </summary>
        public bool HasUndoTransactions
        {
            get { return (undoStack.Count > 0);}
        }

        /// <summary>
        /// Gets if there are any transactions on the redo stack
        /// </summary>
        public bool HasRedoTransactions
        {
            get { return (redoStack.Count > 0);}
        }

        /// <summary>
        /// Resets the state of the undo manager, but it will not clear the undo
        /// stack or redo stack
        /// </summary>
        public void ResetState()
        {
            undoDifference = 0;
        }

        /// <summary>
        /// Resets the undo state and frees and clears the undo and redo stacks
        /// </summary>
        public void Reset()
        {
            ResetState();

            // Dispose frees each action's operation and data but leaves the transactions in the
            // deque, so Clear must follow to empty it.
            undoStack.Dispose();
            undoStack.Clear();
            redoStack.Dispose();
            redoStack.Clear();
            undoInProgress = false;
            redoInProgress = false;
            // Forcing the counter back to 0 also recovers from unbalanced Begin/End calls.
            transactionCounter = 0;
            currentTransaction = null;
        }

        /// <summary>
        /// Returns if the document is in its original state
        /// </summary>
        public bool InOriginalState()
        {
            // Original state means no net undos or redos. While an undo replay is mid-transaction,
            // a difference of +1 counts as original, because Undo decrements only after the
            // replay. The -1 case is the matching mid-redo state, before EndTransaction adds one
            // back.
            return (undoDifference == 0 && currentTransaction == null || (undoDifference == 1 && currentTransaction != null && undoInProgress) || (undoDifference == -1 && currentTransaction != null && redoInProgress));
        }

        /// <summary>
        /// Gets if multi-level undo and redo is supported or not.  True if it is supported, false otherwise
        /// </summary>
        public virtual bool AllowMultiUndo
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the next <see cref="IUndoTransaction" /> that will be reversed by <see cref="Undo" /> or <see cref="Redo" /> 
        /// or Null if there is no next <see cref="IUndoTransaction" />.
        /// </summary>
        /// <seealso cref="NextRedo" />
        public IUndoTransaction NextUndo
        {
            get
            {
                if (undoStack.Count > 0)
                {
                    // The front of the deque is the top of the stack: Push adds first and Pop
                    // removes first.
                    return undoStack.PeekFirst();
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the next <see cref="IUndoTransaction" /> that will be redone by <see cref="Redo" /> 
        /// or Null if there is no next <see cref="IUndoTransaction" />.
        /// </summary>
        /// <seealso cref="NextUndo" />
        public IUndoTransaction NextRedo
        {
            get
            {
                if (redoStack.Count > 0)
                {
                    return redoStack.PeekFirst();
                }
                return null;
            }
        }

        #endregion

        #region Event Handlers

        private void UndoStack_ContentsChanged(object sender, EventArgs e)
        {
            OnContentsChanged(sender, e);
        }

        private void RedoStack_ContentsChanged(object sender, EventArgs e)
        {
            OnContentsChanged(sender, e);
        }

        #endregion

        #region Nested Types (UndoAction, UndoTransaction, UndoStack)

        /// <summary>
        /// Stores an undo/redo operation
        /// </summary>
        protected class UndoAction : IUndoAction
        {
            private object operation;
            private object data;

            /// <summary>
            /// Initializes a new instance of <see cref="UndoAction"/>
            /// </summary>
            /// <param name="operation">A description of what the operation is</param>
            /// <param name="data">Any data that the operation needs to restore it</param>
            public UndoAction(object operation, object data)
            {
                this.operation = operation;
                this.data = data;
            }

            /// <summary>
            /// Gets the description of what the operation is
            /// </summary>
            public object Operation
            {
                get { return operation; }
            }

            /// <summary>
            /// Gets the data that is required to restore it
            /// </summary>
            public object Data
            {
                get { return data; }
            }

            /// <summary>
            /// Frees any data the operation may be maintaining.
            /// It is called when we are cleaning up for garbage collection (and shouldn't be called manually)
            /// </summary>
            public void Dispose()
            {
                IDisposable disposable = Operation as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                disposable = Data as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            /// <summary>
            /// Produces a human readable string for the <see cref="UndoAction"/>
            /// </summary>
            /// <returns>A string representation of the object</returns>
            /// <remarks>Primarily used for debugging</remarks>
            public override string ToString()
            {
                if (Operation != null)
                {
                    if (Data != null)
                    {
                        return String.Format("{0}: {1}", Operation, Data);
                    }
                    else
                    {
                        return String.Format("{0}: {1}", Operation, "[No Data]");
                    }
                }
                return base.ToString();
            }
        }

        /// <summary>
        /// Represents an operation that transacts on one or more operations.  This can be combined with another UndoTransaction to create a
        /// complex transaction. It is derived from a <see cref="Stack{T}"/>
        /// </summary>
        protected class UndoTransaction : Stack<UndoAction>, IUndoTransaction
        {
            /// <summary>
            /// Initializes a new instance of <see cref="UndoTransaction"/>
            /// </summary>
            public UndoTransaction()
            {
                // The id comes from a static counter shared by all transactions of all UndoBase
                // instances. It is not thread-safe.
                id = nextId++;
                timestamp = DateTime.Now;
            }

            /// <summary>
            /// Initializes a new instance of <see cref="UndoTransaction"/>
            /// </summary>
            /// <param name="name">The name of the transaction</param>
            public UndoTransaction(string name)
                : this()
            {
                this.name = name;
            }

            /// <summary>
            /// Gets/Sets the name of the transaction
            /// </summary>
            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            /// <summary>
            /// Gets the timestamp of the transaction
            /// </summary>
            public DateTime TimeStamp
            {
                get { return timestamp; }
            }

            /// <summary>
            /// Gets the id of the transaction
            /// </summary>
            public int ID
            {
                get { return id; }
            }

            /// <summary>
            /// Frees any resources being used by each <see cref="UndoAction"/>.
            /// </summary>
            public virtual void Dispose()
            {
                // Disposes the actions but does not remove them, so the transaction keeps its
                // count.
                foreach (UndoAction action in this)
                {
                    action.Dispose();
                }
            }

            /// <summary>
            /// Returns a human readable string for the object.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                foreach (UndoAction action in this)
                {
                    // only add a comma if we already have data
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    if (action.Operation != null)
                    {
                        sb.Append(action.Operation.ToString());
                    }
                }
                return sb.ToString();
            }

            readonly int id;
            readonly DateTime timestamp;
            string name;
            static int nextId;
        }

        /// <summary>
        /// A stack of transactions built on an observable deque (for multi-level undo/redo)
        /// </summary>
        protected class UndoStack : NoisyDeque<UndoTransaction>
        {
            /// <summary> 
            /// The maximum depth of the stack. 
            /// </summary> 
            public int MaxDepth
            {
                get
                {
                    return maxDepth;
                }
                set
                {
                    // A value of 0 or less means unlimited and trims nothing. Setting a smaller
                    // positive depth drops the oldest transactions from the back without disposing
                    // them.
                    if (maxDepth != value)
                    {
                        maxDepth = value;

                        if (maxDepth > 0)
                        {
                            // squelch notifications while we just lost data
                            this.Squelch();
                            while (this.Count > maxDepth)
                                this.RemoveLast();
                            this.Unsquelch();
                        }
                    }
                }
            }

            /// <summary>
            /// Pushes a new item (transaction) if it contains any actions
            /// </summary>
            /// <param name="item">The item to push on the top of the undo/redo queue</param>
            public void Push(UndoTransaction item)
            {
                // Null or empty transactions are silently ignored. Callers that count pushes, such
                // as the undoDifference increment in EndTransaction, must check Count first.
                if (item != null && item.Count > 0)
                {
                    this.AddFirst(item);
                    // past a positive MaxDepth the oldest transactions drop off the back, as when it is set
                    while (maxDepth > 0 && this.Count > maxDepth)
                        this.RemoveLast();
                }
            }

            /// <summary>
            /// Removes the top item off the stack
            /// </summary>
            /// <returns>The topmost UndoBase.UndoTransaction</returns>
            public UndoTransaction Pop()
            {
                return RemoveFirst();
            }

            /// <summary>
            /// Frees all items on the stack as a result of a Dispose()
            /// </summary>
            public virtual void Dispose()
            {
                foreach (UndoTransaction item in this)
                {
                    item.Dispose();
                }
            }


            /// <summary> 
            /// <para>Tracks the maximum depth of the stack</para> 
            /// <note>Defaults to -1 (unlimited)</note> 
            /// </summary> 
            private int maxDepth = -1;
        }

        #endregion

        #region Data Members

        private UndoStack undoStack;
        private UndoStack redoStack;

        private bool undoInProgress;
        private bool redoInProgress;

        private UndoTransaction currentTransaction;
        private int transactionCounter;

        // tracking the difference between the undo and redo stacks lets us know
        // where we are in the undos, so we can make the determination if we're at the
        // original document state.
        private int undoDifference;

        #endregion
    }
}
