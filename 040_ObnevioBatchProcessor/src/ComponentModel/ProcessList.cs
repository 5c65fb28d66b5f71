using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Collection of Process
    /// </summary>
    [SRDisplayName("ProcessList_Name")]
    [StandardCommandSupport(SupportDelete = true, SupportPaste = true)]
    [Obnevio.ComponentModel.WizardIgnore(true)]
    public class ProcessList : IList<ProcessProxy>, ICompositeTreeItem, ISessionXmlSerialize, ISupportTokens, IProcessPropertyChanged
    {
        /// <summary>
        /// Steps in run order; the order matters because GetAvailableTokens returns only the tokens
        /// of steps placed before a given step.
        /// </summary>
        private List<ProcessProxy> innerList = new List<ProcessProxy>();
        private IProcessFactory processFactory;
        /// <summary>
        /// Random key set per instance; ISessionItem.Key can replace it, so it is not fixed for the
        /// object's lifetime.
        /// </summary>
        private string treeKey = Guid.NewGuid().ToString();
        private bool temporary = false;
        [NonSerialized]
        private WeakReference parent;

        public bool ContainsOcrProcess()
        {
            foreach (ProcessProxy proc in this)
            {
                if (proc.IsOcrProcess)
                {
                    return true;
                }
            }
            return false;
        }

        private string name;
        private bool enabled = true;

        public ProcessList()
        {
        }

        /// <param name="name">The name of the list (for example "PostProcesses").</param>
        public ProcessList(string name)
        {
            this.name = name;
        }

        /// <summary>Gets the name the list was created with.</summary>
        [System.ComponentModel.Browsable(false)]
        public string Name
        {
            get { return name; }
        }

        /// <summary>Gets or sets whether the processes of the list run.</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>Gets the item that holds this list.</summary>
        [System.ComponentModel.Browsable(false)]
        public ISessionItem Parent
        {
            get { return ((ISessionItem)this).Parent; }
        }

        /// <summary>Gets the kinds of process this list takes (checked when a process is dropped on it).</summary>
        public virtual Design.ProcessCategoryTypes SupportedProcessTypes => Design.ProcessCategoryTypes.Processes;

        #region IProcessFactory Members

        [System.ComponentModel.Browsable(false)]
        public IProcessFactory Factory
        {
            get
            {
                if (processFactory == null)
                {
                    // Created lazily on first read, so Factory never returns null unless it was
                    // set to null and read in the same moment; a null set is replaced again on the
                    // next get.
                    processFactory = new Obnevio.BatchProcessor.Runtime.DefaultProcessFactory();
                }
                return processFactory;
            }
            set
            {
                this.processFactory = value;
            }
        }

        #endregion

        #region IStorable 成员

        /// <summary>
        /// observer temporay info
        /// </summary>
        public bool IsTemporary
        {
            get { return temporary; }
            set { temporary = value; }
        }

        #endregion

        #region ICompositeTreeItem 成员

        IEnumerable<ISessionItem> ICompositeTreeItem.Children
        {
            get
            {
                List<ISessionItem> outList = new List<ISessionItem>();
                foreach (ProcessProxy proc in innerList)
                {
                    outList.Add(proc);
                }
                return outList;
            }
        }

        [System.ComponentModel.Browsable(false)]
        int ICompositeTreeItem.ChildCount
        {
            get { return this.Count; }
        }

        #endregion

        #region ISessionItem 成员

        string ISessionItem.Key
        {
            get { return treeKey; }
            set { treeKey = value; }
        }

        SessionItemType ISessionItem.ItemType
        {
            get { return SessionItemType.ProcessCollection; }
        }

        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        protected virtual SessionItemType ItemType
        {
            get { return SessionItemType.ProcessCollection; }
        }

        ISessionItem ISessionItem.Parent
        {
            get
            {
                if (parent != null && parent.IsAlive)
                {
                    return (ISessionItem)parent.Target;
                }
                return null;
            }
            set
            {
                parent = new WeakReference((ISessionItem)value);
            }
        }

        #endregion

        #region IList<ProcessProxy> Members

        public int IndexOf(ProcessProxy item)
        {
            return innerList.IndexOf(item);
        }

        public int IndexOf(ISessionItem item)
        {
            // Cast throws InvalidCastException for an item that is not a ProcessProxy, rather than
            // returning -1.
            return innerList.IndexOf((ProcessProxy)item);
        }

        /// <summary>
        /// Parent is set before CheckItemName so a renamed item can already reach this list through
        /// OnPropertyChanged.
        /// </summary>
        public void Insert(int index, ProcessProxy item)
        {
            item.Parent = this;
            innerList.Insert(index, item);
            // Runs after the insert, so the duplicate check sees the whole list; the item itself
            // is skipped by reference.
            CheckItemName(item);
            OnProcessAdded(new ProcessAddedEventArgs(this, item));
        }

        public void RemoveAt(int index)
        {
            // Captured before removal so the event can report both the item and the slot it held.
            ProcessProxy removedItem = innerList[index];
            innerList.RemoveAt(index);
            OnProcessRemoved(new ProcessRemovedEventArgs(this, removedItem, index));
        }

        /// <summary>
        /// Gets and Sets the items.
        /// </summary>
        /// <param name="index">The index of the process proxy in this <see cref="ProcessList"/>.</param>
        [System.ComponentModel.Browsable(false)]
        public ProcessProxy this[int index]
        {
            get
            {
                return innerList[index];
            }
            set
            {
                // Replaces the item without setting Parent, checking the name or raising any
                // event.
                innerList[index] = value;
            }
        }

        /// <summary>
        /// Gets or sets the item in the section with the specified key.
        /// </summary>
        /// <param name="key">The string key of the <see cref="ProcessProxy"/>.</param>
        /// <returns>A <see cref="ProcessProxy"/> object.</returns>
        [System.ComponentModel.Browsable(false)]
        public ProcessProxy this[string key]
        {
            get
            {
                // Linear scan by Key; returns the first match, or null when no item has that key.
                IEnumerator<ProcessProxy> enumerator = this.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ProcessProxy proc = enumerator.Current as ProcessProxy;
                    if (proc != null && proc.Key == key)
                    {
                        return proc;
                    }
                }
                return null;
            }
        }
        #endregion

        #region ICollection<ProcessProxy> Members

        public void Add(ProcessProxy item)
        {
            item.Parent = this;
            innerList.Add(item);
            CheckItemName(item);
            OnProcessAdded(new ProcessAddedEventArgs(this, item));
        }

        /// <summary>
        /// Bulk form of Add: raises one restored event for the batch instead of one added event per
        /// item.
        /// </summary>
        public void RestoreItems(ProcessProxy[] items)
        {
            foreach (ProcessProxy proc in items)
            {
                proc.Parent = this;
                innerList.Add(proc);
                CheckItemName(proc);
            }
            OnProcessesRestored(new ProcessEventArgs(this));
        }

        

        /// <summary>
        /// Makes the name unique by appending a counter, e.g. a second "Scan" becomes "Scan (1)", a
        /// third "Scan (2)"; each candidate is rechecked, so an existing "Scan (1)" pushes the new
        /// one to "Scan (2)".
        /// </summary>
        private void CheckItemName(ISessionItem item)
        {
            // Throws NullReferenceException on the next line if the item is not a ProcessProxy.
            ProcessProxy newProc = item as ProcessProxy;
            // check item name duplicated or not
            int count = 0;
            string oldName = newProc.Name;
            string newName = newProc.Name;
            ProcessProxy foundProxy = null;
            while (CheckProcessListForDuplicateName(this, newName, newProc, out foundProxy))
            {
                // Only reached when the conflict is the item itself; the helper already skips it,
                // so this leaves the loop without renaming.
                if (foundProxy == newProc)
                {
                    //it's the same proc
                    break;
                }
                newName = string.Format("{0} ({1})", oldName, ++count);
            }
            // Assigned even when unchanged; the Name setter raises no change when the value is
            // equal.
            newProc.Name = newName;
            if (count != 0)
            {
                // need to update the items name, in the event a render needs the tokens updated.
                Obnevio.BatchProcessor.BPManager.UpdateItem(item);
            }
        }

        /// <summary>
        /// Checks a <see cref="ProcessList"/> for a the provided name.
        /// </summary>
        /// <param name="list">The <see cref="ProcessList"/> to search.</param>
        /// <param name="name">The name to search for in <paramref name="list"/> if found </param>
        /// <returns></returns>
        public static bool CheckProcessListForDuplicateName(ProcessList list, string name)
        {
            ProcessProxy foundProcessProxy;
            return CheckProcessListForDuplicateName(list, name, null, out foundProcessProxy);
        }

        /// <summary>
        /// Checks a <see cref="ProcessList"/> for a <see cref="ProcessProxy"/> with the provided name.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="name"></param>
        /// <param name="newProxy"></param>
        /// <param name="conflictProxy">The conflicting <see cref="ProcessProxy"/> that has the same name as <paramref name="newProxy"/></param>
        /// <returns></returns>
        public static bool CheckProcessListForDuplicateName(ProcessList list, string name, ProcessProxy newProxy, out ProcessProxy conflictProxy)
        {
            conflictProxy = null;
            foreach (var item in list)
            {
                // Compared by reference, so a different proxy with the same name still counts as a
                // conflict.
                if (newProxy != item)
                {
                    //it's not the same proc
                    if (item.Name == name)
                    {
                        conflictProxy = item;
                        return true;
                    }
                }
            }
            return false;
        }

        public void Clear()
        {
            // Copied first so the cleared event can still hand out the removed items.
            ProcessProxy[] removedItems = innerList.ToArray();
            innerList.Clear();
            OnProcessesCleared(new ProcessesClearedEventArgs(this, removedItems));
        }

        public bool Contains(ProcessProxy item)
        {
            return innerList.Contains(item);
        }

        public void CopyTo(ProcessProxy[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        [System.ComponentModel.Browsable(false)]
        public int Count
        {
            get { return innerList.Count; }
        }

        /// <summary>The number of enabled processes in the list.</summary>
        [System.ComponentModel.Browsable(false)]
        public int EnabledCount
        {
            get { return innerList.FindAll(p => p.Enabled).Count; }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(ProcessProxy item)
        {
            // Index is read before removal; it is -1 when the item was not in the list, and the
            // removed event is raised even then.
            int index = IndexOf(item);
            bool success = innerList.Remove(item);
            OnProcessRemoved(new ProcessRemovedEventArgs(this, item, index));
            return success;
        }
        #endregion

        #region IEnumerable<ProcessProxy> 成员

        public IEnumerator<ProcessProxy> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return innerList.GetEnumerator();
        }
        #endregion

        #region ICompositeTreeItem Members

        ISessionItem ICompositeTreeItem.this[int index]
        {
            get
            {
                return this[index];
            }
        }

        #endregion

        #region ISessionXmlSerialize Members

        /// <summary>
        /// save to session file
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        public virtual void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Processes");
            Obnevio.BatchProcessor.SessionSerializeHelper.WriteList(this.innerList, writer, provider);
            writer.WriteEndElement();
        }

        /// <summary>
        /// load from session file
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        public virtual void ReadXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            // Items read here go straight into the inner list: no Parent, name check or event,
            // unlike Add.
            if (reader.Name == "Processes")
            {
                reader.Read();
                List<ProcessProxy> readList = new List<ProcessProxy>();
                Obnevio.BatchProcessor.SessionSerializeHelper.ReadDynamicList(this, readList, "Process", reader, version, provider,
                    ReflectType.ProcessProxy);
                innerList.AddRange(readList);
            }
            // Consumes the closing tag so the reader rests on the next sibling for the caller.
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }

        #endregion

        #region ISupportTokens Members

        public event TokenNameChangedEventHandler TokenNameChanged;

        public event TokenDeletedEventHandler TokenRemoved;

        /// <summary>
        /// Gets the batch processor tokens that are visible outside the scope of the object. 
        /// </summary>
        /// <returns>Strongly-typed user-visible tokens</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<Token> GetTokens()
        {
            List<Token> tokens = new List<Token>();
            foreach (ProcessProxy proc in this)
            {
                if (proc is ISupportTokens)
                {
                    tokens.AddRange(((ISupportTokens)proc).GetTokens());
                }
            }
            return tokens.AsReadOnly();
        }

        /// <summary>
        /// Gets the batch processor tokens that are visible to the designate the process proxy. 
        /// </summary>
        /// <param name="currentItemKey">the current processProxy's key </param>
        /// <returns>Strongly-typed user-visible tokens</returns>
        /// <summary>
        /// Gets the tokens of all the processes of the list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Token> GetAvailableTokens()
        {
            return GetAvailableTokens((string)null);
        }

        /// <summary>
        /// Creates the temporary list that processes are copied into to be tested.
        /// </summary>
        public static ProcessList CreateTestProcessList()
        {
            ProcessList testList = new ProcessList();
            testList.IsTemporary = true;
            return testList;
        }

        /// <summary>
        /// Writes the list's processes for the engine, in list order in one process group.
        /// </summary>
        public virtual void Publish(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            if (Count > 0)
            {
                writer.WriteStartElement("Processes");
                writer.WriteStartElement("ProcessGroup");
                foreach (ProcessProxy proc in this)
                    if (proc.ShouldPublish)
                        proc.Publish(writer, provider);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Gets whether an enabled process of the list changes the image (its type is marked
        /// with <see cref="Design.ProcessContextAttribute.ModifyImage"/>).
        /// </summary>
        protected bool CheckImageModifiedAttributes()
        {
            foreach (ProcessProxy proc in this)
            {
                if (!proc.Enabled)
                    continue;
                foreach (Design.ProcessContextAttribute context in proc.GetType().GetCustomAttributes(typeof(Design.ProcessContextAttribute), true))
                {
                    if (context.ModifyImage)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a process into the open process group, opening one first when none is open
        /// (or a new one when <paramref name="newGroup"/> is set); returns whether a group is open.
        /// </summary>
        protected bool PublishProcess(System.Xml.XmlWriter writer, IServiceProvider provider, bool groupOpen, IBPPublisher publisher, bool newGroup)
        {
            if (newGroup && groupOpen)
            {
                writer.WriteEndElement();
                groupOpen = false;
            }
            if (!groupOpen)
            {
                writer.WriteStartElement("ProcessGroup");
                groupOpen = true;
            }
            publisher.Publish(writer, provider);
            return groupOpen;
        }

        public virtual System.Collections.ObjectModel.ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
        {
            List<Token> tokens = new List<Token>();
            foreach (ProcessProxy proc in this)
            {
                // Stops at the requesting step, so a step sees only tokens of steps before it,
                // never its own or later ones; an unknown key yields every step's tokens.
                if (proc.Key == currentItemKey)
                {
                    break;
                }
                if (proc is ISupportTokens)
                {
                    tokens.AddRange(((ISupportTokens)proc).GetTokens());
                }
            }
            return tokens.AsReadOnly();
        }

        #endregion

        #region IProcessPropertyChanged Members

        void IProcessPropertyChanged.OnProcessPropertyChanged(ProcessPropertyChangedEventArgs e)
        {
            this.OnProcessChanged(e);
        }

        #endregion

        #region Events

        protected virtual void OnProcessAdded(ProcessAddedEventArgs e)
        {
        }

        protected virtual void OnProcessRemoved(ProcessRemovedEventArgs e)
        {
        }

        protected virtual void OnProcessChanged(ProcessPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnProcessesCleared(ProcessesClearedEventArgs e)
        {
        }

        protected virtual void OnProcessesRestored(ProcessEventArgs e)
        {
        }

        #endregion
    }
}
