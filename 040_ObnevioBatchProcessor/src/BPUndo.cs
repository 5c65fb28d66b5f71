using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Manages both global and item-specific undo systems for Batch Processor.
    /// </summary>
    public class BPUndo : IBPUndo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BPUndo()
        {
            // Cached once so every item lookup passes the same callback.
            this.callback = new ThreadSafeDictionary<string, IUndo<string>>.DefaultValueCallback(GetDefaultValue);
        }

        #region Properties

        /// <summary>
        /// Gets the undo system for global operation.
        /// </summary>
        public virtual IUndo<string> GlobalUndo
        {
            get
            {
                return globalUndo;
            }
        }

        /// <summary>
        /// Gets the undo system for the current item; null if there is no current item.
        /// </summary>
        public virtual IUndo<string> CurrentItemUndo
        {
            get
            {
                // dynamically resolve the current item undo system.
                if (BPManager.Instance.CurrentItem != null)
                {
                    // Looking up the current item's undo system creates one if the item has none
                    // yet.
                    return this[BPManager.Instance.CurrentItem.Key];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of transactions available to globla undo system.
        /// </summary>
        /// <seealso cref="Obnevio.Project.UndoSystem{T}.MaximumTransactionCount"/>
        public virtual int MaximumGlobalTransactions
        {
            get
            {
                // Passed straight to the global undo system; it is not cached here.
                return globalUndo.MaximumTransactionCount;
            }
            set
            {
                globalUndo.MaximumTransactionCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of transactions available to each item undo system.
        /// </summary>
        /// <seealso cref="Obnevio.Project.UndoSystem{T}.MaximumTransactionCount"/>
        public virtual int MaximumItemTransactions
        {
            get
            {
                return maxItemTransactionCount;
            }
            set
            {
                // The new limit is applied to every existing item undo system, and through
                // CreateNewItemUndo to new ones as well.
                if (maxItemTransactionCount != value)
                {
                    maxItemTransactionCount = value;

                    // update existing undo systems
                    foreach (KeyValuePair<string, IUndo<string>> pair in itemUndos)
                    {
                        pair.Value.MaximumTransactionCount = maxItemTransactionCount;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the undo system specific to a session item specified by its key.
        /// </summary>
        public virtual IUndo<string> this[string key]
        {
            get
            {
                // A missing key creates and stores a new item undo system through the callback
                // rather than returning null.
                return itemUndos.GetValue(key, this.callback);
            }
        }

        /// <summary>
        /// Gets the undo system specific to the session item.
        /// </summary>
        public virtual IUndo<string> this[ISessionItem item]
        {
            get
            {
                // Only a null item gives null; any other item gets an undo system, which is
                // created if missing.
                if (item != null)
                {
                    return itemUndos.GetValue(item.Key, this.callback);
                }
                return null;
            }
        }
        #endregion

        #region Methods for item-specific undo operation

        /// <summary>
        /// Removes the item-specific undo system.
        /// </summary>
        /// <param name="key">Key of the item whose undo system to be removed.</param>
        public virtual void RemoveItemUndo(string key)
        {
            // remove the existing item undo system.
            itemUndos.Remove(key);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Acts as a default member for a dictionary.
        /// </summary>
        private IUndo<string> GetDefaultValue(string key)
        {
            return CreateNewItemUndo();
        }

        /// <summary>
        /// Creates a new item undo system - that can be overriden by a derived class.
        /// </summary>
        /// <returns>A new item undo system.</returns>
        protected virtual IUndo<string> CreateNewItemUndo()
        {
            BPItemUndo undo = new BPItemUndo();
            // assign the default maximum item transactions
            ((IUndo<string>)undo).MaximumTransactionCount = this.maxItemTransactionCount;
            return undo;
        }

        #endregion

        #region Private members

        private IUndo<string> globalUndo = new BPGlobalUndo();
        private ThreadSafeDictionary<string, IUndo<string>> itemUndos = new ThreadSafeDictionary<string, IUndo<string>>();
        private ThreadSafeDictionary<string, IUndo<string>>.DefaultValueCallback callback;

        /// <summary>
        /// The starting per-item limit until a caller sets MaximumItemTransactions.
        /// </summary>
        private int maxItemTransactionCount = -1;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes undo systems.
        /// </summary>
        public void Dispose()
        {
            // Resets the histories but keeps the entries, so the item keys are still in the
            // dictionary afterwards.
            globalUndo.Reset();

            foreach (KeyValuePair<string, IUndo<string>> pair in itemUndos)
            {
                pair.Value.Reset();
            }
        }

        #endregion
    }

}
