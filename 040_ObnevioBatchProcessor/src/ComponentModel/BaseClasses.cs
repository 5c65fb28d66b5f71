/*
 * Defines event-argument carriers for engine, item-creation, message, value-change, status, page
 * and document notifications, plus the tree-item base classes that the session tree is built from.
 * BaseTreeItemImpl gives each item a GUID key, a weakly held parent, a selection test through
 * BPManager and an XML round trip in which a subclass writes and reads only its inner properties.
 * BaseRevisionItem<T> adds a list of children, setting each added child's parent and reporting
 * document and page counts to the shared DocumentManagerStats instance on add, insert, remove and
 * clear. BPFields is a leaf item holding a template, per-field values in a FieldValueStore,
 * per-field designs and a validity flag. It shows the template's fields to an edit panel as
 * dynamic properties.
 */
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
	#region EventArgs classes

	/// <summary>
	/// Carries a newly created page or document. Exactly one of Page and Document is set and Type
	/// tells which, so a handler should read Type before choosing the property; the other one
	/// returns null.
	/// </summary>
	public class ItemCreateArgs : EventArgs
	{
		/// <summary>
		/// Set by each constructor to match whichever of the two item fields it filled.
		/// </summary>
		Create _type;
        SelsaTo.IBPPageEx _page;
        SelsaTo.IBPDocumentEx _document;
		
        public ItemCreateArgs(SelsaTo.IBPPageEx page)
		{
			_page = page;
			_type = Create.Page;
		}

		public ItemCreateArgs(SelsaTo.IBPDocumentEx document)
		{
			_document = document;
			_type = Create.Document;
		}


        public SelsaTo.IBPPageEx Page
		{
				get { return _page; }
		}

		public SelsaTo.IBPDocumentEx Document
		{
			get { return _document; }
		}

		public Create Type
		{
			get { return _type; }
		}
	}

	/// <summary>
	/// Wraps an engine action. The two helpers test for the Started and Ended actions, so any other
	/// action makes both of them return false.
	/// </summary>
	public class ActionArgs : EventArgs
	{
		/// <summary>
		/// Protected, so derived argument types can read or replace the action.
		/// </summary>
		protected Action _action;
		
		public ActionArgs(Action action)
		{
			_action = action;
		}

		public Action Type
		{
			get { return _action; }
		}

		public bool IsEngineStarted()
		{
			return _action == Action.Started;
		}

		public bool IsEngineStopped()
		{
			return _action == Action.Ended;
		}
	}

	/// <summary>
	/// Carries an engine message with optional text and an integer. Information and MessageType
	/// read the same field, so setting Information also changes MessageType.
	/// </summary>
	public class MessageArgs : EventArgs
	{
		Message m_Message;
		string m_Text;
		int m_Info;

		/// <summary>
		/// Leaves Text null and Information zero.
		/// </summary>
		public MessageArgs(Message msg)
		{
			m_Message = msg;
			
		}
		
		public MessageArgs(Message msg, string text, int info)
		{
			m_Message = msg;
			m_Text = text;
			m_Info = info;
		}

		public Message Message
		{
			get { return m_Message; }
			set { m_Message = value; }
		}

		public string Text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		public int Information
		{
			get { return m_Info; }
			set { m_Info = value; }
		}

		/// <summary>Gets the kind of engine message, which the engine passes as the information value.</summary>
		public int MessageType
		{
			get { return m_Info; }
		}
	}

	/// <summary>
	/// Carries a value change as untyped old and new objects, which callers cast to the type they
	/// expect; either one may be null.
	/// </summary>
	public class ValueArgs : EventArgs
	{
		object m_OldValue;
		object m_NewValue;


		public ValueArgs(object oldValue, object newValue)
		{
			m_OldValue = oldValue;
			m_NewValue = newValue;
		}

		public object OldValue
		{
			get { return m_OldValue; }
		}

		public object NewValue
		{
			get { return m_NewValue; }
		}
	}

 
	/// <summary>
	/// Carries a status along with a progress number and a name, both settable after construction.
	/// The status passed in is kept in a protected field with no public getter here, so only
	/// derived types read it.
	/// </summary>
	public class StatusArgs : EventArgs
	{
		int m_Progress;
		string m_Name;

		protected Status _status;

		/// <summary>
		/// Progress starts at zero and Name at null until they are set.
		/// </summary>
		public StatusArgs(Status status)
		{
			_status = status;
			
		}

		public int Progess
		{
			get { return m_Progress; }
			set { m_Progress = value; }
		}

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

	}

	/// <summary>
	/// Carries a page as an XML string, unchanged. Unlike the argument types above, it does not
	/// derive from EventArgs.
	/// </summary>
	public class PageArgs
	{
		string pageXML;

		public PageArgs(string pageXML)
		{
			this.pageXML = pageXML;
		}

		public string XML
		{
			get { return pageXML; }
		}
	}

	/// <summary>
	/// Same shape as PageArgs, holding a document's XML string as given.
	/// </summary>
	public class DocumentArgs
	{
		string documentXML;

		public DocumentArgs(string documentXML)
		{
			this.documentXML = documentXML;
		}

		public string XML
		{
			get { return documentXML; }
		}

	}


	#endregion EventArgs classes

	#region Lists

    /// <summary>
    /// Tree item that owns an ordered list of child items of type T and is itself a list of them.
    /// Add and Insert set the child's Parent to this item. Add, Insert, RemoveAt, Remove and Clear
    /// report to DocumentManagerStats when ReportStats is true, so the counts follow the list only
    /// while changes go through these members and not through InnerList.
    /// </summary>
    public abstract class BaseRevisionItem<T> :BaseTreeItemImpl, IRevisionItem, IList<T>, ICompositeTreeItem where T : class, IRevisionItem
    {
        private string name;
        /// <summary>
        /// Backing list. Subclasses reach it as InnerList, which skips parent setting and stats
        /// reporting.
        /// </summary>
        private List<T> items = new List<T>();
        /// <summary>
        /// Created lazily by the explicit Stats property on first read.
        /// </summary>
        private RevisionStats stats;

        /// <summary>
        /// Creates the stats object that counts this item's documents and pages.
        /// </summary>
        protected virtual RevisionStats CreateStats()
        {
            return new RevisionStats(this);
        }

        /// <summary>
        /// Calls CreateStats on first read and caches the result, so an override of CreateStats
        /// runs once per item unless it returns null.
        /// </summary>
        RevisionStats IRevisionItem.Stats
        {
            get { return stats ?? (stats = CreateStats()); }
        }

        /// <summary>
        /// A subclass returns false here to keep its adds and removes out of the global
        /// DocumentManagerStats counts.
        /// </summary>
        protected virtual bool ReportStats
        {
            get { return true; }
        }

        #region ISessionItem Members

        [Browsable(false)]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        [Browsable(false)]
        public virtual bool CanRename
        {
            get { return false; }
        }
        #endregion

        protected List<T> InnerList
        {
            get { return items; }
        }
        #region IList<IRevisionItem> Members

        /// <summary>
        /// Depth-first search for the item whose Key equals key, starting at item, or at this list
        /// when item is null. The start item is checked first, then each child of any enumerable
        /// item, going into grandchildren before the next sibling; the first match in that order
        /// wins and null means none. For example, with children A (holding A1) and B, a search for
        /// B's key checks this, A, A1, then B.
        /// </summary>
        protected virtual IRevisionItem FindItem(IRevisionItem item, string key)
        {
            if (item == null)
                item = this;
            if (item.Key == key)
                return item;

            // Only enumerable items have children to search, so a leaf ends this branch.
            System.Collections.IEnumerable enumerable = item as System.Collections.IEnumerable;
            if (enumerable ==null  )
                return null;

            foreach (IRevisionItem revisionItem in enumerable)
            {
                IRevisionItem foundItem = FindItem(revisionItem, key);
                if (foundItem != null)
                    return foundItem;
            }

            return null;
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        /// <summary>
        /// Inserts at index, which List&lt;T&gt; accepts from 0 to Count and otherwise rejects with
        /// ArgumentOutOfRangeException before any parent or stats change. Then it sets the child's
        /// parent and counts a document (with its validity) or a page.
        /// </summary>
        public void Insert(int index, T item)
        {
            items.Insert(index, item);
            SetItemParent(item);
            if (ReportStats)
            {
                // A Document-typed item is cast to IDocument to read IsValid, so such an item must
                // implement IDocument.
                if (item.ItemType == SessionItemType.Document)
                    DocumentManagerStats.Instance.AddDocument((item as IDocument).IsValid);
                if (item.ItemType == SessionItemType.Page)
                    DocumentManagerStats.Instance.AddPage();
            }
        }

        /// <summary>
        /// Reports the removal before the list changes, so the stats use the item being removed. A
        /// document subtracts one document, one invalid document if it is invalid, and as many
        /// pages as its Count; a page subtracts one page.
        /// </summary>
        public void RemoveAt(int index)
        {

            if (ReportStats && (Count > 0))
            {
                IRevisionItem item = items[index];

                if (item.ItemType == SessionItemType.Document)
                {
                    // The second argument is how many of the removed documents were invalid, 0 or
                    // 1 here.
                    DocumentManagerStats.Instance.RemoveDocuments(1, (item as IDocument).IsValid ? 0 : 1);
                    DocumentManagerStats.Instance.RemovePages((item as IDocument).Count);
                }

                if (item.ItemType == SessionItemType.Page)
                {
                    DocumentManagerStats.Instance.RemovePages(1);
                }
            }
            items.RemoveAt(index);
        }

        /// <summary>
        /// Reading out of range returns null (T is a class) and does not throw. Writing replaces
        /// the element directly under List&lt;T&gt; range checks, with no parent setting or stats
        /// reporting.
        /// </summary>
        [Browsable(false)]
        public T this[int index]
        {
            get
            {
                if (index >= 0 && index < Count)
                    return items[index];
                else
                    return default(T);

            }
            set
            {
                items[index] = value;
            }
        }


        #endregion

        #region ICollection<IRevisionItem> Members

        /// <summary>
        /// Appends, sets the child's parent, then counts the child the same way Insert does.
        /// </summary>
        public void Add(T item)
        {
            items.Add(item);
            SetItemParent(item);
            if (ReportStats)
            {
                if (item.ItemType == SessionItemType.Document)
                    DocumentManagerStats.Instance.AddDocument((item as IDocument).IsValid);
                if (item.ItemType == SessionItemType.Page)
                    DocumentManagerStats.Instance.AddPage();
            }
        }

        /// <summary>
        /// Reports the whole collection in one or two calls, then empties the list without
        /// disposing or unparenting the items.
        /// </summary>
        public virtual void Clear()
        {

            if (ReportStats)
            {
                // This is more optimized than removing each item individually because it reports the total count of the collection in one notification
                // rather than for each item.
                if (typeof(IDocument).IsAssignableFrom(typeof(T)))
                {
                    // For a list of documents, totals invalid documents and pages across all
                    // items. For example, three documents with 2, 0 and 5 pages, one of them
                    // invalid, report RemoveDocuments(3, 1) and RemovePages(7).
                    int numInvalids = 0;
                    int totalPages = 0;
                    foreach (T item in items)
                    {
                        numInvalids += (item as IDocument).IsValid ? 0 : 1;
                        totalPages += (item as IDocument).Count;
                    }

                    DocumentManagerStats.Instance.RemoveDocuments(Count, numInvalids);
                    DocumentManagerStats.Instance.RemovePages(totalPages);
                }

                // For a list whose element type is Page or derives from it, each element counts as
                // one page.
                if (typeof(Page).IsAssignableFrom(typeof(T)))
                {
                    DocumentManagerStats.Instance.RemovePages(Count);
                }
            }
            items.Clear();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        [Browsable(false)]
        public int Count
        {
            get { return items.Count; }
        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false and reports nothing when the item is not in the list. Otherwise it removes
        /// only the first equal occurrence and then reports it the same way RemoveAt does.
        /// </summary>
        public bool Remove(T item)
        {
            if (!items.Remove(item))
                return false;
            if (ReportStats && item.ItemType == SessionItemType.Document)
            {
                DocumentManagerStats.Instance.RemoveDocuments(1, (item as IDocument).IsValid ? 0 : 1);
                DocumentManagerStats.Instance.RemovePages((item as IDocument).Count);
            }
            if (ReportStats && item.ItemType == SessionItemType.Page)
            {
                DocumentManagerStats.Instance.RemovePages(1);
            }
            return true;
        }

        #endregion

        #region IEnumerable<IRevisionItem> Members

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion


        #region ICompositeTreeItem Members

        /// <summary>
        /// Builds a new snapshot list on each read, so callers can iterate it while this list
        /// changes.
        /// </summary>
        IEnumerable<ISessionItem> ICompositeTreeItem.Children
        {
            get
            {
                List<ISessionItem> children = new List<ISessionItem>(items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    children.Add(items[i]);
                }
                return children;
            }
        }

        int ICompositeTreeItem.ChildCount
        {
            get { return Count; }
        }

        /// <summary>
        /// Returns -1 for a child that is not a T, instead of failing on the cast.
        /// </summary>
        public int IndexOf(ISessionItem child)
        {
            T t = child as T;
            if (t == null)
                return -1;
            return InnerList.IndexOf(t);
        }

        #endregion
        /// <summary>
        /// Disposes each child that implements IDisposable, then empties the backing list directly.
        /// This goes around Clear, so nothing is reported to DocumentManagerStats.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            foreach (T item in items)
            {
                IDisposable disposable = item as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            items.Clear();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Same bounds rule as the public indexer: an index out of range gives null.
        /// </summary>
        ISessionItem ICompositeTreeItem.this[int index]
        {
            get
            {
                return this[index];
            }
        }

    }

    /// <summary>
    /// Root of the session-tree item types. It supplies the key, the weak parent link, the
    /// selection test, the XML serialization hooks and the dispose pattern that all items share.
    /// </summary>
    public abstract class BaseTreeItemImpl : ISessionItem, ISessionXmlSerialize, IDisposable
    {
        /// <summary>
        /// Each instance gets a fresh GUID string as its key; the Key setters can replace it, for
        /// example from restored session data.
        /// </summary>
        [NonSerialized]
        private string treekey = Guid.NewGuid().ToString();
        /// <summary>
        /// Held weakly, so a child does not keep its parent alive. Once the parent is collected,
        /// Parent reads null.
        /// </summary>
        [NonSerialized]
        WeakReference parent;
        public BaseTreeItemImpl()
        {
        }
        #region ISessionItem Members

        string ISessionItem.Name
        {
            // Only items that also implement INamedItem expose a name through this interface; all
            // others give null.
            get { return (this as INamedItem)?.Name; }
        }

        string ISessionItem.Key
        {
            get
            {
                return treekey;
            }
            set
            {
                treekey = value;
            }
        }

        /// <summary>The item's key in the session tree (see <see cref="ISessionItem.Key"/>).</summary>
        [Obnevio.ComponentModel.DesignerVisibleAttribute(false)]
        [Browsable(false)]
        public string Key
        {
            get { return treekey; }
            set { treekey = value; }
        }

        /// <summary>
        /// Each concrete item states its kind here. IsSelected and the stats code in
        /// BaseRevisionItem branch on it.
        /// </summary>
        [Browsable(false)]
        protected abstract SessionItemType ItemType { get;}

        SessionItemType ISessionItem.ItemType
        {
            get { return ItemType; }
        }

        [Obnevio.ComponentModel.DesignerVisibleAttribute(false)]
        [Browsable(false)]
        public ISessionItem Parent
        {
            get
            {
                if (parent != null && parent.IsAlive)
                    return (ISessionItem)parent.Target;

                return null;
            }
            // Even a null value is wrapped in a new WeakReference; the getter then returns null
            // because that reference is not alive.
            set
            {
                parent = new WeakReference(value);
            }
        }

        

        #endregion

        /// <summary>
        /// Pages count as selected by membership in BPManager.SelectedPages. Any other item is
        /// selected only when it is the manager's current item, compared by reference.
        /// </summary>
        [Browsable(false)]
        public bool IsSelected
        {
            get
            {
                if (ItemType != SessionItemType.Page)
                    return (object)BPManager.Instance.CurrentItem == this;
                else
                    return BPManager.Instance.SelectedPages.Contains(this as Page);
            }
        }


        void ISessionXmlSerialize.WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            OnWriteSessionXml(writer, provider);
        }

        /// <summary>
        /// Wraps the item's properties in an element named after the runtime type's short name, so
        /// each derived class writes its own element name. Subclasses add content by overriding
        /// OnWriteSessionXmlProperties.
        /// </summary>
        protected virtual void OnWriteSessionXml(XmlWriter writer, IServiceProvider provider)
        {
            string typeName = this.GetType().Name;
            writer.WriteStartElement(typeName);
            OnWriteSessionXmlProperties(writer, provider);
            writer.WriteEndElement();

        }

        protected virtual void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {

        }

        void ISessionXmlSerialize.ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            OnReadSessionXml(reader, version, provider);
        }

        /// <summary>
        /// Mirrors OnWriteSessionXml. When the reader sits on the element named after this type, it
        /// steps inside and lets the subclass read its properties, then consumes an end element if
        /// the reader is on one. If the reader is on another node, no properties are read and only
        /// a waiting end element is consumed.
        /// </summary>
        protected virtual void OnReadSessionXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            string elementName = this.GetType().Name;
            if (reader.Name == elementName)
            {
                reader.Read();
                OnReadSessionXmlProperties(reader, version, provider);
            }
            if (reader.NodeType == XmlNodeType.EndElement)
                reader.ReadEndElement();
        }

        protected virtual void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {

        }

        /// <summary>
        /// Helper the lists call when adding children; a null child is ignored.
        /// </summary>
        protected void SetItemParent( ISessionItem item)
        {
            if (item!=null)
                item.Parent = this;
        }

        /// <summary>
        /// The explicit IDisposable call always passes true to the virtual Dispose(bool). No
        /// finalizer is declared in these classes.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {

        }
    }

    #endregion


    /// <summary>
    /// Holds a template's field definitions, the values for those fields and for additional fields,
    /// per-field designs and a validity flag. To the edit panel it appears as a dynamic type named
    /// after the template, whose properties Field0, Field1 and so on map to template fields through
    /// fieldIdMap. Values are read and written through FieldValueStore, and the template and values
    /// round-trip through session XML.
    /// </summary>
    [BPItem(AdminItem = true)]
    [EditPanelHeader]
    [SRBitmap("FieldsIcon")]
    [SRDisplayName("FieldsDisplayName")]
    public class BPFields : BaseTreeItemImpl, ICustomType, ICustomPropertyDescriptor, IValidatedItem, System.ICloneable, IFieldService
    {
        /// <summary>
        /// Shared by all instances. Validate skips checking when it is null, and each field edit
        /// control receives it as a constructor argument.
        /// </summary>
        public static IFieldValidator FieldValidator;
        /// <summary>
        /// Created on first read of the FieldValueStore property, and created again by that
        /// property whenever it is null.
        /// </summary>
        FieldValueStore fieldValueStore;


        #region members

        /// <summary>
        /// Remembered only when a template change lands on a template that has no fields yet. Later
        /// changes use it to drop the values of its form fields.
        /// </summary>
        TemplateProperties previousTemplate;
        [NonSerialized]
        bool templateChanged = false;
        /// <summary>
        /// The runtime Type.Name of a string[], matched in SerializeValue.
        /// </summary>
        private const string stringType = "String[]";
        IFieldValidator validator;
        /// <summary>
        /// Cached dynamic type. OnTemplateChanged resets it to null so the next CustomType read
        /// builds one for the new template.
        /// </summary>
        [NonSerialized]
        CustomPropertyViewerType<BPFields> customType = null;
        /// <summary>
        /// Maps the generated property names to template fields. It is rebuilt each time
        /// PropertyNames is read, so GetValue, SetValue and the attribute lookups depend on that
        /// read having happened first.
        /// </summary>
        Dictionary<string, FieldProperties> fieldIdMap = new Dictionary<string, FieldProperties>();

        TemplateProperties templateProperties = new TemplateProperties();
        bool valid = true;

        #endregion

        #region Contructors

        public BPFields()
        {
        }

        #endregion

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.Fields; }
        }
        
        [Browsable(false)]
        public IFieldValidator Validator
        {
            get { return validator; }
            set { validator = value; }
        }

        [Browsable(false)]
        public virtual FieldValueStore FieldValueStore
        {
            get
            {
                if (fieldValueStore == null)
                    fieldValueStore = new FieldValueStore();
                return fieldValueStore;
            }
            set
            {
                fieldValueStore = value;
            }
        }

        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.TemplateComboBox, Obnevio.BatchProcessor.UI", false, ShowInstructions = false)]
        [SRDisplayName("TemplateDisplayName")]
        [SRCategory("FieldsCategory")]
        [EditPanelDisplayOptions(Border = 0, SelectionStyle = SelectionStyle.Selected, TitleBorderOnly = false, TitleBarHeight = 20, TitleFontSize = 8.0F, TitleFontStyle = FontStyle.Bold)]
        [Sortable(1)]
        [RefreshProperties(RefreshProperties.All)]
        public TemplateProperties Template
        {
            get
            {
                if (templateProperties == null)
                    templateProperties = new TemplateProperties();
                return templateProperties;
            }
            // Assigning the same instance does nothing. OnTemplateChanged runs only when the
            // template being replaced has an Id other than -1, so replacing a template whose Id is
            // -1 just swaps it in, with no defaults set and no values discarded.
            set
            {
                if (templateProperties != value)
                {
                    TemplateProperties old = templateProperties;
                    templateProperties = value;
                    if ((old).Id != -1)
                        this.OnTemplateChanged(old);

                }
            }
        }

        /// <summary>
        /// Marks the change and drops the cached dynamic type. If the new template has no fields
        /// and is not flagged as an empty template, the old template is remembered and the values
        /// are kept. Otherwise each template field with a default value gets it where no value
        /// exists yet. Stored values are then discarded when the new template lacks the field, or
        /// when the remembered previous template has it as a form field.
        /// </summary>
        protected virtual void OnTemplateChanged(TemplateProperties oldTemplate)
        {

            templateChanged = true;
            customType = null;

            //empty template with fields.. ugh
            if (Template != null && Template.Count == 0 && !Template.IsEmptyTemplate)
            {
                previousTemplate = oldTemplate;
                return;
            }
            #region Set default Field Values
            if (templateProperties != null)
            {
                foreach (FieldProperties field in Template.Fields)
                {
                    if (field.DefaultValue != null)
                    {
                        if (!FieldValueStore.ContainsField(field.Name))
                            this.FieldValueStore.SetDefaultValue(field.Name, field.DefaultValue);

                    }
                }
            }

            #endregion Set default Field Values

            //throw out unneeded fields:
            List<string> fieldsToDelete = new List<string>();
            // Names are collected first and cleared afterwards, so the store is not changed while
            // its names are being enumerated. Example: values A, B and C, new template fields A
            // and B, and a previous template where B is a form field: C and B are deleted and A is
            // kept.
            foreach (string fName in this.FieldValueStore.FieldNames)
            {
                if (!Template.ContainsField(fName))
                    fieldsToDelete.Add(fName);
                else if (previousTemplate != null && previousTemplate.ContainsField(fName))
                    if (previousTemplate.GetFieldByName(fName).IsFormField)
                        fieldsToDelete.Add(fName);
            }

            FieldValueStore.Clear(fieldsToDelete);

        }

        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public bool TemplateChanged
        {
            get { return templateChanged; }
            set { templateChanged = value; }
        }

        private IList<FieldProperties> additionalFields = new List<FieldProperties>();

        /// <summary>
        /// Fields kept with the values beyond those of the template (for example fields a
        /// document had that its template no longer has).
        /// </summary>
        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public IList<FieldProperties> AdditionalFields
        {
            get { return additionalFields; }
            // A null assignment becomes an empty list, so this field is never null.
            set { additionalFields = value ?? new List<FieldProperties>(); }
        }

        /// <summary>
        /// All the fields: those of the template, then the additional fields.
        /// </summary>
        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public IList<FieldProperties> Fields
        {
            // Builds a new list on each read, so changes to it reach neither the template nor
            // AdditionalFields.
            get
            {
                List<FieldProperties> fields = new List<FieldProperties>();
                for (int i = 0; i < Template.Count; i++)
                {
                    fields.Add(Template[i]);
                }
                fields.AddRange(additionalFields);
                return fields;
            }
        }

        /// <summary>
        /// The field of that name: a template field before an additional field; null when there
        /// is none.
        /// </summary>
        public FieldProperties FindField(string name)
        {
            FieldProperties field = Template.GetFieldByName(name);
            if (field != null)
            {
                return field;
            }
            foreach (FieldProperties additional in additionalFields)
            {
                if (additional.Name == name)
                {
                    return additional;
                }
            }
            return null;
        }

        /// <summary>
        /// Built lazily from the current template's name and Namespace, with a display-name
        /// attribute and an edit-panel header attribute. It stays cached until OnTemplateChanged
        /// clears it.
        /// </summary>
        protected Type CustomType
        {
            get
            {
                if (customType == null)
                {
                    customType = new CustomPropertyViewerType<BPFields>(templateProperties.Name, this.Namespace, this);
                    EditPanelHeaderAttribute editPanelHeader = new EditPanelHeaderAttribute();
                    customType.SetAttributes(new Attribute[]{ new DisplayNameAttribute(templateProperties.Name)
                                                            , editPanelHeader});

                }
                return customType;
            }
        }
        /// <summary>
        /// Joins the template's repository, user and timestamp ticks with dots, so templates of the
        /// same name from different sources or times give distinct type namespaces.
        /// </summary>
        protected string Namespace
        {
            get
            {
                return String.Format("{0}.{1}.{2}", this.templateProperties.Repository, this.templateProperties.User, this.templateProperties.TimeStamp.Ticks);
            }

        }

        #region ICustomType Members

        /// <summary>
        /// The property grid sees CustomType instead of BPFields as this object's type.
        /// </summary>
        Type ICustomType.GetType()
        {
            return this.CustomType;
        }

        object ICustomType.WrappedObject
        {
            get { return this; }
        }

        #endregion

        #region ICustomPropertyDescriptor Members

        /// <summary>
        /// Names the template fields in template order as Field0, Field1 and so on and records each
        /// one in fieldIdMap; a three-field template gives Field0 to Field2. Additional fields get
        /// no property here.
        /// </summary>
        IEnumerable<string> ICustomPropertyDescriptor.PropertyNames
        {
            get
            {
                fieldIdMap.Clear();
                List<string> propertyNames = new List<string>();
                for (int i = 0; i < Template.Count; i++)
                {
                    string propertyName = string.Format("Field{0}", i);
                    fieldIdMap.Add(propertyName, Template[i]);
                    propertyNames.Add(propertyName);
                }
                return propertyNames;
            }
        }



        /// <summary>
        /// Returns the runtime type of the FieldProperties object mapped to the name. A name that
        /// is not in the map throws KeyNotFoundException.
        /// </summary>
        Type ICustomPropertyDescriptor.GetPropertyType(string property)
        {
            return fieldIdMap[property].GetType();

        }

        /// <summary>
        /// Builds the edit-panel attributes for one field: a FieldEditControl constructed with the
        /// field and the shared validator, the field's name as display name, the Fields category,
        /// compact display options, and a sort order of 10 plus ten times the field's position. The
        /// second template field (index 1) therefore sorts at 20, after the Template property's
        /// sort order of 1.
        /// </summary>
        Attribute[] ICustomPropertyDescriptor.GetPropertyAttributes(string property)
        {
            FieldProperties fieldTemplate = fieldIdMap[property];

            EditControlAttribute edit = new EditControlAttribute();
            edit.ShowInstructions = false;
            edit.ControlType = Type.GetType("Obnevio.BatchProcessor.UI.FieldEditControl, Obnevio.BatchProcessor.UI");
            edit.ConstructorArguments = new object[] { fieldTemplate, FieldValidator };
            edit.UseDefaultEditControl = false;

            DisplayNameAttribute name = new DisplayNameAttribute(fieldTemplate.Name);
            SortableAttribute sortable = new SortableAttribute(10 + Template.Fields.IndexOf(fieldTemplate) * 10);
            CategoryAttribute category = new CategoryAttribute("Fields");
            EditPanelDisplayOptionsAttribute displayOptions = new EditPanelDisplayOptionsAttribute();
            displayOptions.Border = 0;
            displayOptions.TitleFontSize = 8;
            displayOptions.TitleFontStyle = FontStyle.Regular;
            displayOptions.TitleBarHeight = 17;
            displayOptions.MarginAll = 1;


            return new Attribute[] { edit, name, sortable, category, displayOptions };

        }

        /// <summary>
        /// A value that is not an object array reaches OnSetValue as null; a string[] counts as one
        /// through array covariance.
        /// </summary>
        void ICustomPropertyDescriptor.SetValue(string property, object value)
        {

            FieldProperties field = fieldIdMap[property];
            this.OnSetValue(field, value as object[]);
        }

        public void SetFieldValue(FieldProperties field, object[] value)
        {
            this.OnSetValue(field, value);
        }

        /// <summary>
        /// Single store point for writes to known fields, overridable to react to or format values.
        /// The value is stored under the field's name.
        /// </summary>
        protected virtual void OnSetValue(FieldProperties field, object[] value)
        {
            this.FieldValueStore[field.Name] = value;

        }

        object ICustomPropertyDescriptor.GetValue(string property)
        {
            FieldProperties field = fieldIdMap[property];

            object[] values = this.FieldValueStore[field.Name] as object[];
            return values;

        }

        #endregion

        #region XML Serialization
        /// <summary>
        /// Writes the template's own XML first and the values second; OnReadSessionXmlProperties
        /// reads them back in the same order.
        /// </summary>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            this.Template.WriteXml(writer, provider);
            SerializeValues(writer, provider);
            base.OnWriteSessionXmlProperties(writer, provider);
        }

        /// <summary>
        /// Writes one FieldValue element per template field, in template order, with Id and Name
        /// attributes and one Value child per value. Additional fields, and values stored under
        /// other names, are not written.
        /// </summary>
        void SerializeValues(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("FieldValues");
            for (int i = 0; i < Template.Count; i++)
            {
                FieldProperties field = Template[i];
                writer.WriteStartElement("FieldValue");
                writer.WriteAttributeString("Id", field.Id.ToString());
                writer.WriteAttributeString("Name", field.Name);

                SerializeValue(this.FieldValueStore[field.Name] as object[], writer, provider);

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Chooses the output by runtime type name. A string[] writes each string and an object[]
        /// writes each element's ToString(); null or any other type writes no Value children. A
        /// string[] stored in the store keeps its own type name, String[], even though it is read
        /// as object[].
        /// </summary>
        void SerializeValue(object value, XmlWriter writer, IServiceProvider provider)
        {
            if (value == null)
                return;
            string type = value.GetType().Name;
            switch (type)
            {
                case stringType:
                    {
                        string[] values = value as string[];
                        for (int i = 0; i < values.Length; i++)
                        {
                            writer.WriteElementString("Value", values[i]);
                        }
                        break;

                    }
                case "Object[]":
                    {
                        object[] values = value as object[];
                        for (int i = 0; i < values.Length; i++)
                        {
                            writer.WriteElementString("Value", values[i].ToString());
                        }
                        break;

                    }
                default:
                    break;
            }
        }
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            this.Template.ReadXml(reader, version, provider);
            DeserializeValues(reader, version, provider);

            base.OnReadSessionXmlProperties(reader, version, provider);
        }

        /// <summary>
        /// Acts only when the reader is on FieldValues. For each FieldValue it takes the Name
        /// attribute, steps in, gathers the text of each consecutive Value element and stores them
        /// as a string[], so values read back are strings whatever type they had when written.
        /// isEmpty is captured before the first Read because an empty FieldValue element has no end
        /// tag to consume.
        /// </summary>
        void DeserializeValues(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "FieldValues")
            {
                reader.Read();
                while (reader.Name == "FieldValue")
                {

                    string name = reader.GetAttribute("Name");
                    bool isEmpty = reader.IsEmptyElement;
                    reader.Read();
                    List<string> valueString = new List<string>();

                    while (reader.Name == "Value")
                    {
                        valueString.Add(reader.ReadElementContentAsString());
                    }

                    if (!isEmpty && reader.NodeType == XmlNodeType.EndElement)
                        reader.ReadEndElement();

                    // A FieldValue with no Value children stores an empty array, not null.
                    this.FieldValueStore[name] = valueString.ToArray();
                }
                //done reading values

                reader.ReadEndElement(); // end "FieldValues"
            }
        }
        #endregion

        #region IValidatedItem Members

        /// <summary>
        /// The setter calls OnIsValidChanged only when the value actually changes.
        /// </summary>
        [Browsable(false)]
        public bool IsValid
        {
            get { return valid; }
            set
            {
                if (valid != value)
                {
                    valid = value;
                    OnIsValidChanged();
                }
            }
        }

        protected virtual void OnIsValidChanged()
        {
        }

        public void Validate()
        {
            Validate(null);
        }

        /// <summary>
        /// Checks each template field's values with the shared FieldValidator and stops at the
        /// first field that fails. That failure's messages go into errorMessages and the item
        /// becomes invalid. With no validator, no field list or no store, no check runs and the
        /// item becomes valid. If every field passes, the item is valid only when the validator
        /// added no errors along the way. Passing null discards the messages.
        /// </summary>
        public void Validate(List<string> errorMessages)
        {
            if (errorMessages == null)
                errorMessages = new List<string>();
            List<FieldValidationError> errors = new List<FieldValidationError>();
            if (Template.Fields != null && FieldValidator != null && FieldValueStore != null)
            {
                foreach (FieldProperties field in Template.Fields)
                {
                    object[] fieldValue = this.FieldValueStore[field.Name];
                    if (!FieldValidator.ValidateField(field, fieldValue, errors, null))
                    {
                        // errors holds whatever the validator added for this field and for any
                        // earlier fields in the loop.
                        foreach (FieldValidationError error in errors)
                        {
                            errorMessages.Add(error.Message);
                        }
                        IsValid = false;
                        return;
                    }
                }
            }

            IsValid = errors.Count == 0;
        }

        #endregion

        #region IComparable

        /// <summary>
        /// Orders by template; any object that is not a BPFields compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is BPFields)
                return Template.CompareTo(((BPFields)obj).Template);
            else
                return 0;

        }

        #endregion


        /// <summary>
        /// Creates a new Fields object with the same template and a copy of the field values.
        /// </summary>
        /// <returns>A copy of the Fields object.</returns>
        public BPFields Clone()
        {
            BPFields clonee = CreateCloneObject();
            // The template is shared by reference and not copied. The assignment runs the Template
            // setter, so OnTemplateChanged may fire on the clone before the copied values are
            // assigned. Designs, additional fields and the validity flag are not copied.
            clonee.Template = this.Template;
            clonee.FieldValueStore.Assign(FieldValueStore);
            return clonee;

        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Keyed by FieldProperties.InvariantName; fieldDesigns holds only designs that
        /// GetFieldDesign created.
        /// </summary>
        [NonSerialized]
        Dictionary<string, BPFieldDesign> fieldDesigns = new Dictionary<string, BPFieldDesign>();

        /// <summary>The designs made for the fields, by field name in lower case (invariant culture).</summary>
        [Browsable(false)]
        public IDictionary<string, BPFieldDesign> Designs
        {
            get { return fieldDesigns; }
        }

        /// <summary>The design of a field, created on first request (see <see cref="GetFieldDesign(FieldProperties, bool)"/>).</summary>
        public BPFieldDesign GetFieldDesign(FieldProperties field)
        {
            return GetFieldDesign(field, false);
        }

        /// <summary>
        /// Gets the design (rank, visibility, masks) of a field for these fields, created on first
        /// request unless <paramref name="dontCreate"/> is set (then null until one exists).
        /// </summary>
        public BPFieldDesign GetFieldDesign(FieldProperties field, bool dontCreate)
        {
            BPFieldDesign design;
            // With dontCreate set, a missing design comes back as null from TryGetValue. Otherwise
            // the new design is cached, so later calls return the same instance.
            if (!fieldDesigns.TryGetValue(field.InvariantName, out design) && !dontCreate)
            {
                design = CreateFieldDesign(field);
                fieldDesigns[field.InvariantName] = design;
            }
            return design;
        }

        /// <summary>
        /// Creates the empty fields object that <see cref="Clone"/> fills.
        /// </summary>
        protected virtual BPFields CreateCloneObject()
        {
            return new BPFields();
        }

        /// <summary>
        /// Uses FieldDesignUtility.DefaultFieldDesignType when it is set, else BPFieldDesign, and
        /// constructs it with the field as its only argument. The type must have such a constructor
        /// and derive from BPFieldDesign, or the creation or the cast throws.
        /// </summary>
        protected virtual BPFieldDesign CreateFieldDesign(FieldProperties field)
        {
            return (BPFieldDesign)Activator.CreateInstance(FieldDesignUtility.DefaultFieldDesignType ?? typeof(BPFieldDesign), field);
        }

        /// <summary>
        /// Copies a design through BPFieldDesign's copy constructor; subclasses can override it to
        /// copy their own design type.
        /// </summary>
        protected virtual BPFieldDesign CloneFieldDesign(BPFieldDesign fieldDesign)
        {
            return new BPFieldDesign(fieldDesign);
        }

        /// <summary>
        /// Formats a field's values for its design; the base keeps them as they are.
        /// </summary>
        protected virtual void FormatFieldValue(FieldProperties field, BPFieldDesign design, object[] value)
        {
        }

        public object[] GetFieldValue(FieldProperties field)
        {
            return FieldValueStore[field.Name];
        }

        /// <summary>The values of the field of that name.</summary>
        public object[] GetFieldValue(string fieldName)
        {
            return FieldValueStore[fieldName];
        }

        /// <summary>Sets the values of the field of that name (see <see cref="OnSetValue"/> for a known field).</summary>
        public void SetFieldValue(string fieldName, object[] value)
        {
            // A name with no known field is stored directly without calling OnSetValue, so
            // overrides of OnSetValue see only known fields.
            FieldProperties field = FindField(fieldName);
            if (field != null)
                OnSetValue(field, value);
            else
                FieldValueStore[fieldName] = value;
        }


        public bool TryGetFieldValue(string fieldName, out object[] fieldValue)
        {
            return this.FieldValueStore.TryGetValue(fieldName, out fieldValue);
        }

        /// <summary>Whether there are any fields (of the template or additional).</summary>
        [Browsable(false)]
        public bool HasFields
        {
            get { return Template.Count > 0 || additionalFields.Count > 0; }
        }

        /// <summary>The names of the fields the template requires a value for.</summary>
        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public List<string> TemplateRequiredFields { get; } = new List<string>();

        /// <summary>
        /// The fields the options choose (template and/or additional ones; hidden template fields
        /// only when asked; no binary fields when printable ones are asked for), in the order the
        /// sort methods give.
        /// </summary>
        public IList<FieldProperties> GetFields(GetFieldOptions options, SortFieldMethods sortMethods)
        {
            List<FieldProperties> templateFields = new List<FieldProperties>();
            List<FieldProperties> independentFields = new List<FieldProperties>();
            if ((options & GetFieldOptions.Template) != 0)
            {
                foreach (FieldProperties field in Template.Fields)
                {
                    // A template field counts as hidden only when it has a design whose
                    // IsHiddenEffective is true; a field with no design is never hidden.
                    if ((options & GetFieldOptions.IncludeHiddenTemplateFields) == 0 && IsHiddenField(field))
                        continue;
                    if ((options & GetFieldOptions.Printable) != 0 && field.Type == FieldType.Binary)
                        continue;
                    templateFields.Add(field);
                }
            }
            // Additional fields are not filtered by hidden state.
            if ((options & GetFieldOptions.Independent) != 0)
            {
                foreach (FieldProperties field in additionalFields)
                {
                    if ((options & GetFieldOptions.Printable) != 0 && field.Type == FieldType.Binary)
                        continue;
                    independentFields.Add(field);
                }
            }
            // Groups template fields and additional fields first. The sorts below are stable, so
            // this grouping order survives among fields with equal keys.
            List<FieldProperties> fields = new List<FieldProperties>();
            if ((sortMethods & SortFieldMethods.TemplateAfterIndependent) != 0)
            {
                fields.AddRange(independentFields);
                fields.AddRange(templateFields);
            }
            else
            {
                fields.AddRange(templateFields);
                fields.AddRange(independentFields);
            }
            // Enumerable.OrderBy keeps the order of fields that sort alike.
            IEnumerable<FieldProperties> sorted = fields;
            // When both Alphabetically and SortableProperty are set, the alphabetical sort is
            // used.
            if ((sortMethods & SortFieldMethods.Alphabetically) != 0)
                sorted = System.Linq.Enumerable.OrderBy(sorted, f => f.Name, StringComparer.CurrentCultureIgnoreCase);
            else if ((sortMethods & SortFieldMethods.SortableProperty) != 0)
                sorted = System.Linq.Enumerable.OrderBy(sorted, f => RankOf(f));
            // Applied last as another stable sort with false before true, so hidden fields move to
            // the end and keep the order set above. Example: alphabetically sorted A (hidden), B,
            // C become B, C, A.
            if ((sortMethods & SortFieldMethods.HiddenLast) != 0)
                sorted = System.Linq.Enumerable.OrderBy(sorted, f => IsHiddenField(f));
            return new List<FieldProperties>(sorted);
        }

        /// <summary>The field's rank: its design's where it has one, else its own.</summary>
        int RankOf(FieldProperties field)
        {
            // Passes dontCreate, so sorting never creates designs.
            BPFieldDesign design = GetFieldDesign(field, true);
            return design != null ? design.RankEffective : field.Rank;
        }

        bool IsHiddenField(FieldProperties field)
        {
            BPFieldDesign design = GetFieldDesign(field, true);
            return design != null && design.IsHiddenEffective;
        }

        /// <summary>The mark id of the verification status set by <see cref="SetFieldVerificationStatus"/>.</summary>
        const string VerificationStatusMarkId = "Verification";

        /// <summary>Marks the field's value as verified, or as failing verification.</summary>
        public void SetFieldVerificationStatus(string fieldName, bool verified)
        {
            // Verified and Failed are the only statuses set here, both under the same mark id and
            // with an empty second argument.
            FieldValueStore.SetVerificationMark(fieldName, new FieldVerificationMark(VerificationStatusMarkId, String.Empty,
                verified ? FieldVerificationStatus.Verified : FieldVerificationStatus.Failed));
        }

        /// <summary>Removes the field's value.</summary>
        public void DeleteFieldValue(FieldProperties field)
        {
            FieldValueStore.DeleteFieldValue(field.Name);
        }

        /// <summary>Copies the field values into another store, in place of its values.</summary>
        public void CopyFieldValuesTo(FieldValueStore target)
        {
            target.Assign(FieldValueStore);
        }

        /// <summary>Takes a copy of another store's values, in place of these fields' values.</summary>
        public void CopyFieldValuesFrom(FieldValueStore source)
        {
            FieldValueStore.Assign(source);
        }

        /// <summary>Reads field values written by <see cref="FieldValueStore.WriteXml"/> into these fields' values.</summary>
        public void ReadFieldValueStore(XmlReader reader, Version version, IServiceProvider provider)
        {
            FieldValueStore.ReadXml(reader, version, provider);
        }

        /// <summary>Writes the template and the values, as the session does.</summary>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            // Gives the same output as the session write: an element named after the runtime type
            // that holds the template and then FieldValues.
            OnWriteSessionXml(writer, provider);
        }

        /// <summary>Reads what <see cref="WriteXml"/> wrote.</summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            OnReadSessionXml(reader, version, provider);
        }

    }
}
