/*
 * Records undo entries for adding, removing and moving processes in a ProcessList or in a
 * ProcessProxy's local processes, and replays them when undone. The HandleOnChild methods build
 * undo data that keeps item keys, not references, and resolves them through BPManager's ItemFinder
 * only when read. Between BeginTransaction and EndTransaction, adds and removes are gathered into
 * static lists and pushed as one array entry whose name carries TransactionPrefix.
 * RegisterUndoHandlers must first bind the single and batch handlers on the session's global undo.
 * All state is static, so every list shares one open transaction.
 */
using System;
using Obnevio.BatchProcessor.Runtime;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Provides a designer for the process list
    /// </summary>
    public class ProcessListDesigner
    {
        /// <summary>
        /// Holds the prefixed operation name of the latest add gathered in a transaction;
        /// EndTransaction uses it as the batch entry's name, and it is not cleared afterwards.
        /// </summary>
        private static string processesAddedOperation;

        /// <summary>
        /// Same as processesAddedOperation, for removals gathered in a transaction.
        /// </summary>
        private static string processesRemovedOperation;

        /// <summary>
        /// The five handler delegates are created once and handed to RegisterUndoHandlers; the two
        /// array handlers serve transaction batches.
        /// </summary>
        static UndoHandler<ProcessAddedUndoData> processAddedHandler = ProcessListDesigner.UndoProcessAdded;

        static UndoHandler<ProcessRemovedUndoData> processRemovedHandler = ProcessListDesigner.UndoProcessRemoved;

        static UndoHandler<ProcessMovedUndoData> processMovedHandler = ProcessListDesigner.UndoProcessMoved;

        static UndoHandler<ProcessAddedUndoData[]> processesAddedHandler = ProcessListDesigner.UndoProcessesAdded;

        static UndoHandler<ProcessRemovedUndoData[]> processesRemovedHandler = ProcessListDesigner.UndoProcessesRemoved;

       

        /// <summary>
        /// Both lists are non-null only between BeginTransaction and EndTransaction, which is
        /// exactly what IsTransacting tests.
        /// </summary>
        static List<ProcessAddedUndoData> processesAddedData;
        static List<ProcessRemovedUndoData> processesRemovedData;

        /// <summary>
        /// One shared theme instance, returned by CustomTheme to every caller.
        /// </summary>
        static ConfigurationTheme theme = new ConfigurationTheme();

        #region Internal data

        /// <summary>
        /// Base class for the undo data in designing the process list
        /// </summary>
        public abstract class ProcessListUndoData
        {
            /// <summary>
            /// Only the parent's key is kept, so the parent is found again at undo time even if its
            /// object was replaced in the session.
            /// </summary>
            string processListKey;

            /// <summary>
            /// Constructor
            /// </summary>
            public ProcessListUndoData(ISessionItem parent)
            {
                this.processListKey = parent.Key;
            }

            /// <summary>
            /// Gets the parent process for this object. This must be a session item of a ProcessProxy or ProcessList
            /// </summary>
            public ISessionItem ProcessParent
            {
                get
                {
                    // Returns null when the key no longer resolves or resolves to an item that is
                    // neither a ProcessList nor a ProcessProxy.
                    ISessionItem parent = BPManager.Instance.ItemFinder.FindItem(this.processListKey);
                    if (parent is ProcessList || parent is ProcessProxy)
                        return parent;
                    else
                        return null;
                }
            }
        }

        /// <summary>
        /// Undo data for when a process is added to the process list
        /// </summary>
        public class ProcessAddedUndoData : ProcessListUndoData
        {
            string processKey;

            /// <summary>
            /// Constructor
            /// </summary>
            public ProcessAddedUndoData(ISessionItem parent, ProcessProxy process)
                : base(parent)
            {
                this.processKey = process.Key;
            }

            /// <summary>
            /// Gets the process associated with the change
            /// </summary>
            public ProcessProxy Process
            {
                // Searches in three steps: the parent ProcessList by key, then the parent proxy's
                // local processes, then the whole session through ItemFinder; the last step also
                // covers a null parent.
                get
                {
                    if (this.ProcessParent is ProcessList)
                    {
                        ProcessList list = (ProcessList)this.ProcessParent;
                        if (list[this.processKey] != null)
                            return list[this.processKey];
                    }
                    else if(this.ProcessParent is ProcessProxy)
                    {
                        ProcessProxy localProcess = ((ProcessProxy)this.ProcessParent).LocalProcesses.FindProcessByKey(this.processKey);
                        if (localProcess != null)
                            return localProcess;
                    }
                    return BPManager.Instance.ItemFinder.FindItem(this.processKey) as ProcessProxy;
                }
            }
        }

        /// <summary>
        /// Undo date for when a process is removed from the process list
        /// </summary>
        public class ProcessRemovedUndoData
        {
            /// <summary>
            /// A full snapshot of a removed process, with its properties and its local processes as
            /// nested entries, so it can be rebuilt by CreateProcessProxy after the original is
            /// gone.
            /// </summary>
            Type type;
            bool wasRestored;
            string key;
            string name;
            int index;
            string parentKey;
            Dictionary<String, Object> properties;
            List<ProcessRemovedUndoData> localProcesses;
            bool isTemporary;

            /// <summary>
            /// Constructor
            /// </summary>
            public ProcessRemovedUndoData(Type type, string key, string name, int index, ISessionItem parent, Dictionary<String, Object> properties, List<ProcessRemovedUndoData> localProcesses, bool isTemporary)
            {
                this.type = type;
                this.key = key;
                this.name = name;
                this.index = index;
                // A null parent leaves parentKey null, and Parent then returns null without a
                // lookup.
                if (parent != null)
                    this.parentKey = parent.Key;
                this.properties = properties;
                this.localProcesses = localProcesses;
                this.isTemporary = isTemporary;
            }

            /// <summary>
            /// Gets the type of the removed process
            /// </summary>
            public Type Type
            {
                get { return type; }
            }

            /// <summary>
            /// Gets the key of the removed process
            /// </summary>
            public string Key
            {
                get { return key; }
            }

            /// <summary>
            /// Gets the name of the removed process
            /// </summary>
            public string Name
            {
                get { return name; }
            }

            /// <summary>
            /// Gets the index of the removed process
            /// </summary>
            public int Index
            {
                get { return index; }
            }

            /// <summary>
            /// Gets the parent of the removed process
            /// </summary>
            public ISessionItem Parent
            {
                get
                {
                    if (parentKey != null)
                        return BPManager.Instance.ItemFinder.FindItem(parentKey);
                    else
                        return null;
                }
            }

            /// <summary>
            /// Gets the properties of the removed process
            /// </summary>
            public Dictionary<string, object> Properties
            {
                get { return properties; }
            }

            /// <summary>
            /// Gets the local processes of the removed process
            /// </summary>
            public List<ProcessRemovedUndoData> LocalProcesses
            {
                get { return localProcesses; }
            }

            /// <summary>
            /// Gets whether the removed process was restored by this undo data
            /// </summary>
            internal bool WasRestored
            {
                // Set by CreateProcessProxy as soon as a rebuild is tried, before it is known
                // whether the instance could be created.
                get { return this.wasRestored; }
                set { this.wasRestored = value; }
            }

            /// <summary>
            /// Gets whether this was flagged as a temporary process to be deleted when finished processing
            /// </summary>
            public bool IsTemporary
            {
                get { return this.isTemporary; }
            }

            /// <summary>
            /// Creates a new process proxy from its undo data
            /// </summary>
            public static ProcessProxy CreateProcessProxy(ProcessRemovedUndoData data)
            {
                // Rebuilds the proxy and, recursively, its local processes; returns null when the
                // type cannot be created, for example when it has no public parameterless
                // constructor.
                ProcessProxy proxy = null;
                data.WasRestored = true;
                try
                {
                    proxy = (ProcessProxy)Activator.CreateInstance(data.Type);
                }
                catch
                {
                    return null;
                }

                // Key, name and temporary flag are restored before properties, so the rebuilt item
                // keeps the removed item's identity and can be found by key by later undo entries.
                proxy.Key = data.Key;
                proxy.Name = data.Name;
                proxy.IsTemporary = data.IsTemporary;

                foreach (KeyValuePair<String, Object> property in data.Properties)
                    proxy.SetProperty(property.Key, property.Value);

                // One options object is reused for every child; only SuggestedIndex changes per
                // child, and SelectAfterAdd is off so restoring children does not move the
                // selection.
                AddItemOptions options = new AddItemOptions();
                options.SelectAfterAdd = false;
                options.FlagForSave = true;

                foreach (ProcessRemovedUndoData rm in data.LocalProcesses)
                {
                    // Children are rebuilt depth first; each child's own local processes are
                    // attached inside this recursive call before it is added here.
                    ProcessProxy child = CreateProcessProxy(rm);
                    options.SuggestedIndex = rm.Index;
                    BPManager.Instance.ItemProcessor.AddItem(proxy, child, options);
                }
                return proxy;
            }

            /// <summary>
            /// Gets the properties from the proxy object
            /// </summary>
            public static Dictionary<string, object> GetProperties(ProcessProxy proxy)
            {
                // Copies each property by name; if GetPropertyNames yields a name twice, the first
                // value is kept and the repeat is skipped.
                Dictionary<string, object> properties = new Dictionary<string, object>();
                foreach (string key in proxy.GetPropertyNames())
                {
                    if (!properties.ContainsKey(key))
                        properties.Add(key, proxy.GetProperty(key));
                }
                return properties;
            }

            /// <summary>
            /// Gets the local process data
            /// </summary>
            public static List<ProcessRemovedUndoData> GetLocalProcesses(ProcessProxy proxy)
            {
                List<ProcessRemovedUndoData> locals = new List<ProcessRemovedUndoData>();
                // The loop counter is stored as Index, so each child is later restored at the
                // position it had in LocalProcesses, for example the third local process gets
                // Index 2.
                for (int i = 0; i < proxy.LocalProcesses.Count; ++i)
                {
                    ProcessProxy local = proxy.LocalProcesses[i];
                    Dictionary<string, object> localProperties = GetProperties(local);
                    List<ProcessRemovedUndoData> localLocalProcesses = GetLocalProcesses(local);

                    locals.Add(new ProcessRemovedUndoData(local.GetType(), local.Key, local.Name, i, local,
                        localProperties, localLocalProcesses, local.IsTemporary));
                }
                return locals;
            }
        }

        /// <summary>
        /// Undo data for when a process was moved
        /// </summary>
        public class ProcessMovedUndoData : ProcessAddedUndoData
        {
            /// <summary>
            /// The index the process had before the move, used by UndoProcessMoved to put it back.
            /// </summary>
            int index;

            /// <summary>
            /// Constructor
            /// </summary>
            public ProcessMovedUndoData(ISessionItem parent, ProcessProxy process, int index)
                : base(parent, process)
            {
                this.index = index;
            }

            /// <summary>
            /// Gets the index of the moved proxy
            /// </summary>
            public int Index
            {
                get { return this.index; }
            }
        }
        #endregion Internal data

        /// <summary>
        /// Gets whether this theme supports custom theming
        /// </summary>
        public static bool SupportCustomTheme
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the common theme used
        /// </summary>
        public static BPTheme CustomTheme
        {
            get { return theme; }
        }

        #region Transaction helpers
        /// <summary>
        /// Gets whether this process list is transacting or not
        /// </summary>
        static bool IsTransacting
        {
            // Either list being non-null means BeginTransaction ran and EndTransaction has not yet
            // cleared it.
            get { return ((processesAddedData != null) || (processesRemovedData != null)); }
        }

        internal static string TransactionPrefix
        {
            // Prepended to operation names for batch entries; RegisterUndoHandlers registers the
            // array handlers under the same prefixed keys.
            get { return "[Transaction] "; }
        }

        /// <summary>
        /// Starts gathering; calling it again while a transaction is open discards the items
        /// gathered so far.
        /// </summary>
        internal static void BeginTransaction()
        {
            processesAddedData = new List<ProcessAddedUndoData>();
            processesRemovedData = new List<ProcessRemovedUndoData>();
        }

        /// <summary>
        /// Must follow BeginTransaction, since it reads both lists without a null check. At most
        /// one entry is recorded: the added batch when it has items, otherwise the removed batch;
        /// nothing is recorded when both are empty.
        /// </summary>
        internal static void EndTransaction()
        {
            if (processesAddedData.Count > 0)
                UndoManager.Add<ProcessAddedUndoData []>(processesAddedOperation, processesAddedData.ToArray());
            else if (processesRemovedData.Count > 0)
                UndoManager.Add<ProcessRemovedUndoData []>(processesRemovedOperation, processesRemovedData.ToArray());

            processesAddedData = null;
            processesRemovedData = null;
        }

        #endregion Transaction helpers

        static IUndo<String> UndoManager
        {
            // Null when there is no current session or the session has no undo manager; the
            // handlers then skip all undo recording.
            get { return BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.UndoManager != null ? BPManager.Instance.CurrentSession.UndoManager.GlobalUndo : null; }
        }

        #region Design events
        internal static void HandleOnChildAdded(ISessionItem processList, ISessionItem child, string operation)
        {
            if (UndoManager != null)
            {
                // Outside a transaction each add becomes its own undo entry under the given
                // operation name.
                ProcessAddedUndoData data = new ProcessAddedUndoData(processList, (ProcessProxy)child);
                if (IsTransacting)
                {
                    processesAddedOperation = TransactionPrefix + operation;
                    processesAddedData.Add(data);
                }
                else
                    UndoManager.Add<ProcessAddedUndoData>(operation, data);
            }
        }

        internal static void HandleOnChildRemoved(ISessionItem processList, ISessionItem child, int previousIndex, string operation)
        {
            // Outside a transaction a neighbour is selected after the removal. With three items
            // and index 2 removed, two remain and 2 is not less than 2, so the last item, at index
            // 1, is selected; removing index 0 selects the item now at index 0. Index -1 or an
            // emptied collection selects the parent itself.
            if (!IsTransacting)
            {
                // A ProcessList is used as the collection directly; for a ProcessProxy parent its
                // LocalProcesses are used instead.
                IList<ProcessProxy> collection = processList as ProcessList;
                if (processList is ProcessProxy)
                    collection = ((ProcessProxy)processList).LocalProcesses;

                if (previousIndex != -1 && collection.Count > 0)
                {
                    if (previousIndex >= collection.Count)
                        BPManager.SelectItem(collection[collection.Count - 1]);
                    else
                        BPManager.SelectItem(collection[previousIndex]);
                }
                else
                    BPManager.SelectItem(processList);
            }
            else if (child is BaseTreeItemImpl && (child as BaseTreeItemImpl).IsSelected)
                    BPManager.SelectItem(processList);

            if (UndoManager != null)
            {
                ProcessProxy childProcess = child as ProcessProxy;
                // Properties and local processes are read from the removed child here, while it is
                // still intact, so the snapshot can rebuild it.
                Dictionary<string, object> properties = ProcessRemovedUndoData.GetProperties(childProcess);
                List<ProcessRemovedUndoData> localProcesses = ProcessRemovedUndoData.GetLocalProcesses(childProcess);

                ProcessRemovedUndoData data = new ProcessRemovedUndoData(childProcess.GetType(), child.Key, childProcess.Name,
                    previousIndex, processList, properties, localProcesses, childProcess.IsTemporary);

                if (IsTransacting)
                {
                    processesRemovedOperation = TransactionPrefix + operation;
                    processesRemovedData.Add(data);
                }
                else
                    UndoManager.Add<ProcessRemovedUndoData>(operation, data);
            }
        }

        /// <summary>
        /// Moves are always recorded as single entries; they are not gathered into transactions.
        /// </summary>
        internal static void HandleOnChildMoved(ISessionItem processList, ISessionItem child, int previousIndex, string operation)
        {
            if (UndoManager != null)
            {
                ProcessProxy childProcess = child as ProcessProxy;

                ProcessMovedUndoData data = new ProcessMovedUndoData(processList, childProcess, previousIndex);

                UndoManager.Add<ProcessMovedUndoData>(operation, data);
            }
            // Only when the property viewer supports the extended interface and the child is an
            // identification condition is its designer asked to refresh which identification
            // properties are shown.
            if (BPManager.Instance.PropertyViewer is IPropertyViewerEx && child is ProcessProxy && child is Conditions.IIdentificationCondition)
            {
                ProcessDesigner designer = BPItemDesigner.CreateItemDesigner(child) as ProcessDesigner;
                if (designer != null)
                    designer.RefreshIdentificationPropertyVisibility();
            }
        }

        internal static void HandleOnChildMoved(ISessionItem processList, ISessionItem child, ISessionItem previousParent, int previousIndex, string operation)
        {
            // Records the move against the previous parent, so undo moves the process back into
            // the list it came from.
            ProcessListDesigner.HandleOnChildMoved(previousParent, child, previousIndex, operation);
        }
        #endregion Design events

        #region Undo events
        /// <summary>
        /// Registers the three single-entry handlers under the given keys and the two batch
        /// handlers under the same keys with TransactionPrefix; does nothing when there is no undo
        /// manager yet.
        /// </summary>
        internal static void RegisterUndoHandlers(string addedKey, string movedKey, string removedKey)
        {
            if (UndoManager != null)
            {
                UndoManager.Register<ProcessAddedUndoData>(addedKey, processAddedHandler);
                UndoManager.Register<ProcessRemovedUndoData>(removedKey, processRemovedHandler);
                UndoManager.Register<ProcessMovedUndoData>(movedKey, processMovedHandler);

                UndoManager.Register<ProcessAddedUndoData []>(TransactionPrefix + addedKey, processesAddedHandler);
                UndoManager.Register<ProcessRemovedUndoData []>(TransactionPrefix + removedKey, processesRemovedHandler);
            }
        }

        internal static void UnregisterUndoHandlers(string addedKey, string movedKey, string removedKey)
        {
        }

        internal static void UndoProcessAdded(ProcessAddedUndoData data)
        {
            // Both the process and its parent are read before deletion, so the parent can still be
            // selected once the process is gone.
            ProcessProxy process = data.Process;
            ISessionItem processParent = data.ProcessParent;

            BPManager.Instance.ItemProcessor.DeleteItem(process);
            BPManager.Instance.ItemProcessor.SelectItem(processParent);
        }

        internal static void UndoProcessRemoved(ProcessRemovedUndoData data)
        {
            // A null proxy means the removed type could not be recreated; the entry is then
            // dropped without adding anything.
            ProcessProxy proxy = ProcessRemovedUndoData.CreateProcessProxy(data);
            if (proxy != null)
            {
                // Inserts at the index recorded when the process was removed, under the parent
                // found again by key.
                BPManager.Instance.ItemProcessor.AddItem(data.Parent, proxy, data.Index);
                BPManager.Instance.ItemProcessor.SelectItem(proxy);
            }
        }

        internal static void UndoProcessMoved(ProcessMovedUndoData data)
        {
            // Puts the process back under the recorded parent at the index it had before the move,
            // then selects and refreshes it.
            BPManager.Instance.ItemProcessor.MoveItem(data.Process, data.ProcessParent, data.Index);
            BPManager.Instance.ItemProcessor.SelectItem(data.Process);
            BPManager.Instance.ItemProcessor.UpdateItem(data.Process);
        }

        internal static void UndoProcessesAdded(ProcessAddedUndoData [] data)
        {
            // Deletions run inside a transaction, so remove notifications raised while deleting
            // are gathered and recorded by EndTransaction as one batch entry rather than one per
            // process.
            ProcessListDesigner.BeginTransaction();
            for(int i = 0; i < data.Length; i++)
            {
                ProcessProxy process = data[i].Process;
                ISessionItem processParent = data[i].ProcessParent;

                BPManager.Instance.ItemProcessor.DeleteItem(process);
            }
            // After all deletions the parent of the first entry is selected; an empty array
            // selects nothing.
            if (data.Length > 0)
                BPManager.Instance.ItemProcessor.SelectItem(data[0].ProcessParent);
            ProcessListDesigner.EndTransaction();
        }

        internal static void UndoProcessesRemoved(ProcessRemovedUndoData [] data)
        {
            ProcessListDesigner.BeginTransaction();
            for (int i = 0; i < data.Length; ++i)
            {
                // Entries whose type cannot be recreated are skipped; the rest are restored in
                // array order, each at its own recorded index.
                ProcessProxy proxy = ProcessRemovedUndoData.CreateProcessProxy(data[i]);
                if (proxy != null)
                {
                    AddItemOptions options = new AddItemOptions();
                    options.SelectAfterAdd = false;
                    // Selection is suppressed per item and set once after the loop, to the parent
                    // of the first entry.
                    options.SuggestedIndex = data[i].Index;
                    options.FlagForSave = true;
                    BPManager.Instance.ItemProcessor.AddItem(data[i].Parent, proxy, options);
                }
            }
            if (data.Length > 0)
                BPManager.Instance.ItemProcessor.SelectItem(data[0].Parent);
            ProcessListDesigner.EndTransaction();
        }
        #endregion Undo event
    }
}
