using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Composite Entry for the Document Classes. Supports IList and IListSource interfaces.
    /// </summary>
    [SRDisplayName( "ClassManager_Name" )]
    [Designer( typeof( BPItemDesigner ), typeof( BPItemDesigner ) )]
    [BPItem( AdminItem = true )]
    [StandardCommandSupport( SupportPaste = true )]
    [SRBitmap( "ClassManager" )]
    public class ClassManager :
        BaseTreeItemImpl, ICompositeTreeItem, System.Collections.Generic.IList<DocumentClass>, IBPPublisher
    {
        /// <summary>
        /// Backing store for every list operation. Add, Insert and the indexer setter set Parent to
        /// this manager on the item they store.
        /// </summary>
        List<DocumentClass> innerList = new List<DocumentClass>();

        /// <summary>
        /// Gets the SessionItemType for this object.
        /// </summary>
        protected override SessionItemType ItemType
        {
            get { return SessionItemType.ClassManager; }
        }

		#region ICompositeTreeItem

		IEnumerable<ISessionItem> ICompositeTreeItem.Children
		{
			get 
			{
				// Builds a new list on each read, so callers get a snapshot that later Add or
				// Remove calls do not change. Each DocumentClass is cast to ISessionItem.
				List<ISessionItem> children = new List<ISessionItem>( innerList.Count );

				for (int counter = 0; counter < innerList.Count; counter++)
					children.Add( ( ISessionItem ) innerList[ counter ] );

				return children;
			}
		}

		[Browsable( false )]
		int ICompositeTreeItem.ChildCount
		{
			get { return this.Count; }
		}

		#endregion

        #region IList Members

        /// <summary/>
        public int IndexOf( DocumentClass item )
        {
            return innerList.IndexOf( item );
        }

        /// <summary/>
        public void Insert( int index, DocumentClass item )
        {
            // Parent is set before the item enters the list and before the added notification, so
            // an OnDocumentClassAdded override already sees the item attached.
            item.Parent = this;
            innerList.Insert( index, item );
            OnDocumentClassAdded( item );
        }

        /// <summary/>
        public void RemoveAt( int index )
        {
            // The item is read before removal so the notification can carry both the item and the
            // index it held.
            DocumentClass dc = innerList[ index ];
            innerList.RemoveAt( index );
            OnDocumentClassRemoved( new DocumentClassRemovedEventArgs( dc, index ) );
        }
        /// <summary/>
        [Browsable( false )]
        public DocumentClass this[ int index ]
        {
            get
            {
                return innerList[ index ];
            }
            set
            {
                // Replacing an entry raises neither an added nor a removed notification.
                innerList[ index ] = value;
                value.Parent = this;
            }
        }
        /// <summary/>
        [Browsable(false)]
        public DocumentClass this[string name]
        {
            get
            {
                return FindDocumentClass(name);
            }
        }

        /// <summary>
        /// Looks for a DocumentClass with the given name in the list.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public DocumentClass FindDocumentClass(string name)
        {
            // Linear search using case-sensitive ordinal string equality. The first match wins
            // when names repeat, and null is returned when none matches or the list is empty.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Name == name)
                {
                    return this[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Looks for a DocumentClass with the given key in the list.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DocumentClass FindDocumentClassByKey(string key)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Compares the ISessionItem key, not the display name. The first match wins, and
                // null is returned when none matches.
                if (( ( ISessionItem ) this[i] ).Key == key)
                {
                    return this[i];
                }
            }
            return null;
        }
        #endregion

        #region ICollection Members

        /// <summary>
        /// Adds an item to the Collection, but before it does it pre-initializes the item.
        /// </summary>
        /// <param name="item"></param>
        public void Add( DocumentClass item )
        {
            item.Parent = this;

            innerList.Add( item );
            OnDocumentClassAdded( item );
        }

        /// <summary/>
        public void Clear()
        {
            innerList.Clear();
        }

        /// <summary/>
        public bool Contains( DocumentClass item )
        {
            return innerList.Contains( item );
        }

        /// <summary/>
        public void CopyTo( DocumentClass[] array, int arrayIndex )
        {
            innerList.CopyTo( array, arrayIndex );
        }

        /// <summary/>
        [Browsable( false )]
        public int Count
        {
            get { return innerList.Count; }
        }
        /// <summary>The number of enabled document classes.</summary>
        [Browsable( false )]
        public int EnabledCount
        {
            get { return innerList.FindAll( c => c.Enabled ).Count; }
        }
        /// <summary/>
        [Browsable( false )]
        public bool IsReadOnly
        {
            get { return false; }
        }
        /// <summary/>
        public bool Remove( DocumentClass item )
        {
            // The index is taken before the removal so the notification reports the position the
            // item held.
            int index = this.IndexOf( item );

            item.Parent = null;
            bool result = innerList.Remove( item );

            OnDocumentClassRemoved( new DocumentClassRemovedEventArgs( item, index ) );

            return result;
        }

        #endregion

        #region IEnumerable<DocumentClass> Members

        /// <summary/>
        public IEnumerator<DocumentClass> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ( ( IEnumerable ) innerList ).GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Writes the ClassManager to XML.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected override void OnWriteSessionXmlProperties( XmlWriter writer, IServiceProvider provider )
        {
            // Only the child list is written here. The read side rebuilds it from elements named
            // DocumentClass.
            SessionSerializeHelper.WriteList( this.innerList, writer, provider );
        }

        /// <summary>
        /// Reads the ClassManager from XML.
        /// </summary>
        /// <param name="reader"></param>
        protected override void OnReadSessionXmlProperties( XmlReader reader, System.Version version, IServiceProvider provider )
        {
            // Fills innerList directly rather than through Add, so OnDocumentClassAdded is not
            // raised for loaded classes.
            SessionSerializeHelper.ReadDynamicList( this, this.innerList, "DocumentClass", reader, version, provider, ReflectType.DocumentClass );
        }

        #region IBPPublisher Members

        /// <summary>
        /// Publish the XML representation of the ClassManager.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        public void Publish( XmlWriter writer, IServiceProvider provider )
        {
            // Start the ClassManager
            writer.WriteStartElement( "DocumentClasses" );

            // Process the DocumentClasses
            int index = 0;
            foreach ( DocumentClass docClass in this )
            {
                if ( CanPublishDocumentClass( docClass, provider, index ) )
                    ( ( IBPPublisher ) docClass ).Publish( writer, provider );
                index++;
            }

            // End the ClassManager
            writer.WriteEndElement();
        }

        /// <summary>
        /// Not Implemented. Required as part of the IBPPublisher interface.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        public void OnPublishProperties( XmlWriter writer, IServiceProvider provider )
        {
        }

        #endregion

        /// <summary/>
        public int IndexOf( ISessionItem child )
        {
            // An ISessionItem that is not a DocumentClass becomes null here. List.IndexOf then
            // returns -1 unless a null entry is stored.
            return this.IndexOf( child as DocumentClass );
        }

        ISessionItem ICompositeTreeItem.this[ int index ]
        {
            get
            {
                return this[ index ];
            }
        }

        /// <summary>
        /// Raised when a DocumentClass is added to the Collection.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDocumentClassAdded( DocumentClassEventArgs e )
        {
        }

        /// <summary>
        /// Called when a DocumentClass is added to the Collection; raises the event-argument form.
        /// </summary>
        protected virtual void OnDocumentClassAdded( DocumentClass documentClass )
        {
            OnDocumentClassAdded( new DocumentClassEventArgs( documentClass ) );
        }

        /// <summary>
        /// Whether a document class is published with the others; the base publishes every class.
        /// </summary>
        protected virtual bool CanPublishDocumentClass( DocumentClass documentClass, IServiceProvider provider, int documentClassIndex )
        {
            return true;
        }

        /// <summary>
        /// Finds a document class of the given type by its id (<see cref="DocumentClass.DocumentClassId"/>).
        /// </summary>
        public virtual T FindById<T>( byte documentClassId ) where T : DocumentClass
        {
            for( int i = 0; i < Count; i++ )
            {
                if( this[ i ].DocumentClassId == documentClassId )
                    return this[ i ] as T;
            }
            return null;
        }

        /// <summary>
        /// Finds a document class by its id (see <see cref="FindById{T}(byte)"/>).
        /// </summary>
        public DocumentClass FindById( byte documentClassId )
        {
            return FindById<DocumentClass>( documentClassId );
        }

        /// <summary>
        /// Gives the class the lowest id (1 to 254) no other class of the list has; 0 (none) and
        /// 255 (the unidentified documents' class) are never given.
        /// </summary>
        public void AssignId( DocumentClass documentClass )
        {
            for( int id = 1; id < 255; id++ )
            {
                bool used = false;
                for( int i = 0; i < Count && !used; i++ )
                    used = this[ i ] != documentClass && this[ i ].DocumentClassId == id;
                if( !used )
                {
                    documentClass.DocumentClassId = (byte)id;
                    return;
                }
            }
        }

        /// <summary>
        /// Raised when a DocumentClass is removed from the Collection.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDocumentClassRemoved( DocumentClassRemovedEventArgs e )
        {
        }
    }
}
