using System;
using System.Collections.Generic;
using Obnevio.ComponentModel;

namespace Obnevio.Project
{
    /// <summary>
    /// An undo system whose operations are values of T. Each operation has a registered
    /// handler; undoing or redoing an action calls the handler of its operation with the
    /// action's data, and the handler records the reverse action through Add.
    /// </summary>
    public class UndoSystem<T> : UndoBase, IUndo<T>
    {
        private readonly Dictionary<T, Delegate> handlers = new Dictionary<T, Delegate>();
        private readonly bool allowMultiUndo;
        private int maximumTransactionCount = -1;
        private bool doingUndoRedo;

        public UndoSystem(bool allowMultiUndo)
        {
            this.allowMultiUndo = allowMultiUndo;
        }

        public override bool AllowMultiUndo
        {
            get { return allowMultiUndo; }
        }

        /// <summary>
        /// The largest number of transactions to keep; -1 for no limit. UndoBase keeps its
        /// stacks to itself, so the value is held here for the callers that read it back.
        /// </summary>
        public int MaximumTransactionCount
        {
            get { return maximumTransactionCount; }
            set { maximumTransactionCount = value; }
        }

        /// <summary>
        /// UndoBase keeps the open transaction to itself; none is handed out.
        /// </summary>
        public IUndoTransaction<T> CurrentTransaction
        {
            get { return null; }
        }

        public bool IsDoingUndoRedo
        {
            get { return doingUndoRedo; }
        }

        public void Add<Y>(T operation, Y data)
        {
            Add((object)operation, (object)data);
        }

        public void Add<Y>(T operation, Y data, string transactionName)
        {
            Add((object)operation, (object)data, transactionName);
        }

        public void Register<Y>(T action, UndoHandler<Y> handler)
        {
            handlers[action] = handler;
        }

        public void Unregister(T action)
        {
            handlers.Remove(action);
        }

        public void Unregister<Y>(T action, UndoHandler<Y> handler)
        {
            Delegate registered;
            if (handlers.TryGetValue(action, out registered) && Equals(registered, handler))
            {
                handlers.Remove(action);
            }
        }

        protected override void PreProcessTransaction(ref UndoTransaction transaction, bool redo)
        {
            doingUndoRedo = true;
            base.PreProcessTransaction(ref transaction, redo);
        }

        protected override void PostProcessTransaction(bool redo)
        {
            base.PostProcessTransaction(redo);
            doingUndoRedo = false;
        }

        /// <summary>
        /// Calls the handler registered for the action's operation with its data; an operation
        /// with no handler is skipped.
        /// </summary>
        protected override void PerformUndo(UndoAction action, bool redo)
        {
            Delegate handler;
            if (action.Operation is T && handlers.TryGetValue((T)action.Operation, out handler))
            {
                try
                {
                    handler.DynamicInvoke(action.Data);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    throw e.InnerException;
                }
            }
        }
    }
}
