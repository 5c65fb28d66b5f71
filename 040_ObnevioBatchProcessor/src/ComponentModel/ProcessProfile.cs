using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;

using Obnevio.Project;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.Serialization;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Runtime;


namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents a named collection of processes.  
    /// </summary>
    [BPItemAttribute(AdminItem = true)]
    [Designer(typeof(ProcessProfileDesigner), typeof(BPItemDesigner))]
    [SRBitmap("ProcessProfile")]
    [StandardCommandSupport(SupportDelete=true, SupportRename=true, SupportPaste=true, SupportCopy=true, SupportCut=true)]
    [WizardIgnore(true)]
    public class ProcessProfile :
        IList<ProcessProxy>, ICompositeTreeItem, IEnumerable<ISessionItem>, ISessionXmlSerialize, ILfSerializable, INamedItem
    {
        /// <summary>
        /// Null until set or loaded from XML.
        /// </summary>
        private string name;
        private bool isPublic;
        private ISessionItem parent;
        //SampleImage can be used to store and manage the the sample image used when testing or previewing the profile tasks.
        private SampleImage sampleImage;

        #region IList<ProcessProxy> Members

        /// <summary>
        /// Ordered steps of the profile; order here is the saved and displayed order.
        /// </summary>
        private List<ProcessProxy> innerList = new List<ProcessProxy>();


        #region Public and Internal Methods

        public void AddNewProcess(ProcessProxy process)
        {
            this.Add(process);
            // The hook fires after Add has parented the process, giving the adding-and-notifying
            // path that plain Add skips.
            this.OnItemAdded(process);
        }

        public void InsertNewProcess(int index, ProcessProxy process)
        {
            this.Insert(index, process);
            // Same as AddNewProcess, but notifies with the insert position.
            this.OnItemInserted(index, process);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Access the processes contained by this profile.
        /// </summary>
        [Browsable(false)]
        public ICompositeTreeItem Processes
        {
            get { return this; }
        }

        /// <summary>
        /// Dictate if the profile is visible only to the administrator.
        /// </summary>
        [Browsable(false)]
        public bool IsPublic
        {
            get { return this.isPublic; }
            set { this.isPublic = value; }
        }

        ISessionItem ICompositeTreeItem.this[int index]
        {
            get { return this[index]; }
        }

        IEnumerable<ISessionItem> ICompositeTreeItem.Children
        {
            get { return this; }
        }

        [Browsable(false)]
        public int Count
        {
            get { return this.innerList.Count; }
        }


        [Browsable(false)]
        int ICompositeTreeItem.ChildCount
        {
            get { return this.Count; }
        }

        public int IndexOf(ISessionItem child)
        {
            return this.IndexOf(child as ProcessProxy);
        }

        [Browsable(false)]
        public ProcessProxy this[int index]
        {
            get { return this.innerList[index]; }
            set
            {
                this.innerList[index] = value;
                // The new value is parented after storing; the replaced proxy keeps its Parent.
                value.Parent = this;    //ensure parented
            }
        }

        #endregion

        /// <summary>
        /// Get or set the name of the profile
        /// </summary>
        [SortableAttribute(1)]
        [SRDisplayName("ProcessProfileDisplayName")]
        [EditPanelDisplayOptions(TitleBorderOnly = false, Border = 0)]
        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Only a real change triggers BPManager.UpdateItem, so assigning the same name is
                // free.
                if (this.name != value)
                {
                    this.name = value;
                    BPManager.UpdateItem(this);
                }
            }
        }

        /// <summary>
        /// Returns true if this item can be renamed
        /// </summary>
        [Browsable(false)]
        public bool CanRename
        {
            get { return true; }
        }

        /// <summary>
        /// Get the name of the profile's collection element in the session file.
        /// Inheriting class should override this property to return their own
        /// collection name (so that the session files don't contain the default name of Processes)
        /// </summary>
        [Browsable(false)]
        public virtual string ProcessCollectionName
        {
            get { return this.collectionName; }
            set { this.collectionName = value; }
        }
        #endregion

        #region ISessionXmlSerialize Members

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            //defer to derived instance
            this.OnWriteProfileXml(writer, provider);
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            //defer to derived instance
            this.OnReadProfileXml(reader, version, provider);
        }

        #endregion

        /// <summary>
        /// Inheriting class can override this method to write out instance-specfic data,
        /// but it should always call base.OnWriteProfileXml() as well.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected virtual void OnWriteProfileXml(XmlWriter writer, IServiceProvider provider)
        {
            // The outer element is the runtime type name, so a subclass writes its own wrapper and
            // OnReadProfileXml expects the same name back.
            string profileName = this.GetType().Name;

            writer.WriteStartElement(profileName);
            writer.WriteStartElement("ProcessProfile"); //write out the ProcessProfile element because ReadXml() expects it
            writer.WriteAttributeString("Name", this.Name);
            // The collection element uses ProcessCollectionName, default "Processes".
            writer.WriteStartElement(this.ProcessCollectionName);

            foreach (ProcessProxy proxy in this)
            {
                SessionSerializeHelper.WriteObject(proxy, writer, provider);
            }

            writer.WriteEndElement();

            // Extra properties from subclasses go after </ProcessProfile> but inside the
            // type-named wrapper, which is where the reader calls the matching hook.
            writer.WriteEndElement(); //ProcessProfile

            //allow inheriting class to hook in here
            this.OnWriteProfileXmlProperties(writer, provider);

            writer.WriteEndElement();//ProcessProfile Name.
        }

        ///override if you want to write aditional XML properties.
        protected virtual void OnWriteProfileXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
        }

        protected virtual void OnReadProfileXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            string profileName = this.GetType().Name;

            // If the current node is not the type-named wrapper, nothing is read except a trailing
            // end element.
            if (reader.Name == profileName)
            {
                reader.Read(); //move past the ProcessProfile Element

                //Bug:43031 Although there's always a subnode Processes under ProcessProfile,  don't check if
                //the file is well formed or not.
                if (reader.Name == "ProcessProfile" && reader.NodeType != XmlNodeType.EndElement)
                {
                    // Name goes through the setter, so loading calls BPManager.UpdateItem.
                    this.Name = reader.GetAttribute("Name");
                    reader.Read();
                    // The collection element is read when named ProcessCollectionName or the
                    // default "Processes".
                    if ((reader.Name == this.ProcessCollectionName) || (reader.Name == "Processes"))//BugID:50811
                    {
                        bool emptyCollection = reader.IsEmptyElement;
                        if (emptyCollection)
                        {
                            reader.Read(); //move past the empty CollectionName node
                        }
                        else if ((reader.Name == this.ProcessCollectionName) || (reader.Name == "Processes"))
                        {
                            reader.Read(); //move past the CollectionName node
                            List<ProcessProxy> list = new List<ProcessProxy>();
                            // Loaded proxies are appended to any existing steps without Add, so no
                            // OnItemAdded fires while loading; their parent is passed as this.
                            SessionSerializeHelper.ReadDynamicList<ProcessProxy>(this, list, "Process", reader, version, provider, ReflectType.ProcessProxy);
                            this.innerList.AddRange(list);
                        }
                        if (!emptyCollection && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement(); //the Processes node
                        }

                    }

                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement(); //the ProcessCollection node
                    }

                }

                // Each end-element check consumes one closing tag only if the reader sits on one,
                // tolerating files where a level is missing.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.ReadEndElement(); //the ProcessProfile node
                }

                //allow inheriting class to hook in here
                this.OnReadProfileXmlProperties(reader, version, provider);
            }
            // Runs even when the wrapper did not match, so it may consume the enclosing Personal
            // or Public end tag.
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement(); //the Personal/Public node
            }
        }

        ///override if you're reading aditional XML properties.
        protected virtual void OnReadProfileXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
        }

        /// <summary>
        /// This a helper method to parent and item for saving purposes
        /// </summary>
        /// <param name="item">Identifies the process item.</param>
        protected void SetItemParent(ISessionItem item)
        {
            // Null items are stored but left unparented.
            if (item != null)
            {
                item.Parent = this; //item is now parented.
            }
        }

        public void Add(ProcessProxy item)
        {
            this.innerList.Add(item);
            this.SetItemParent(item);
        }

        public void Insert(int index, ProcessProxy item)
        {
            this.innerList.Insert(index, item);
            this.SetItemParent(item);
        }

        /// <summary>
        /// Removing first shifts later indices down by one: moving the item at 1 to index 3 in a
        /// 5-item list puts it after the old item 4. An index past the shortened list throws after
        /// the item was already removed.
        /// </summary>
        public void Move(ProcessProxy item, int index)
        {
            this.innerList.Remove(item);
            this.innerList.Insert(index, item);
            this.OnItemMoved(index, item);
        }

        public int IndexOf(ProcessProxy item)
        {
            return this.innerList.IndexOf(item);
        }

        public void RemoveAt(int index)
        {
            // Raises no OnItemRemoved, unlike Remove.
            this.innerList.RemoveAt(index);
        }

        /// <summary>
        /// Unused here; renames a proxy until unique within this profile. With "Scan" and "Scan
        /// (1)" taken it yields "Scan (2)".
        /// </summary>
        private void CheckItemName(ISessionItem item)
        {
            //BUG:39584
            ProcessProxy proxy = item as ProcessProxy;
            string appendText = "";
            int i = 0;
            string defaultName = proxy.Name;
            string newName = proxy.Name;
            ProcessProxy conflictProxy = null;
            // A match with the proxy itself ends the loop, so an unchanged name keeps no suffix.
            while (CheckProcessListForDuplicateName((this.innerList), newName, out conflictProxy)
                && conflictProxy != proxy) //because editing and renaming single, doesn't need to rename to itself, which will give 1 as its append name.
            {
                appendText = String.Format("{0} ({1})", defaultName, ++i);
                newName = appendText;
            }

            proxy.Name = newName;

            if (i != 0)
            {
                BPManager.UpdateItem(item);
            }

        }


        /// <summary>
        /// Used to check the process for a duplicate name within the ProcessProfile.
        /// </summary>
        /// <param name="list">Identifies the list of ProcessProxy components we're checking for duplicate name.</param>
        /// <param name="name">Identifies the name of the given process.</param>
        /// <param name="conflictProxy">Identifies the process proxy that conflicts</param>
        /// <returns>Returns true if there is a conflict with the given name.</returns>
        public static bool CheckProcessListForDuplicateName(List<ProcessProxy> list, string name, out ProcessProxy conflictProxy)
        {
            // Returns the first proxy with that exact, case-sensitive name.
            conflictProxy = null;
            foreach (ProcessProxy proxy in list)
            {
                if (proxy.Name == name)
                {
                    conflictProxy = proxy;
                    return true;
                }
            }

            return false;
        }

        #region ICollection<ProcessProxy> Members

        /// <summary>
        /// Remove all the processes from this profile.
        /// </summary>
        public void Clear()
        {
            this.innerList.Clear();
        }

        public bool Contains(ProcessProxy item)
        {
            return this.innerList.Contains(item);
        }

        public void CopyTo(ProcessProxy[] array, int arrayIndex)
        {
            this.innerList.CopyTo(array, arrayIndex);
        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(ProcessProxy item)
        {
            bool ret = this.innerList.Remove(item);

            if (ret)
            {
                this.OnItemRemoved(item);
            }

            return ret;
        }

        #endregion

        #region IEnumerable<IProcess> Members


        IEnumerator<ISessionItem> IEnumerable<ISessionItem>.GetEnumerator()
        {
            // Exposes the proxies to the tree as ISessionItem.
            return new SessionItemEnumerator<ProcessProxy>(this.innerList);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable<ProcessProxy> Members

        /// <summary>
        /// Returns an enumerator that enumerates through the list of items in this collection
        /// </summary>
        public IEnumerator<ProcessProxy> GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        #endregion

        #region ISessionItem Members


        public string Key
        {
            // A new GUID per instance, so copies and reloaded profiles get fresh keys unless one
            // is assigned.
            get { return this.key; }
            set { this.key = value; }
        }

        SessionItemType ISessionItem.ItemType
        {
            get { return SessionItemType.ProcessProfile; }
        }

        ISessionItem ISessionItem.Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        #endregion


        /// <summary>
        /// Gets or sets the sample image used when testing or previewing the profile tasks.
        /// </summary>
        [DesignerVisible(false)]
        [Browsable(false)]
        public SampleImage SampleImage
        {
            get
            {
                // Built lazily from the external Sample.tif, Sample.txt and Sample.loc resource
                // files on first access.
                if (this.sampleImage == null)
                {
                    string image = Cultures.FindExternalResourceFile("Sample.tif");
                    string ocr = Cultures.FindExternalResourceFile("Sample.txt");
                    string status = Cultures.FindExternalResourceFile("Sample.loc");

                    this.sampleImage = new SampleImage(image, ocr, status, true);
                    // The number is forced to 1 so the preview shows the sample image.
                    this.sampleImage.SampleImageNumber = 1; //make this so that the sample image is displayed.
                }
                return this.sampleImage;
            }
            set
            {
                this.sampleImage = value;
                if (this.sampleImage != null)
                {
                    // Assigned images get the same forced number; null is stored, and the next
                    // read rebuilds the default.
                    this.sampleImage.SampleImageNumber = 1;
                }
            }
        }

        private string collectionName = "Processes";

        #region Private members and Pseudo IProcessProfi

        private string key = Guid.NewGuid().ToString();

        /// <summary>
        /// Raised by a item when an ISessionItem has been added to it.
        /// </summary>
        /// <param name="item"></param>
        protected virtual void OnItemAdded(ProcessProxy item)
        {
        }

        /// <summary>
        /// Raised by a item when an ISessionItem has been removed from it.
        /// </summary>
        /// <param name="item"></param>
        protected virtual void OnItemRemoved(ProcessProxy item)
        {
        }

        /// <summary>
        /// Raised by a item when an ISessionItem has been inserted to it.
        /// </summary>
        /// <param name="index">Identifies the insert position</param>
        /// <param name="item"></param>
        protected virtual void OnItemInserted(int index, ProcessProxy item)
        {
        }

        /// <summary>
        /// Raised by a item when an ISessionItem has been moved within r.
        /// </summary>
        /// <param name="index">Identifies the new index of the item that has been moved</param>
        /// <param name="item"></param>
        protected virtual void OnItemMoved(int index, ProcessProxy item)
        {
        }
        #endregion
    }
}
