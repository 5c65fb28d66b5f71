using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Serialization;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.Utility;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.UI;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields.ComponentModel
{
	/// <summary>
	/// Represents a <see cref="Obnevio.QuickFields.ComponentModel.QFDocument"/> document.
	/// </summary>
	[BPItem(AdminItem = false)]
	[SRDisplayName("Document_Name")]
	[SRBitmap("DocumentImage")]
	[StandardCommandSupport(SupportDelete = true, SupportRename = true, SupportCut = true, SupportPaste = true)]
	[Obnevio.ComponentModel.WizardIgnore(true)]
	[HelpTopic(Keyword = "Revision")]
	[System.ComponentModel.Designer(typeof(QFStandardVerbDesigner), typeof(FieldVerbDesigner))]
	[System.ComponentModel.Designer(typeof(RevisionProcessesFieldVerbDesigner), typeof(FieldVerbDesigner))]
	[System.ComponentModel.Designer(typeof(QFDocumentDesigner), typeof(BPItemDesigner))]
	[SREditPanelHeader(new string[] { "Category_Fields","Category_Tags","Category_Settings" })]
	public class QFDocument : IDocument, IRevisionItem, ISessionItem, INamedItem, IList<Page>, ICollection<Page>, IEnumerable<Page>, IEnumerable, ICompositeImageItem, IStorageItem, IValidatedItem, IValidatableItem, IBookmark, IBPPublisher, ISupportRevisionProcessing, ICompositeTreeItem, IEnumerable<ISessionItem>
	{
		/// <summary>
		/// Creates an instance of a <see cref="Obnevio.QuickFields.ComponentModel.QFDocument"/> from published XML.
		/// </summary>
		/// <param name="documentXml">Published document XML</param>
		/// <returns>
		/// A QFDocument if <paramref name="documentXml"/> contains the XML representation of a QFDocument; otherwise <c>null</c>.
		/// </returns>
		public static QFDocument CreateFromPublishedXml(string documentXml)
		{
			if ( string.IsNullOrEmpty( documentXml ) )
			{
				return null;
			}
			else
			{
				using ( StringReader stringReader = new StringReader( documentXml ) )
				{
					return CreateFromPublishedXml( ( TextReader ) stringReader );
				}
			}
		}

		/// <summary>
		/// Creates an instance of a <see cref="Obnevio.BatchProcessor.ComponentModel.IDocument"/> from properly formed published XML.
		/// </summary>
		/// <param name="reader">XML reader object containing the document information.</param>
		/// <returns>An instance of a <see cref="Obnevio.BatchProcessor.ComponentModel.IDocument"/> if the XML file is a valid input file.</returns>
		public static IDocument RecoverDocument( XmlReader reader )
		{
			return CreateFromPublishedXml( reader );
		}

		
		/// <summary>
		/// Unloads a document and optionally saves changes made to new or existing documents.
		/// </summary>
		/// <remarks>To conserve memory, unload documents when you are finished working with the document.</remarks>
		public virtual void UnloadDocument()
		{
			UnloadDocument( true );
		}

		/// <summary>
		/// Unloads a document and optionally saves changes made to new or existing documents.
		/// </summary>
		/// <param name="saveIfModified">
		/// Determines if modified documents will be saved before unloading. <c>true</c> saves modified
		/// documents. <c>false</c> does not save modified documents.
		/// </param>
		/// <remarks>To conserve memory, unload documents when you are finished working with the document.</remarks>
		public virtual void UnloadDocument( bool saveIfModified )
		{
			// Passing false throws away pending changes by clearing Modified, so later state
			// checks do not treat the document as dirty. Passing true with no changes leaves the
			// flags as they are.
			if ( IsModified && saveIfModified )
			{
				( ( IStorageItem ) this ).Save();
			}
			else if ( !saveIfModified )
			{
				SetState( QFDocumentState.Modified, false );
			}

			// The page count is cached before the loaded properties are archived and released.
			// After that, Count can answer without reloading the document.
			if ( ( loadedProperties != null ) )
			{
				pageCount = loadedProperties.Count;
			}
			if ( loadedProperties != null )
			{
				loadedProperties.Archive();
				loadedProperties.Dispose();
				loadedProperties = null;
			}
			// UpdateState runs while the loaded properties are already null, so the folder-path
			// comparison that could mark the document modified is skipped.
			UpdateState();

			SetState( QFDocumentState.Loaded, false );
			SetState( QFDocumentState.Unloaded, true );
		}

		/// <summary>
		/// Loads this document using the document class.
		/// </summary>
		public void LoadDocument()
		{
			LoadDocument( DocumentClass );
		}

		/// <summary>
		/// Loads this document using the specified document class.
		/// </summary>
		/// <param name="documentClass">
		/// A <see cref="Obnevio.BatchProcessor.ComponentModel.DocumentClass"/> object that represents the
		/// document class to use for loading connections.
		/// </param>
		public virtual void LoadDocument( DocumentClass documentClass )
		{
			ISupportConnections sc = documentClass as ISupportConnections;

			if ( sc != null )
			{
				// Loaded is set even when loaded properties already exist. Storage is read only
				// when no properties were loaded yet.
				SetState( QFDocumentState.Loaded, true );
				if ( loadedProperties == null )
				{
					loadedProperties = new QFLoadedDocumentProperties( this );
					LoadDocumentInternal( sc.Repository, documentClass );
				}				
			}
		}
		#region Private Methods

		private void LoadDocumentInternal()
		{
			ISupportConnections sc = DocumentClass as ISupportConnections;

			if ( sc != null )
			{
				LoadDocumentInternal( sc.Repository, DocumentClass );
			}
			else if ( this.HasState( QFDocumentState.Unidentified ) )
			{
				// An unidentified document with no usable class falls back to the shared
				// unidentified class's repository. If that instance is missing too, the document
				// loads with no repository or class.
				QF8DocumentClass dc = QFUnidentifiedDocumentClass.Instance;
				if ( dc != null )
					LoadDocumentInternal( dc.Repository, dc );
				else
					LoadDocumentInternal( null, null );
			}
		}

		// The stored XML is read into this instance. An empty result from storage leaves the
		// document untouched and the Loading flag unset.
		private void LoadDocumentInternal( RepositoryInfo repository, DocumentClass documentClass )
		{
			String xml = BPManager.Instance.SessionProcessor.StorageManager.RecoverDocument( StorageItemId );
			if ( !string.IsNullOrEmpty( xml ) )
			{
				SetState( QFDocumentState.Loading, true );
				using ( StringReader stringReader = new StringReader( xml ) )
				{
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.IgnoreWhitespace = true;
					settings.IgnoreComments = true;
					settings.CheckCharacters = false;
					using ( XmlReader reader = XmlReader.Create( stringReader, settings ) )
					{
						if ( reader.Name != "Document" )
						{
							reader.ReadToFollowing( "Document" );
						}
						if ( reader.Name != "Document" )
						{
							// Without a Document element this returns before Loading is cleared
							// and before the archived properties are restored.
							return;
						}
						ReadFromPublishedXml( reader );
						SetState( QFDocumentState.Modified, false );
						SetState( QFDocumentState.Unloaded, false );
					}
				}

				// restore the archived document properties

				if ( loadedProperties.RestoreFromArchive( repository, documentClass ) )
					MarkModified();

				// apply the document class template's default field name to the loaded template

				if ( loadedProperties.Template != null && documentClass is QF8DocumentClass && ( ( QF8DocumentClass ) documentClass ).Template != null )
				{
					// The template read from storage takes its default field name from the class
					// template, even when the two templates differ.
					loadedProperties.Template.DefaultFieldName = ( ( QF8DocumentClass ) documentClass ).Template.DefaultFieldName;
				}

				SetState( QFDocumentState.Loading, false );
			}
		} 
		#endregion
		
		#region Public Properties 

		/// <summary>
		/// Gets the current state of the document.
		/// </summary>
		[Browsable(false)]
		public QFDocumentState State
		{
			get
			{
				// Reading State first refreshes the derived flags, such as Current, Selected and
				// Unidentified, so a caller never sees stale values.
				UpdateState();
				return documentState;
			}
		}


		/// <summary>
		/// Gets or sets the folder path where the document will be stored in Obnevio.
		/// </summary>
		[EditPanelDisplayOptions( Border = 0, SelectionStyle = SelectionStyle.NoTitleBorder, TitleBorderOnly = false, TitleFontSize = 8 )]
		[Sortable( 1 )]
		[SRCategory( "Category_Settings" )]
		[SRDisplayName("FolderPath")]
		[EditControl( "Obnevio.BatchProcessor.UI.FolderPathEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false  )]
		[Browsable(false)]
		public virtual String FolderPath
		{ 
			get { return LoadedProperties.FolderPath; }
			set { LoadedProperties.FolderPath = value; }
		}

		/// <summary>
		/// Gets or sets the template to be applied to the document.
		/// </summary>
		[EditPanelDisplayOptions( Border = 0, SelectionStyle = SelectionStyle.NoTitleBorder, TitleBorderOnly = false, TitleFontSize = 8 )]
		[Sortable( 1 )]
		[RefreshProperties( RefreshProperties.All )]
		[SRCategory( "Category_Fields" )]
		[SRDisplayName("TemplateDisplayName")]
		[EditControl( typeof( QFTemplateComboBox ), false, ShowInstructions = false )]		
		public virtual TemplateProperties Template
		{
			get { return LoadedProperties.Template; }
			set { LoadedProperties.Template = value; }
		}

		/// <summary>
		/// Gets or sets the document's tags.
		/// </summary>
        [Sortable( 100 )]
		[SRCategory( "TagsCategory" )]
		[SRDisplayName("TagsDisplayName")]
		[SRInstructions("TagsInstructions")]
        [EditPanelDisplayOptions( Border = 0, SelectionStyle = SelectionStyle.NoTitleBorder, TitleBorderOnly = false, TitleFontSize = 8, TitleBarHeight = 0, Offset = -2 )]      
		[EditControl( typeof( RevisionTagsEditControl ), false, ShowInstructions = false )]
        [DesignerVisible( false )]
		public virtual Tags Tags
		{
			get { return LoadedProperties.Tags; }
			set { LoadedProperties.Tags = value; }
		}

		/// <summary>
		/// Gets or sets the document's volume.
		/// </summary>
		[SRDisplayName("VolumeDisplayName")]
		[SRCategory( "SettingsCategory" )]
		[EditPanelDisplayOptions( Border = 0, SelectionStyle = SelectionStyle.NoTitleBorder, TitleBorderOnly = false, TitleFontSize = 8 )]
		[Sortable( 200 )]
		[EditControl( "Obnevio.BatchProcessor.UI.VolumeItemEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false )]
		public virtual VolumeProperties Volume
		{
			get { return LoadedProperties.Volume; }
			set { LoadedProperties.Volume = value; }
		}

		/// <summary>
		/// Gets the document's properties.
		/// </summary>
		[Browsable(false)]
		public virtual TokenDictionary Tokens
		{
			get { return LoadedProperties.Tokens; }
		}

		/// <summary>
		/// Gets or sets the comment for the document.
		/// </summary>
		[Browsable(false)]
		[DesignerVisible( false )]
		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		/// <summary>
		/// Gets the document class for the current document.
		/// </summary>
		[Browsable(false)]
		public virtual DocumentClass DocumentClass
		{
			get
			{
				var session = BPManager.Instance.CurrentSession;
				if ( session == null )
					return null;
				return session.ClassManager.FindById( documentClassId );
			}
		}

		/// <summary>
		/// Gets the name of the document class.
		/// </summary>
		[Browsable(false)]
		public virtual string DocumentClassName
		{
			get
			{
				var documentClass = DocumentClass;
				if ( documentClass == null )
					return null;
				return documentClass.Name;
			}
		}

		/// <summary>
		/// Gets or sets the identifier for the document's document class.
		/// </summary>
		/// <seealso cref="Obnevio.BatchProcessor.ComponentModel.IDocument.DocumentClass"/>
		[Browsable(false)]
		public virtual byte DocumentClassId
		{
			get { return documentClassId; }
			set { documentClassId = value; }
		}

		/// <summary>
		/// Gets the document's field values.
		/// </summary>
		/// <seealso cref="Obnevio.QuickFields.ComponentModel.QFDocument.Validate()"/>
		[SRCategory( "FieldsCategory" )]
        [EditPanelDisplayOptions( Border = 0, SelectionStyle = SelectionStyle.NoTitleBorder, TitleBorderOnly = false, TitleFontSize = 8, TitleBarHeight = 0, Offset = -8 )]	
		[EditControl( "Obnevio.BatchProcessor.UI.FieldViewerEditPanel, Obnevio.BatchProcessor.UI", false, ShowInstructions = false )]
		[Sortable( 100 )]
		[DesignerVisible( false )]
		public virtual BPFields Fields
		{
			get { return LoadedProperties.Fields; }
			set { LoadedProperties.Fields = value; }
		}

		/// <summary>
		/// Enumerable set of the pages in this document.
		/// </summary>
		[Browsable(false)]
		public virtual IEnumerable<Page> Pages
		{
			get { return this; }
		}

		/// <summary>
		/// Gets or sets the tags and field substitution options for sending documents to Obnevio.
		/// </summary>
		[Browsable(false)]
		public virtual SendingDocumentOptions SendingDocumentOptions
		{
			get { return LoadedProperties.SendingDocumentOptions; }
			set { LoadedProperties.SendingDocumentOptions = value; }
		}

		/// <summary>
		/// Gets or sets tag and field substitution options used when updating item metadata.
		/// </summary>
		[Browsable(false)]
		public virtual MetadataUpdateOptions MetadataUpdateOptions
		{
			get { return LoadedProperties.MetadataUpdateOptions; }
			set { LoadedProperties.MetadataUpdateOptions = value; }
		}

		/// <summary>
		/// Gets or sets page substitution options to use when sending pages to Obnevio.
		/// </summary>
		[Browsable(false)]
		public virtual UpdatePageOptions UpdatePageOptions
		{
			get { return LoadedProperties.UpdatePageOptions; }
			set { LoadedProperties.UpdatePageOptions = value; }
		}

		/// <summary>
		/// Gets document properties.
		/// </summary>
		[Browsable(false)]
		public virtual IDictionary<string, string> DocumentProperties
		{
			get { return LoadedProperties.DocumentProperties; }
		}

		/// <summary>
		/// Gets scan statistics that can be used to determine how quickly revision individually process documents.
		/// </summary>
		[Browsable(false)]
		public virtual RevisionStats Stats
		{
			get { return LoadedProperties.Stats; }
		}

		#endregion

		#region Private Static Methods

		private static QFDocument CreateFromPublishedXml( TextReader textReader )
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;
			settings.IgnoreComments = true;
			settings.CheckCharacters = false;
			using ( XmlReader reader = XmlReader.Create( textReader, settings ) )
			{
				return CreateFromPublishedXml( reader );
			}
		}

/// <summary>
/// Creates an instance of a <see cref="Obnevio.QuickFields.ComponentModel.QFDocument"/> from properly formed published XML.
/// </summary>
/// <param name="reader">XML reader object containing the document information.</param>
/// <returns>An instance of a <see cref="Obnevio.QuickFields.ComponentModel.QFDocument"/> if the XML file is a valid input file.</returns>
		private static QFDocument CreateFromPublishedXml( XmlReader reader )
		{
			QFDocument document = null;
			// The reader may be placed before the Document element, so it moves forward to it. If
			// there is none, null is returned.
			if ( reader.Name != "Document" )
			{
				reader.ReadToFollowing( "Document" );
			}
			if ( reader.Name != "Document" )
			{
				return document;
			}

			// these attributes reflect the document's publish state
			bool isElectronic = XmlUtility.GetAttributeAsBoolean( reader, "Electronic", false );
			bool isIdentified = XmlUtility.GetAttributeAsBoolean( reader, "Identified", false );
			bool isInvalid = XmlUtility.GetAttributeAsBoolean( reader, "Invalid", false );

			// The Electronic and Identified attributes pick the concrete document type. Both
			// default to false, so XML without them gives a non-electronic unidentified document.
			if ( isElectronic && isIdentified ) // Electronic Identified
				document = new QFElectronicDocument();
			else if ( !isElectronic && isIdentified ) // NonElectronic Identified
				document = new QFDocument();
			else if ( isElectronic && !isIdentified ) // Electronic NonIdentified
				document = new QFUnidentifiedElectronicDocument(string.Empty);
			else // NonElectronic NonIdentified
				document = new QFUnidentifiedDocument();

			document.IsBookmarked = XmlUtility.GetAttributeAsBoolean( reader, "Bookmarked", false );

			// Loading stays set while the XML is read. Invalid is applied afterwards, so the flag
			// from the XML is what remains set.
			document.SetState( QFDocumentState.Loading, true );
			document.ReadFromPublishedXml( reader );
			document.SetState( QFDocumentState.Invalid, isInvalid );
			document.SetState( QFDocumentState.Loading, false );
			return document;
		}

		private static void PublishPage( XmlWriter writer, QFPage pageToPublish )
		{
			if ( pageToPublish is IBPPublisher )
			{
				( ( IBPPublisher ) pageToPublish ).Publish( writer, null );
			}
		}

		#endregion

		#region Private Member Variables

		private static int itemKeySeed;
		
		// Each instance gets a unique, increasing key from a shared counter incremented with
		// Interlocked, so it is safe across threads. This key backs the Key property.
		private readonly int itemKey = GetNextKey();

		private WeakReference parent;

		private string storageId = string.Empty;

		private QFDocumentState documentState;

		private QFLoadedDocumentProperties loadedProperties;

		private volatile bool loadingFromStorage;

		private int pageCount;

		private string name;

		private byte documentClassId;

		private string comment;

		#endregion

		#region Private Methods

		// This is strictly sequential. It expects ElectronicFile, then the DocumentProperties
		// children in the order Folder, Volume, Tags, Fields, Template, optional AdditionalFields,
		// optional Comment, then the tokens and Pages. That is the same order Publish writes them,
		// so any change to Publish must be mirrored here.
		private void ReadFromPublishedXml( XmlReader reader )
		{
			if ( reader.Name == "Document" )
			{
				Name = reader.GetAttribute( "Name" );

				string geoData = reader.GetAttribute( "GeoData" );
				string geoText = reader.GetAttribute( "GeoText" );
				DocumentClassId = XmlUtility.GetAttributeAsByte( reader, "DocumentClassId", (byte)255 );
				// The class name attribute is read only to consume it. The class itself is
				// resolved from DocumentClassId.
				XmlUtility.GetAttributeAsString( reader, "DocumentClass", string.Empty );
				reader.Read();
				string electronicFile = reader.ReadElementContentAsString();

				IElectronicDocument electronicDocument = this as IElectronicDocument;
				if ( electronicDocument != null )
					electronicDocument.ElectronicFile = electronicFile;

				// GEOTEXT is stored only when GEODATA is present, and it may be null if that
				// attribute is missing.
				if ( !string.IsNullOrEmpty( geoData ) )
				{
					DocumentProperties.Add( "GEODATA", geoData );
					DocumentProperties.Add( "GEOTEXT", geoText );
				}

				if ( !reader.IsEmptyElement )
				{
					reader.Read();
					ReadPublishedFolder( reader );
					ReadPublishedVolume( reader );
					ReadPublishedTags( reader );
					ReadPublishedFields( reader );
					ReadPublishedTemplate( reader );
					ReadPublishedAdditionalFields( reader );

					// Comment is optional, so older XML without it still reads correctly.
					if ( reader.Name == "Comment" )
					{
						Comment = reader.ReadElementString();
					}
					reader.ReadEndElement();
				}
				else
				{
					reader.Read();
				}

				// This skips the PropertyBag element that Publish writes before the tokens.
				reader.Read();
				ReadPublishedTokens( reader );
				ReadPublishedPages( reader );
			}
		}

		// Each Page holds four file elements in a fixed order: image, text, location, annotation.
		// Any other child elements are skipped until the next Page, except a PageId, which sets
		// the permanent key. The loop ends at the closing Pages element or at the end of the
		// input.
		private void ReadPublishedPages( XmlReader reader )
		{
			if ( reader.ReadToFollowing( "Pages" ) && reader.ReadToDescendant( "Page" ) )
			{
				do
				{
					QFPage page = new QFPage();
					page.IsBookmarked = XmlUtility.GetAttributeAsBoolean( reader, "Bookmarked", false );
					reader.Read();
					page.ImageFile = reader.ReadElementContentAsString();
					page.TextFile = reader.ReadElementContentAsString();
					page.LocationFile = reader.ReadElementContentAsString();
					page.AnnotationFile = reader.ReadElementContentAsString();
					// Pages are added directly to the loaded properties, so reading them does not
					// mark the document modified or reassign its parent.
					LoadedProperties.Add( page );
					if ( page.IsBookmarked )
					{
						HasBookmarkedPages = true;
					}
					while ( ( reader.Name != "Page" ) && ( reader.NodeType != XmlNodeType.None ) )
					{
						if ( reader.Name == "PageId" )
						{
							page.PermanentKey = reader.ReadElementContentAsInt();
							continue;
						}
						reader.Read();
					}
					reader.ReadEndElement();
				} while ( ( reader.Name != "Pages" ) && ( reader.NodeType != XmlNodeType.None ) );
			}

		}

		private void ReadPublishedTokens( XmlReader reader )
		{
			TokenDictionary tokens = TokenDictionary.Create( reader );
			this.Tokens.SetTokens( tokens );
		}

		private void ReadPublishedTemplate( XmlReader reader )
		{
			if ( reader.IsEmptyElement )
			{
				reader.Read();
				return;
			}
			// -1 is used when the template Id attribute is missing.
			this.Template.Id = XmlUtility.GetAttributeAsInt32( reader, "Id", -1 );
			this.Template.Name = reader.ReadElementContentAsString();
		}

		private void PublishTemplate( XmlWriter writer )
		{
			TemplateProperties templateProperties = Template;

			writer.WriteStartElement( "Template" );
			XmlUtility.WriteAttributeString( writer, "Id", templateProperties.Id );
			writer.WriteValue( templateProperties.Name == null ? string.Empty : templateProperties.Name );
			writer.WriteEndElement(); //Template

		}

		private void ReadPublishedVolume( XmlReader reader )
		{
			if ( reader.IsEmptyElement )
			{
				reader.Read();
				return;
			}
			// -2 is used when the volume Id attribute is missing, which differs from the -1
			// default used for templates and tags.
			this.Volume.Id = XmlUtility.GetAttributeAsInt32( reader, "Id", -2 );
			this.Volume.Name = reader.ReadElementContentAsString();
		}

		private void PublishVolume( XmlWriter writer )
		{
			writer.WriteStartElement( "Volume" );
			XmlUtility.WriteAttributeString( writer, "Id", Volume.Id );
			writer.WriteValue( Volume.Name );
			writer.WriteEndElement(); //"Volume"
		}

		// The reader steps over Path, then the empty Tags and Fields elements that PublishFolder
		// always writes, then the Folder end tag.
		private void ReadPublishedFolder( XmlReader reader )
		{
			if ( reader.IsEmptyElement )
			{
				reader.Read();
				return;
			}
			reader.Read();
			this.FolderPath = reader.ReadElementContentAsString();
			reader.Read();
			reader.Read();
			reader.ReadEndElement();
		}

		// The path written depends on the case. A document in a folder always writes FolderPath.
		// Otherwise an unidentified document writes an empty path. Failing both, an empty
		// FolderPath falls back to the default folder path.
		private void PublishFolder( XmlWriter writer )
		{
			writer.WriteStartElement( "Folder" );
			if ( Parent is Folder )
			{
				writer.WriteElementString( "Path", this.FolderPath );
			}
			else if ( this is QFUnidentifiedDocument )
			{
				writer.WriteElementString( "Path", string.Empty );
			}
			else if ( !string.IsNullOrEmpty( this.FolderPath ) )
			{
				writer.WriteElementString( "Path", this.FolderPath );
			}
			else
			{
				writer.WriteElementString( "Path", Resources.DefaultFolderPath );
			}
			// Empty Tags and Fields placeholders, each with a count of 0, are written inside
			// Folder because ReadPublishedFolder expects to skip them.
			writer.WriteStartElement( "Tags" );
			XmlUtility.WriteAttributeString( writer, "Count", 0 );
			writer.WriteEndElement();
			writer.WriteStartElement( "Fields" );
			XmlUtility.WriteAttributeString( writer, "Count", 0 );
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private void ReadPublishedTags( XmlReader reader )
		{
			if ( reader.IsEmptyElement )
			{
				reader.Read();
				return;
			}
			reader.Read();
			while ( reader.Name == "Tag" )
			{
				string name = reader.GetAttribute( "Name" );
				int tagId = XmlUtility.GetAttributeAsInt32( reader, "Id", -1 );
				string tagValue = reader.ReadElementContentAsString();
                var tp = new TagProperties();
                tp.Id = tagId;
                tp.Name = name;

                this.Tags.SetTagValue( tp, true, tagValue );
			}
			reader.ReadEndElement();
		}

		private void PublishTags( XmlWriter writer )
		{
			writer.WriteStartElement( "Tags" );
			int count = Tags.HasValueStore ? Tags.TagValueStore.TagCount : 0;
			XmlUtility.WriteAttributeString( writer, "Count", count );
			if ( Tags.HasValueStore )
			{
				foreach ( TagProperties tagProperties in Tags.TagValueStore.Tags )
				{
					string value = this.Tags.TagValueStore[tagProperties];
					writer.WriteStartElement( "Tag" );
					writer.WriteAttributeString( "Name", tagProperties.Name );
					XmlUtility.WriteAttributeString( writer, "Id", tagProperties.Id );
					writer.WriteValue( value );
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

        private void ReadPublishedAdditionalFields(XmlReader reader)
        {
            // AdditionalFields is optional on read. When it is absent, nothing is consumed and
            // reading moves on.
            if (reader.Name != "AdditionalFields")
            {
                return;
            }
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.Read();
            while (reader.Name == "Field")
            {
                FieldProperties item = new FieldProperties();
                item.Name = reader.GetAttribute("Name");
                item.Id = XmlUtility.GetAttributeAsInt32(reader, "Id");
                ((QFFields)this.Fields).AdditionalFields.Add(item);
                reader.Read();
            }
            reader.ReadEndElement();
        }

		private void PublishAdditionalFields( XmlWriter writer )
		{
			writer.WriteStartElement( "AdditionalFields" );
			foreach ( FieldProperties additionalField in ( ( QFFields ) Fields ).AdditionalFields )
			{
				writer.WriteStartElement( "Field" );
				writer.WriteAttributeString( "Name", additionalField.Name );
				writer.WriteAttributeString( "Id", additionalField.Id.ToString() );
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void ReadPublishedFields( XmlReader reader)
		{
            Fields.ReadFieldValueStore( reader, ( Version ) null, ( IServiceProvider ) null );
		}

		private void PublishFields( XmlWriter writer )
		{

			var services = new Obnevio.ComponentModel.ServiceContainer();
			services.AddService( typeof( IFieldService ), Fields );
			Fields.FieldValueStore.WriteXml( writer, services );
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Sets or clears the specified state flags on the document.
		/// </summary>
		/// <param name="state">The state flags to change.</param>
		/// <param name="isSet"><c>true</c> to set the flags; <c>false</c> to clear them.</param>
		public virtual void SetState( QFDocumentState state, bool isSet )
		{
			// SetState changes only the bits given, and it does not refresh the derived flags the
			// way HasState does.
			if ( isSet )
			{
				documentState |= state;
				return;
			}
			documentState &= ~state;
		}

		/// <summary>
		/// Determines if the document currently has all of the specified state flags.
		/// </summary>
		/// <param name="state">The state flags to check.</param>
		/// <returns><c>true</c> if all flags are set, otherwise <c>false</c>.</returns>
		public virtual bool HasState( QFDocumentState state )
		{
			// HasState refreshes the derived flags before it tests. It returns true only if every
			// requested bit is set.
			UpdateState();
			return ( documentState & state ) == state;
		}

		/// <summary>
		/// Creates a new page for this document.
		/// </summary>
		/// <returns>A new <see cref="Obnevio.QuickFields.ComponentModel.QFPage"/>.</returns>
		public virtual Page CreatePage()
		{
			return new QFPage();
		}

		/// <summary>
		/// Gets the image item for the page at the specified location.
		/// </summary>
		/// <param name="index">The zero-based index of the <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> for which to return the corresponding <see cref="Obnevio.BatchProcessor.IImageItem"/></param>
		/// <returns>
		/// An image item that corresponds to a page at the specified <paramref name="index"/>.
		/// </returns>
		public IImageItem GetImageItem( int index )
		{
			return LoadedProperties[index];
		}

		/// <summary>
		/// Moves the pages of the specified document to the end of this document.
		/// </summary>
		public virtual void AppendPages( IDocument document, bool clone )
		{
			// Only moving is supported here. The pages are reparented and added to this document,
			// then removed from the source from last to first.
			if ( clone )
			{
				throw ER.NewNotImplementedException();
			}
			bool bookmarked;

			foreach ( Page page in document.Pages )
			{
				page.Parent = this;
				LoadedProperties.Add( page );
				HasBookmarkedPages |= page.IsBookmarked;
			}

			for ( int count = ( ( ICollection<Page> ) document ).Count - 1; count >= 0; count-- )
			{
				( ( IList<Page> ) document ).RemoveAt( count );
			}

			// After the pages are removed, the source's bookmark flag is recomputed from whatever
			// pages it has left.
			bookmarked = false;
			foreach ( Page page in document.Pages )
			{
				bookmarked |= page.IsBookmarked;
			}

			document.HasBookmarkedPages = bookmarked;
			MarkModified();
			( ( IStorageItem ) document ).MarkModified();
		}

		/// <summary>
		/// Assigns the specified properties to the document.
		/// </summary>
		/// <param name="documentProperties">The properties to assign to the document.</param>
		public virtual void AssignProperties( object documentProperties )
		{
			QFDocumentProperties qfProperties = documentProperties as QFDocumentProperties;

			if ( qfProperties != null )
			{
				Name = qfProperties.DocumentName;
				FolderPath = qfProperties.FolderPath;
				Fields = qfProperties.Fields.Clone();
				Tags = qfProperties.Tags.Clone( true );
				Volume = qfProperties.Volume;
				MarkModified();
			}
		}

		/// <summary>
		/// Determines if the specified document can be dropped on this document.
		/// </summary>
		/// <param name="targetDoc">The document where this document is being dropped.</param>
		/// <returns>
		/// <c>true</c> if the specified document can be dropped on this document, otherwise <c>false</c>.
		/// </returns>
		public virtual bool CanDrop( IDocument targetDoc )
		{
			return targetDoc != null && targetDoc.GetType() == this.GetType();
		}

		/// <summary>
		/// Creates a copy of the document.
		/// </summary>
		/// <param name="metadata">Indicates if metadata should be copied.</param>
		/// <param name="movePages">Indicates if pages specified should be copied.</param>
		/// <param name="indexOfFirstPage">The index of the first page that will be copied.</param>
		/// <returns>A document that represents the copy.</returns>
		public virtual IDocument CreateCopy( bool metadata, bool movePages, int indexOfFirstPage )
		{
			IDocument documentCopy = this.CreateCopyDocumentObject();
			QFDocument qfDocumentCopy = documentCopy as QFDocument;
			if ( qfDocumentCopy != null )
			{
				qfDocumentCopy.SetState( QFDocumentState.Copy, true );
			}

			documentCopy.DocumentClassId = this.DocumentClassId;
			( ( INamedItem ) documentCopy ).Name = this.Name;
			documentCopy.FolderPath = this.FolderPath;
			documentCopy.Fields = this.Fields.Clone();
			// Fields and Tags are cloned. Volume and the three option objects are assigned by
			// reference, so the copy shares those instances with the source.
			documentCopy.Tags = this.Tags.Clone();
			documentCopy.Volume = Volume;

			documentCopy.MetadataUpdateOptions = MetadataUpdateOptions;
			documentCopy.SendingDocumentOptions = SendingDocumentOptions;
			documentCopy.UpdatePageOptions = UpdatePageOptions;

			// The copy is added to the same folder before any pages move, so it already has a
			// parent when it receives them.
			var folder = Parent as Folder;
			if ( folder != null )
				folder.Add( documentCopy );

			// Pages from indexOfFirstPage to the end move to the copy. For example, with 10 pages
			// and index 3, pages 3 to 9 (7 pages) move and 3 stay. An index outside the range, or
			// movePages set to false, copies only the metadata.
			if ( movePages && indexOfFirstPage >= 0 && indexOfFirstPage < Count )
			{
				Page[] pages = new Page[Count - indexOfFirstPage];
				LoadedProperties.CopyTo( indexOfFirstPage, pages, 0, pages.Length );
				LoadedProperties.RemoveRange( indexOfFirstPage, pages.Length );
				bool bookmarked = false;
				foreach ( Page page in LoadedProperties )
				{
					if ( page.IsBookmarked )
					{
						bookmarked = true;
						break;
					}
				}
				this.HasBookmarkedPages = bookmarked;
				bookmarked = false;
				foreach ( Page page in pages )
				{
					page.Parent = documentCopy;
					( ( ICollection<Page> ) documentCopy ).Add( page );
					if ( page.IsBookmarked )
					{
						bookmarked = true;
					}
				}
				documentCopy.HasBookmarkedPages = bookmarked;
				this.MarkModified();
			}

			( ( IStorageItem ) documentCopy ).MarkModified();
			return documentCopy;
		}

		/// <summary>
		/// Creates a copy of the document.
		/// </summary>
		/// <param name="metadata">Indicates if metadata should be copied.</param>
		/// <param name="movePages">Indicates if pages specified should be copied.</param>
		/// <param name="pages">The pages that should be moved to the new document.</param>
		/// <returns>A document that represents the copy.</returns>
		public virtual IDocument CreateCopy( bool metadata, bool movePages, List<Page> pages )
		{
			// Unlike the index overload, this creates the copy through the document class and not
			// CreateCopyDocumentObject. It fails when DocumentClass is null.
			IDocument documentCopy = this.DocumentClass.CreateDocument();
			QFDocument qfDocumentCopy = documentCopy as QFDocument;
			if ( qfDocumentCopy != null )
			{
				qfDocumentCopy.SetState( QFDocumentState.Copy, true );
			}

			documentCopy.DocumentClassId = this.DocumentClassId;
			( ( INamedItem ) documentCopy ).Name = this.Name;
			documentCopy.FolderPath = this.FolderPath;
			documentCopy.Fields = this.Fields.Clone();
			documentCopy.Tags = this.Tags.Clone();
			documentCopy.Volume = Volume;

			documentCopy.MetadataUpdateOptions = MetadataUpdateOptions;
			documentCopy.SendingDocumentOptions = SendingDocumentOptions;
			documentCopy.UpdatePageOptions = UpdatePageOptions;


			var folder = Parent as Folder;
			if ( folder != null )
				folder.Add( documentCopy );

			// Pages move only when some of them are selected but not all. Moving every page or
			// none copies only the metadata.
			if ( movePages && pages.Count > 0 && pages.Count != Count )
			{
				// This array assumes every page in the list is in this document. A page that is
				// not here would leave trailing null slots in the array.
				Page[] original = new Page[Count - pages.Count];
				List<Page> movedPageCache = new List<Page>();
				int index = -1;
				for ( int j = 0; j < Count; j++ )
				{
					if ( !pages.Contains( this[j] ) )
					{
						original[++index] = this[j];
					}
					else
					{
						movedPageCache.Add( this[j] );
					}
				}

				// The remaining pages are rebuilt in their original order through Clear and
				// AddPageRange. This bypasses the Add override, so the parents of the pages left
				// behind are not reassigned.
				this.LoadedProperties.Clear();
				this.LoadedProperties.AddPageRange( original );

				bool bookmarked = false;
				foreach ( Page page in original )
				{
					if ( page.IsBookmarked )
					{
						bookmarked = true;
						break;
					}
				}
				this.HasBookmarkedPages = bookmarked;

				// Every selected page moves to the copy, and any bookmarked page among them marks
				// the copy as having bookmarked pages.
				foreach ( Page page in movedPageCache )
				{
					page.Parent = documentCopy;
					( ( ICollection<Page> ) documentCopy ).Add( page );
					if ( page.IsBookmarked )
					{
						documentCopy.HasBookmarkedPages = true;
					}
				}
				this.MarkModified();
			}
			( ( IStorageItem ) documentCopy ).MarkModified();
			return documentCopy;
		}

		/// <summary>
		/// Builds document properties from the document to send to Obnevio.
		/// </summary>
		/// <returns>A new instance of document properties containing information from the document.</returns>
		public virtual DocumentProperties CreateDocumentProperties()
		{
			DocumentProperties documentProperties = new DocumentProperties();
			documentProperties.AdditionalFields.AddRange( ( ( QFFields ) Fields ).AdditionalFields );
			documentProperties.EntryType = EntryType.Document;
			Fields.CopyFieldValuesTo( documentProperties.FieldValues );
			documentProperties.Id = -1;
			documentProperties.Name = this.Name;
			documentProperties.PageNumber = -1;
			foreach ( Page page in this )
			{
				LfPage lfPage = new LfPage();
				lfPage.AnnotationPath = page.AnnotationFile;
				lfPage.ImagePath = page.ImageFile;
				lfPage.LocationsPath = page.LocationFile;
				lfPage.TextPath = page.TextFile;
				documentProperties.PageStore.Add( lfPage );
			}
			documentProperties.ParentFolder = new FolderProperties();

			// The parent folder's name takes priority over FolderPath. With neither, the name is
			// empty.
			var folder = Parent as Folder;
			if ( folder != null )
			{
				documentProperties.ParentFolder.Name = folder.Name;
			}
			else if ( !string.IsNullOrEmpty( this.FolderPath ) )
			{
				documentProperties.ParentFolder.Name = this.FolderPath;
			}
			else
			{
				documentProperties.ParentFolder.Name = string.Empty;
			}

			documentProperties.TagValues.Assign( Tags.TagValueStore );
			documentProperties.Template = Fields.Template;
			return documentProperties;
		}



		/// <summary>
		/// Inserts the requested range of items and inserts them in the specified location. This is used for page collations.
		/// </summary>
		/// <param name="insertionPoint">Location where the pages will be inserted.</param>
		/// <param name="itemsToMove">Pages to be moved from one document to another.</param>
		public virtual void InsertImageRange( int insertionPoint, IImageItem[] itemsToMove )
		{
			if ( itemsToMove == null )
			{
				return;
			}

			// Items are inserted one after another from the insertion point, so they keep their
			// given order. A null array does nothing. Every item must be a Page, or the cast
			// throws.
			for ( int i = 0; i < itemsToMove.Length; i++ )
			{
				LoadedProperties.Insert( insertionPoint + i, ( Page ) itemsToMove[i] );
			}

			MarkModified();
		}

/// <summary>
/// Determines the index of a specific <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> in the document.
/// </summary>
/// <param name="item">The <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/>to locate in the document.</param>
/// <returns>
/// The index of <paramref name="item"/> if found in the list; otherwise, -1.
/// </returns>
		public virtual int IndexOf( Page item )
		{
			return LoadedProperties.IndexOf( item );
		}

		/// <summary>
		/// Determines the index of a specific <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> in the document.
		/// </summary>
		/// <param name="child">The <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> to locate in the document.</param>
		/// <returns>
		/// The index of <paramref name="child"/> if found in the list; otherwise, -1.
		/// </returns>
		public virtual int IndexOf( ISessionItem child )
		{
			Page page = child as Page;
			if ( page != null )
			{
				return this.IndexOf( page );
			}
			return -1;
		}

		/// <summary>
		/// Inserts a <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> to the document at the specified index.
		/// </summary>
		/// <param name="index">The index at which <paramref name="item"/> should be inserted.</param>
		/// <param name="item">The <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> to insert into the document.</param>
		public virtual void Insert( int index, Page item )
		{
			// Unlike Add, Insert does not set the page's parent.
			LoadedProperties.Insert( index, item );
			this.HasBookmarkedPages |= item.IsBookmarked;
			MarkModified();
		}

		/// <summary>
		/// Removes the <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> from the document at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the page to remove.</param>
		public virtual void RemoveAt( int index )
		{
			// The bookmark flag is recomputed by scanning the pages that remain, because the
			// removed page may have been the only bookmarked one.
			LoadedProperties.RemoveAt( index );
			bool bookmarked = false;
			foreach ( Page page in LoadedProperties )
			{
				if ( page.IsBookmarked )
				{
					bookmarked = true;
					break;
				}
			}
			this.HasBookmarkedPages = bookmarked;
			MarkModified();
		}

		/// <summary>
		/// Adds a <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> to the end of the document.
		/// </summary>
		/// <param name="documentPage">The <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> to insert into the document.</param>
		public virtual void Add( Page documentPage )
		{
			documentPage.Parent = this;
			LoadedProperties.Add( documentPage );
			this.HasBookmarkedPages |= documentPage.IsBookmarked;
			MarkModified();
		}

		/// <summary>
		/// Removes all pages from the document.
		/// </summary>
		public void Clear()
		{
			LoadedProperties.Clear();
			this.HasBookmarkedPages = false;
			MarkModified();
		}

		/// <summary>
		/// Determines if the a <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> is contained within the document.
		/// </summary>
		/// <param name="documentPage">The <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> to locate in the document.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="documentPage"/> is found in the document; otherwise <c>false</c>.
		/// </returns>
		public bool Contains( Page documentPage )
		{
			return LoadedProperties.Contains( documentPage );
		}

		/// <summary>
		/// Copies the entire document to a compatible one-dimensional array, starting at the specified index 
		/// of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional array to copy the document to.</param>
		/// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
		public void CopyTo( Page[] array, int arrayIndex )
		{
			LoadedProperties.CopyTo( array, arrayIndex );
		}

		/// <summary>
		/// Removes the first occurrence of a specific Page from the document.
		/// </summary>
		/// <param name="documentPage">The <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> to remove from the document.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="documentPage"/> is successfully removed; otherwise, <c>false</c>.
		/// </returns>
		public bool Remove( Page documentPage )
		{
			// The document is marked modified even when the page was not found.
			MarkModified();
			bool removed = LoadedProperties.Remove( documentPage );
			if ( removed )
			{
				bool bookmarked = false;
				foreach ( Page page in LoadedProperties )
				{
					if ( page.IsBookmarked )
					{
						bookmarked = true;
						break;
					}
				}
				this.HasBookmarkedPages = bookmarked;
			}
			return removed;
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An enumerator that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<Page> GetEnumerator()
		{
			return LoadedProperties.GetEnumerator();
		}

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ( ( IEnumerable ) LoadedProperties ).GetEnumerator();
		}

		// Order matters here. Geo files and child pages are deleted first, then the stored XML.
		// The loaded properties are disposed without being archived, and the flags end as Deleted
		// and Unloaded.
		void IStorageItem.Delete()
		{
			OnDelete();

			foreach ( IStorageItem storageItem in this )
			{
				if ( storageItem != null )
				{
					storageItem.Delete();
				}
			}
			if ( BPManager.Instance.SessionProcessor.CurrentScanDocument == this )
				BPManager.Instance.SessionProcessor.CurrentScanDocument = null;

			SetState( QFDocumentState.Modified, false );
			SetState( QFDocumentState.Deleted, true );
			BPManager.Instance.SessionProcessor.StorageManager.DeleteStoredDocument( StorageItemId );

			if ( loadedProperties != null )
			{
				loadedProperties.Dispose();
				loadedProperties = null;
			}
			UpdateState();

			SetState( QFDocumentState.Loaded, false );
			SetState( QFDocumentState.Unloaded, true );
		}

		/// <summary>
		/// Updates the document's modified state to <c>true</c>.
		/// </summary>
		public void MarkModified()
		{
			SetState( QFDocumentState.Modified, true );
		}

		bool IStorageItem.Save()
		{
			// A deleted document is never saved and returns false. A successful save clears
			// Modified.
			if ( !HasState( QFDocumentState.Deleted ) )
			{
				BPManager.Instance.SessionProcessor.StorageManager.SaveDocument( this );
				SetState( QFDocumentState.Modified, false );
				return true;
			}
			else
			{
				return false;
			}
		}

		IEnumerator<ISessionItem> IEnumerable<ISessionItem>.GetEnumerator()
		{
			return ( ( IEnumerable<ISessionItem> ) LoadedProperties ).GetEnumerator();
		}

		/// <summary>
		/// Validates the data within the document.
		/// </summary>
		/// <returns><c>true</c> if the document is valid, otherwise <c>false</c>.</returns>
		public bool Validate()
		{
			return OnValidate( null );
		}

		/// <summary>
		/// Validates the data within the document.
		/// </summary>
		/// <param name="errors">A list of strings.</param>
		/// <returns><c>true</c> if the document is valid, otherwise <c>false</c>.</returns>
		public bool Validate( List<string> errors )
		{
			return OnValidate( errors );
		}

		void IValidatedItem.Validate()
		{
			Validate();
		}

		void IValidatedItem.Validate( List<string> errors )
		{
			Validate( errors );
		}

		void IBPPublisher.Publish( XmlWriter writer, IServiceProvider provider )
		{
			// A document counts as electronic through either the state flag or its type. Only the
			// type decides which class is created on read.
			bool isElectronic = ( HasState( QFDocumentState.Electronic ) || this is IElectronicDocument );
			bool isIdentified = !HasState( QFDocumentState.Unidentified );
            bool isBookmarked = HasState( QFDocumentState.Bookmarked );
			bool isInvalid = HasState( QFDocumentState.Invalid );

			writer.WriteStartElement( "Document" );
			writer.WriteAttributeString( "Name", this.Name );
			XmlUtility.WriteAttributeString( writer, "Electronic", isElectronic );
			XmlUtility.WriteAttributeString( writer, "Identified", isIdentified );
			XmlUtility.WriteAttributeString( writer, "Invalid", isInvalid );
			// The class id is written as an int so that it reads back as a byte. Unidentified
			// documents write 0 or 255.
			XmlUtility.WriteAttributeString( writer, "DocumentClassId", ( int ) documentClassId );
			XmlUtility.WriteAttributeString( writer, "Agent", BPManager.Application.IsSilent );

			// GeoText is written whenever GEODATA exists. This depends on ReadFromPublishedXml
			// always adding the two keys together.
			if ( DocumentProperties.ContainsKey( "GEODATA" ) )
			{
				writer.WriteAttributeString( "GeoData", DocumentProperties["GEODATA"] );
				writer.WriteAttributeString( "GeoText", DocumentProperties["GEOTEXT"] );
			}

            // A failure to read the machine name is ignored, and the attribute is then simply left
            // out.
            if ( !BPManager.Application.IsTest )
			{
				try
				{
					writer.WriteAttributeString( "SourceMachine", System.Environment.MachineName );
				}
				catch ( System.InvalidOperationException )
				{
				}
			}

            // Bookmarked is written only when it is true. The reader defaults it to false.
            if ( isBookmarked )
            {
                XmlUtility.WriteAttributeString( writer, "Bookmarked", isBookmarked );
            }

			if ( !string.IsNullOrEmpty( this.DocumentClassName ) )
			{
				writer.WriteAttributeString( "DocumentClass", this.DocumentClassName );
			}
			var electronicDocument = this as IElectronicDocument;
			string electronicFile = string.Empty;
			if ( electronicDocument != null )
			{
				electronicFile = electronicDocument.ElectronicFile;
			}
			writer.WriteElementString( "ElectronicFile", electronicFile );
			writer.WriteStartElement( "DocumentProperties" );
			PublishFolder( writer );
			PublishVolume( writer );
			PublishTags( writer );
			PublishFields( writer );
			PublishTemplate( writer );
			PublishAdditionalFields( writer );
			writer.WriteElementString( "Comment", this.Comment );
			writer.WriteEndElement(); //"DocumentProperties"
			// An empty PropertyBag and StatusMessages are written to keep the element order the
			// reader skips over.
			writer.WriteElementString( "PropertyBag", string.Empty );
			this.Tokens.Publish( writer, provider );
			writer.WriteElementString( "StatusMessages", string.Empty );
			writer.WriteStartElement( "Pages" );
			// Pages that are not IBPPublisher write nothing, so Count can be higher than the
			// number of Page elements.
			XmlUtility.WriteAttributeString( writer, "Count", Count );
			for ( int i = 0; i < Count; i++ )
			{
				PublishPage( writer, ( ( QFPage ) this[i] ) );
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		#endregion

		#region Protected Members

		/// <summary>
		/// Gets the loaded document properties, loading the document from storage if it was unloaded.
		/// </summary>
		protected virtual QFLoadedDocumentProperties LoadedProperties
		{
			// The first null check skips the lock on the common path. The second check, inside the
			// lock, stops two threads from each creating properties for the same document. Loaded
			// is set before anything is read. When the document was unloaded, its pages and
			// metadata are then restored from session storage into this new instance.
			get
			{
				QFLoadedDocumentProperties properties = loadedProperties;
				if ( properties == null || loadingFromStorage )
				{
					lock ( this )
					{
						properties = loadedProperties;
						if ( properties == null )
						{
							properties = new QFLoadedDocumentProperties( this );
							loadingFromStorage = true;
							try
							{
								loadedProperties = properties;
								SetState( QFDocumentState.Loaded, true );
								if ( HasState( QFDocumentState.Unloaded ) )
								{
									LoadDocumentInternal();
								}
							}
							finally
							{
								loadingFromStorage = false;
							}
						}
					}
				}
				properties.RecordAccess();
				return properties;
			}
		}

		/// <summary>
		/// Returns a new, unloaded document class of the same type used by the
		/// CreateCopy method. By default returns a <see
		/// cref="Obnevio.QuickFields.ComponentModel.QFDocument"/> instance.
		/// </summary>
		/// <returns></returns>
		protected virtual IDocument CreateCopyDocumentObject()
		{
			return new QFDocument();
		}

/// <summary>
/// Validates the fields, tags, volume and name of this document.
/// </summary>
/// <param name="errors">A list of any known validation errors.</param>
/// <returns>
/// <c>true</c> if this document is valid, otherwise <c>false</c>.
/// </returns>
		protected virtual bool OnValidate( List<string> errors )
		{
			// Deleted documents always validate as true and keep their Invalid flag unchanged.
			if ( HasState( QFDocumentState.Deleted ) )
			{
				return true;
			}
			if ( errors == null )
			{
				errors = new List<string>();
			}

			bool valid = true;

			// A validator is attached the first time fields are validated, if none is set.
			if ( Fields.Validator == null )
			{
				Fields.Validator = new FieldValidation();
			}

			IValidatableItem validatableItem = Fields as IValidatableItem;

			if ( validatableItem != null )
			{
				valid &= validatableItem.Validate( errors );
			}

			// Tags and Volume are checked only while the earlier checks pass, so the errors list
			// holds the first failing group's messages. The name is always checked.
			if ( valid )
			{
				validatableItem = this.Tags as IValidatableItem;
				if ( validatableItem != null )
				{
					valid &= validatableItem.Validate( errors );
				}
			}

			if ( valid )
			{
				validatableItem = Volume as IValidatableItem;
				if ( validatableItem != null )
				{
					valid &= validatableItem.Validate( errors );
				}
			}

			string validateName;
			valid &= Document.ValidateName( Name, out validateName );
			if ( !string.IsNullOrEmpty( validateName ) )
			{
				errors.Add( validateName );
			}
			// Validation sets or clears Invalid, which in turn controls CanStore.
			SetState( QFDocumentState.Invalid, !valid );
			return valid;
		}

		/// <summary>
		/// Removes files associated with this document when it is deleted.
		/// </summary>
		protected virtual void OnDelete()
		{
			if ( DocumentProperties.ContainsKey( "GEODATA" ) )
			{
				string geoData = DocumentProperties["GEODATA"];
				if ( File.Exists( geoData ) )
				{
					File.Delete( geoData );
				}
			}
		}

		/// <summary>
		/// Checks the current state of the document and updates accordingly.
		/// </summary>
		protected virtual void UpdateState()
		{
			BPManager bpManager = BPManager.Instance;
			ISessionProcessor sessionProcessor = bpManager.SessionProcessor;

			QFLoadedDocumentProperties loadedProperties = this.loadedProperties;

			ISessionItem ancestor = Parent;
			// ParentLess and Unconnected are recomputed on every state query. Unconnected is set
			// when walking up the parents never reaches a Session item.
			SetState( QFDocumentState.ParentLess, ancestor == null );
			while ( ancestor != null )
			{
				if ( ancestor.ItemType == SessionItemType.Session )
					break;
				ancestor = ancestor.Parent;
			}
			SetState( QFDocumentState.Unconnected, ancestor == null );
			SetState( QFDocumentState.Current, ( sessionProcessor != null && sessionProcessor.CurrentScanDocument == this ) );
			SetState( QFDocumentState.Selected, bpManager.CurrentItem == this );
			// The folder-path comparison runs only for a loaded, identified document that is not
			// already modified. When the parent folder's name differs from the stored FolderPath,
			// ignoring case, the document is marked modified so it gets saved again. For example,
			// "Inbox" against "inbox" does not count as a change.
			if ( loadedProperties != null && ( documentState & QFDocumentState.Unloaded ) != QFDocumentState.Unloaded && ( documentState & QFDocumentState.Modified ) != QFDocumentState.Modified && ( documentState & QFDocumentState.Unidentified ) != QFDocumentState.Unidentified )
			{
				var folder = Parent as Folder;
				if ( folder != null &&
					( string.Compare( loadedProperties.FolderPath, folder.Name, true ) != 0 ) )
				{
					this.SetState( QFDocumentState.Modified, true );
				}
			}

			// Class ids 0 and 255 both mean unidentified. 255 is also the default that
			// ReadFromPublishedXml uses when the attribute is missing.
			SetState( QFDocumentState.Unidentified, ( documentClassId == 0 || documentClassId == 255 ) );
		}

		#endregion

		#region IList<Page> Members

		/// <summary>
		/// Gets or sets the <see cref="Obnevio.BatchProcessor.ComponentModel.Page"></see> at the specified index.
		/// </summary>
		[Browsable(false)]
		public virtual Page this[int index]
		{
			get
			{
				return LoadedProperties[index];
			}
			set
			{
				LoadedProperties[index] = value;
			}
		} 

		IImageItem ICompositeImageItem.this[int index]
		{
			get { return this[index]; }
		}
		#endregion

		#region ICollection<Page> Members

		/// <summary>
		/// Gets the number of <see cref="Obnevio.BatchProcessor.ComponentModel.Page"/> items in the document.
		/// </summary>
		[Browsable(false)]
		public virtual int Count
		{
			get
			{
				// While unloaded, this returns the page count cached at unload time, so counting
				// pages does not force a reload from storage. Once properties exist, it returns
				// the live count.
				if ( loadedProperties != null )
				{
					return LoadedProperties.Count;
				}
				return pageCount;
			}
		}

		/// <summary>
		/// Gets the number of <see cref="Obnevio.BatchProcessor.IImageItem"/> items in the document.
		/// </summary>
		[Browsable(false)]
		public virtual int ImageCount
		{
			get { return LoadedProperties.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether the document is read-only.
		/// </summary>
		[Browsable(false)]
		public virtual bool IsReadOnly
		{
			get { return false; }
		}

		#endregion

		#region ICompositeImageItem Members

		/// <summary>
		/// Gets all of the images within this document that implements <see cref="Obnevio.BatchProcessor.IImageItem"/>
		/// </summary>
		[Browsable(false)]
		public virtual System.Collections.IEnumerable Images
		{
			get { return Pages; }
		}

		#endregion

		#region IStorageItem Members

		[Browsable(false)]
		string IStorageItem.XmlFile { get; set; }

		[Browsable(false)]
		string IStorageItem.Id
		{
			get { return storageId; }
			set { storageId = value; }
		}

		/// <summary>
		/// Gets the storage identifier for current item.
		/// </summary>
		[Browsable(false)]
		public string StorageItemId
		{
			get { return ( ( IStorageItem ) this ).Id; }
		}

        private static int GetNextKey()
        {
            return System.Threading.Interlocked.Increment(ref itemKeySeed);
        }

		/// <summary>
		/// Gets a value indicating if the current document can be stored.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanStore
		{
			get
			{
				return !HasState( QFDocumentState.Invalid );
			}
		}

		#endregion

		#region ISessionItem Members

		/// <summary>
		/// Gets the item type.
		/// </summary>
		[Browsable(false)]
		public virtual SessionItemType ItemType
		{
			get { return SessionItemType.Document; }
		}

		/// <summary>
		/// Gets or sets the parent of the item.
		/// </summary>
		[Browsable(false)]
		public virtual ISessionItem Parent
		{
			get
			{
				// The parent is held through a weak reference, so a collected parent reads as null
				// and the document becomes ParentLess.
				if ( ( parent != null ) && parent.IsAlive )
				{
					return ( ISessionItem ) parent.Target;
				}
				return null;
			}
			set
			{
				if ( value != null )
				{
					parent = new WeakReference( value );
				}
				else
				{
					parent = null;
				}
			}
		}

		/// <summary>
		/// Gets the item key.
		/// </summary>
		/// <value>String containing an incrementing number.</value>
		[Browsable(false)]
		public virtual string Key
		{
			get { return itemKey.ToString(); }
			// Keys are fixed per instance, and setting one throws.
			set { throw ER.NewNotSupportedException(); }
		}

		#endregion

		#region INamedItem Members

		/// <summary>
		/// Gets or sets the name of the document.
		/// </summary>
		[Browsable(true)]
		[EditPanelDisplayOptions( TitleBarHeight = 0,  Border = 0, SelectionStyle = SelectionStyle.NoTitleBorder, TitleBorderOnly = false, TitleFontSize = 8, MarginTop = 7, MarginBottom = 15 )]
		[EditControl( "Obnevio.BatchProcessor.UI.DocumentNameControl, Obnevio.BatchProcessor.UI", false, Location = EditPanelLocation.Header )]
		public virtual string Name
		{
			get { return name; }
			set
			{
				string tempValue;
				if ( value != null )
				{
					// Line breaks are removed from names, and null becomes empty. Only a real
					// change marks the document modified.
					tempValue = System.Text.RegularExpressions.Regex.Replace( value, "[\r\n]+", string.Empty );
				}
				else
				{
					tempValue = string.Empty;
				}
				if ( name != tempValue )
				{
					name = tempValue;
					MarkModified();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating if the name can be changed.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanRename
		{
			get { return !HasState( QFDocumentState.FixedName ); }
		}

		#endregion

		/// <summary>
		/// Gets the children of a document, i.e. pages.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<ISessionItem> Children
		{
			get { return this; }
		}

		[Browsable(false)]
		ISessionItem ICompositeTreeItem.this[int index]
		{
			get { return this[index]; }
		}

		/// <summary>
		/// Gets the number of children in the document, i.e. number of pages.
		/// </summary>
		[Browsable(false)]
		int ICompositeTreeItem.ChildCount
		{
			get { return Count; }
		}

		/// <summary>
		/// Gets a value indicating if the document is identified or not.
		/// </summary>
		/// <returns><c>true</c> if the document is identified, otherwise <c>false</c>.</returns>
		[Browsable(false)]
		public virtual bool IsIdentified
		{
			get
			{
				return !HasState( QFDocumentState.Unidentified );
			}
		}

		/// <summary>
		/// Indicates whether the document has unsaved changes.
		/// </summary>
		[Browsable(false)]
		public bool IsModified
		{
			get { return HasState( QFDocumentState.Modified ); }
			set { SetState( QFDocumentState.Modified, value ); }
		}

		/// <summary>
		/// Indicates whether the document is valid.
		/// </summary>
		[Browsable(false)]
		public bool IsValid
		{
			get { return !HasState( QFDocumentState.Invalid ); }
			set { SetState( QFDocumentState.Invalid, !value ); }
		}

		/// <summary>
		/// Determines if a document has been labeled as a bookmarked document or not.
		/// </summary>
		[Browsable(false)]
		public bool IsBookmarked
		{
			get { return HasState( QFDocumentState.Bookmarked ); }
			set { SetState( QFDocumentState.Bookmarked, value ); }
		}

		/// <summary>
		/// Determines if this document has pages that have been labeled as
		/// being bookmarked.
		/// </summary>
		[Browsable(false)]
		public bool HasBookmarkedPages
		{
			get { return HasState( QFDocumentState.BookmarkedPages ); }
			set { SetState( QFDocumentState.BookmarkedPages, value ); }
		}

		#region IDocument Members

		[Browsable(false)]
		RevisionProcessCollection ISupportRevisionProcessing.RevisionProcesses
		{
			get
			{
				// Unidentified documents, and classes without revision support, yield null.
				if ( !HasState( QFDocumentState.Unidentified ) )
				{
					var revisionDocumentClass = this.DocumentClass as ISupportRevisionProcessing;
					if ( revisionDocumentClass != null )
					{
						return revisionDocumentClass.RevisionProcesses;
					}
				}
				return null;
			}
		}

		#endregion
	}
}
