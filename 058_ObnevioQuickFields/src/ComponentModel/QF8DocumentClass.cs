/*
 * Defines a document class that keeps its name, folder path, template, fields, tags and volume in
 * the inherited DocumentProperties. It also exposes extra option objects for an edit panel and
 * supplies connection data from its Profile to storage. When session XML is written, the template
 * and additional fields are archived into a repository info object created on demand, and a forced
 * cleanup of unused repository items runs. Elements are then emitted in a fixed order that
 * OnReadSessionXml reads back by position, either inline or from an external file. Repository info
 * objects are shared through a static container keyed by server and repository. After stores and
 * deletions, a throttled cleanup drops repository items that the template and additional fields no
 * longer mark as used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Serialization;
using Obnevio.QuickFields.Runtime;
using Obnevio.UI.EditPanel;
using Obnevio.QuickFields.UI.DocumentClassOptions;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Represents a Quick Fields 8 document class object
    /// </summary>
    [SRDisplayName("QF8DocumentClass_DisplayName")]
    [SRBitmap("QFDocumentClassIcon")]
    [SREditPanelHeader("Category_Fields", "Category_Options")]
    [WizardIgnore(true)]
    [Designer(typeof(Obnevio.QuickFields.ComponentModel.Design.QF8DocumentClassDesigner), typeof(Obnevio.BatchProcessor.BPItemDesigner))]
    [Designer(typeof(Obnevio.QuickFields.ComponentModel.Design.QFStandardVerbDesigner), typeof(Obnevio.BatchProcessor.ComponentModel.Design.FieldVerbDesigner))]
    [Designer(typeof(Obnevio.QuickFields.ComponentModel.Design.RevisionProcessesFieldVerbDesigner), typeof(Obnevio.BatchProcessor.ComponentModel.Design.FieldVerbDesigner))]
    [HelpTopic(Keyword = "Configuring Document Properties")]
    public class QF8DocumentClass : QFDocumentClass, ISupportConnections
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public QF8DocumentClass()
            : base()
        {
            // The option objects are kept in the order they are added here, and the Options
            // property returns them in that same order.
            options.Add(new GeneralPropertiesOption());
            options.Add(new DocumentStorageOption());
            options.Add(new TagsOption());
            options.Add(new SampleImagesOption2());
            options.Add(new Obnevio.QuickFields.UI.DocumentClassOptions.DocumentMergingOption());
            options.Add(new RunWorkflowOption());
            // Both objects are created up front because OnWriteSessionXml writes them
            // unconditionally, while OnReadSessionXml only refills them when their elements are
            // present.
            ReviewerOptions = new ReviewerOptions();
            DocumentAccessRightsOptions = new DocumentAccessRightsOptions();
        }

        /// <summary>
        /// Stays true until OnReadSessionXml runs, so only a class that has never been loaded from
        /// session XML or a cache file reports IsNewItem.
        /// </summary>
        private bool isnewItem = true;
        private Type outputProcessType;

        /// <summary>
        /// Name of this document class
        /// </summary>
        [SRDisplayName("DefaultDocumentName")]
        [EditControl(typeof(Obnevio.QuickFields.UI.QFDocumentNameControl), false, Location = EditPanelLocation.Above)]
        [EditPanelDisplayOptions(TitleBarHeight = 0,
            Border = 0, SelectionStyle = SelectionStyle.SelectEntireRow, TitleBorderOnly = false, TitleFontSize = 8f,
            MarginTop = 3, MarginBottom = 0, MarginLeft = 3, MarginRight = 3)]
        [Sortable(0)]
        public override string DocumentName
        {
            // Name, folder path, template, fields, tags and volume are not stored in this class;
            // each accessor forwards to DocumentProperties, so replacing that object changes all
            // of them together.
            get
            {
                return DocumentProperties.DocumentName;
            }
            set
            {
                DocumentProperties.DocumentName = value;
            }
        }

        /// <summary>
        /// The value is written to session XML only during remote publishing, with 0 written
        /// otherwise, and is read back only when a RemoteId element is present; ClearRemoteIds
        /// resets it.
        /// </summary>
        int remoteId;
        public int RemoteId
        {
            get
            {
                return remoteId;
            }
            set
            {
                remoteId = value;
            }
        }

        /// <summary>
        /// Description of this document class
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets the list of options
        /// </summary>
        [SRDisplayName("Category_Options")]
        [SRCategory("Category_Options")]
        [EditControl(typeof(Obnevio.QuickFields.UI.DocumentClassOptions.DocumentClassOptionsEditControl), false)]
        [EditPanelDisplayOptions(Border = 0, SelectionStyle = SelectionStyle.SelectEntireRow, TitleBorderOnly = false, TitleFontSize = 8f)]
        public virtual IEnumerable<IDocumentClassOption> Options
        {
            get { return options; }
        }
        /// <summary>
        /// Backing list filled once in the constructor; the Options property exposes it typed as
        /// IEnumerable.
        /// </summary>
        List<IDocumentClassOption> options = new List<IDocumentClassOption>();
        public static string OptionsPropertyName = "Options";

        [Browsable(false)]
        public override string Count
        {
            get
            {
                return base.Count;
            }
            set
            {
                base.Count = value;
            }
        }

        [DesignerVisible(false)]
        [Browsable(false)]
        public override SampleImages SampleImages
        {
            get
            {
                return base.SampleImages;
            }
        }

        [DesignerVisible(false)]
        [Browsable(false)]
        public bool ViewOnly { get; private set; }

        [EditControl(typeof(Obnevio.QuickFields.UI.QFFolderPathEditControl), false, Location = EditPanelLocation.Above, ShowInstructions = false)]
        [SRDisplayName("FolderPath")]
        [SRCategory("Category_Properties")]
        [EditPanelDisplayOptions(TitleBarHeight = 0,
            Border = 0, SelectionStyle = SelectionStyle.SelectEntireRow, TitleBorderOnly = false, TitleFontSize = 8f, MarginTop = 6, MarginBottom = 12, MarginLeft = 3, MarginRight = 3)]
        [Sortable(1)]
        [Browsable(true)]
        public virtual string FolderPath
        {
            get
            {
                return DocumentProperties.FolderPath;
            }
            set
            {
                DocumentProperties.FolderPath = value;
            }
        }

        [Browsable(false)]
        public bool ValidateFolderPath
        {
            get
            {
                // Stored in SendingDocumentOptions, so the value is read and written by that
                // object's ReadXml and WriteXml, just like Version below.
                return SendingDocumentOptions.ValidateFolderStructure;
            }
            set
            {
                SendingDocumentOptions.ValidateFolderStructure = value;
            }
        }

        /// <summary>
        /// Template for frequently used forms
        /// </summary>
        [EditControl(typeof(Obnevio.QuickFields.UI.QFTemplateComboBox), false)]
        [SRDisplayName("TemplateDisplayName")]
        [SRCategory("Category_Fields")]
        [Sortable(1)]
        [EditPanelDisplayOptions(Border = 0, SelectionStyle = SelectionStyle.SelectEntireRow, TitleBorderOnly = false, TitleFontSize = 8f)]
        [RefreshProperties(RefreshProperties.All)]
        public virtual TemplateProperties Template
        {
            get
            {
                return DocumentProperties.Template;
            }
            set
            {
                DocumentProperties.Template = value;
            }
        }

        [EditControl(typeof(Obnevio.BatchProcessor.UI.FieldViewerEditPanel), false, ShowInstructions = false)]
        [SRCategory("Category_Fields")]
        [Sortable(100)]
        [DesignerVisible(false)]
        [RefreshProperties(RefreshProperties.All)]
        [EditPanelDisplayOptions(Border = 0, SelectionStyle = SelectionStyle.SelectEntireRow, TitleBorderOnly = false, TitleFontSize = 8f, TitleBarHeight = 0, Offset = -8)]
        public virtual BPFields Fields
        {
            get
            {
                return DocumentProperties.Fields;
            }
        }

        [Browsable(false)]
        [DesignerVisible(false)]
        public virtual Tags Tags
        {
            get { return DocumentProperties.Tags; }
        }

        [Browsable(false)]
        public virtual VolumeProperties Volume
        {
            get
            {
                return DocumentProperties.Volume;
            }
            set
            {
                DocumentProperties.Volume = value;
            }
        }

        [Browsable(false)]
        public bool Version
        {
            get
            {
                return SendingDocumentOptions.VersionNewDocuments;
            }
            set
            {
                SendingDocumentOptions.VersionNewDocuments = value;
            }
        }

        [Browsable(false)]
        public IList<FieldProperties> TemplateFields
        {
            get
            {
                return DocumentProperties.Fields.Fields;
            }
        }

        /// <summary>
        /// Returns the type of output process that is associated for this DocumentClass
        /// </summary>
        [Browsable(false)]
        public override Type OutputProcessType
        {
            get
            {
                // Fixed to QFOutputProcess on the first read; nothing in this class assigns the
                // field otherwise, so every read returns that type.
                if (outputProcessType == null)
                {
                    this.outputProcessType = typeof(Runtime.QFOutputProcess);
                }
                return outputProcessType;
            }
        }

        [Browsable(false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Renaming also renames the connection profile when one is set, keeping
                // ProfileName equal to Name.
                base.Name = value;
                if (this.Profile != null)
                {
                    Profile.ProfileName = value;
                }
            }
        }

        [Browsable(false)]
        public override SendingDocumentOptions SendingDocumentOptions
        {
            get
            {
                return base.SendingDocumentOptions;
            }
            set
            {
                base.SendingDocumentOptions = value;
            }
        }

        [Browsable(false)]
        public ReviewerOptions ReviewerOptions { get; private set; }

        [Browsable(false)]
        public DocumentAccessRightsOptions DocumentAccessRightsOptions { get; private set; }

        [Browsable(false)]
        public RepositoryInfo Repository
        {
            get
            {
                // Created on first access, so this getter never returns null; OnReadSessionXml may
                // instead assign a shared instance from the static container before any access.
                if (repositoryInfo == null)
                {
                    repositoryInfo = new QF8RepositoryInfo(this);
                }
                return repositoryInfo;
            }
        }

        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(UpdatePageOptions) }, false)]
        [Sortable(22)]
        [SRDisplayName("SendingPageOptions_DisplayName")]
        [SRInstructions("SendingDocumentOptions_Instructions")]
        [SRCategory("Category_Settings")]
        [EditPanelDisplayOptions(Border = 0, SelectionStyle = SelectionStyle.SelectEntireRow, TitleBorderOnly = false, TitleFontSize = 8f)]
        [Browsable(false)]
        public override UpdatePageOptions UpdatePageOptions
        {
            get
            {
                return base.UpdatePageOptions;
            }
            set
            {
                base.UpdatePageOptions = value;
            }
        }

        [SRCategory("Category_Settings")]
        [Sortable(23)]
        [SRDisplayName("UpdatingMetadataOptions_DisplayName")]
        [SRInstructions("SendingDocumentOptions_Instructions")]
        [Browsable(false)]
        public override MetadataUpdateOptions MetadataUpdateOptions
        {
            get
            {
                return base.MetadataUpdateOptions;
            }
            set
            {
                base.MetadataUpdateOptions = value;
            }
        }


        [Browsable(false)]
        [DesignerVisible(false)]
        public override int DocumentLength
        {
            get
            {
                return base.DocumentLength;
            }
            set
            {
                base.DocumentLength = value;
            }
        }

        /// <summary>
        /// Document class name
        /// </summary>
        [SRDisplayName("DocumentClassNameName")]
        [SRInstructions("DocumentClassNameInstructions")]
        [EditControl("Obnevio.UI.EditPanel.EditTextBoxControl, Obnevio.Project", false, ShowInstructions = false)]
        [Sortable(1)]
        [EditPanelDisplayOptions(Border = 0, SelectionStyle = SelectionStyle.SelectEntireRow, TitleBorderOnly = false, TitleFontSize = 8f)]
        [SRCategory("Category_Settings")]
        [Browsable(false)]
        public virtual string DocClassName
        {
            get { return base.Name; }
            set
            {
                // Writes base.Name directly and raises a change notification only when the value
                // differs; unlike the Name setter, it does not copy the value into
                // Profile.ProfileName.
                if (base.Name != value)
                {
                    string oldValue = base.Name;
                    base.Name = value;
                    OnPropertyChanged("DocClassName", oldValue, value);
                }
            }
        }

        [Browsable(false)]
        public IConnectionFactory ConnectionFactory
        {
            get
            {
                // Created on first use and reused afterwards; BrowseForFolder,
                // PrepareStoreDocumentOptions and QF8RepositoryInfo.CreateProvider all obtain the
                // factory through this property.
                if (this.connectionFactory == null)
                {
                    this.connectionFactory = new Lfs90ConnectionFactory();
                }
                return this.connectionFactory;
            }
        }
        IConnectionFactory connectionFactory;

        [Browsable(false)]
        public ConnectionProfile ConnectionProfile
        {
            get { return Profile; }
        }

        [Browsable(false)]
        public ConnectionInfo ConnectionInfo
        {
            get
            {
                // Returns null when no profile is set, and a new ToConnectionInfo result on each
                // read otherwise, so callers receive the profile's state at the moment of the
                // call.
                if (Profile != null)
                {
                    return Profile.ToConnectionInfo();
                }
                return null;
            }
        }

        [Browsable(false)]
        public string RepositoryName
        {
            get
            {
                return Profile != null ? Profile.Repository : null;
            }
        }

        [Browsable(false)]
        public bool IsNewItem
        {
            get { return isnewItem; }
        }


        public void ClearRemoteIds()
        {
            // Zeroes this class's id and the RemoteId, TextRemoteId and LocRemoteId of every
            // sample image; when SampleImages is null only the class id is reset.
            this.RemoteId = 0;
            if (SampleImages != null)
            {
                foreach (var image in SampleImages)
                {
                    image.RemoteId = 0;
                    image.TextRemoteId = 0;
                    image.LocRemoteId = 0;
                }
            }
        }

        public void ChangeVolume()
        {
            try
            {
                // The helper receives the current volume. If it returns a volume whose name
                // matches the current one ignoring case (for example Default and DEFAULT), nothing
                // changes and no update is raised. Any other result, null included, replaces the
                // volume and triggers OnAfterChangeVolume.
                VolumeProperties volumeProperties = ObnevioDocumentClassHelper.ChangeVolume(this, this.DocumentProperties.Volume);
                if (volumeProperties != null && this.DocumentProperties.Volume != null && String.Compare(volumeProperties.Name, this.DocumentProperties.Volume.Name, true) == 0)
                {
                    return;
                }

                this.DocumentProperties.Volume = volumeProperties;
                OnAfterChangeVolume();
            }
            catch (Exception x)
            {
                // Errors from the helper or the update are shown to the user instead of
                // propagating to the caller.
                Obnevio.Project.BaseProject.ShowErrorMessage(x);
            }
        }

        public void BrowseForFolder(string initialPath = null)
        {
            try
            {
                // A null start path becomes an empty string before it is handed to the helper.
                if (initialPath == null)
                {
                    initialPath = string.Empty;
                }
                String s = ObnevioDocumentClassHelper.BrowseForFolder(ConnectionFactory, ConnectionInfo, initialPath);
                // A null or empty result, or the path already set, leaves the folder untouched and
                // skips OnAfterBrowseForFolder.
                if (!string.IsNullOrEmpty(s) && s != this.DocumentProperties.FolderPath)
                {
                    this.DocumentProperties.FolderPath = s;
                    OnAfterBrowseForFolder();
                }
            }
            catch (Exception x)
            {
                Obnevio.Project.BaseProject.ShowErrorMessage(x);
            }
        }

        bool ISupportConnections.ApplyAuthenticationChange(ConnectionProfile newProfile)
        {
            // Copies the new profile's settings into the existing Profile object instead of
            // replacing the reference, so code holding Profile sees the change; the method reports
            // success unconditionally.
            Profile.Assign(newProfile, false);
            return true;
        }

        /// <summary>
        /// Minimum gap between non-forced cleanups. lastRepositoryCleanupTime starts at the default
        /// DateTime value, so the first call is never inside the cooldown.
        /// </summary>
        static readonly TimeSpan RepositoryCleanupCooldown = TimeSpan.FromSeconds(5);
        DateTime lastRepositoryCleanupTime;

        /// <summary>
        /// Releases repository information that is no longer used by this document class,
        /// unless the session is busy or documents of this class are still present.
        /// </summary>
        /// <param name="referenceItem">Item whose storage or deletion triggered the cleanup.</param>
        /// <param name="forceClean">True to clean up regardless of the item type and the cooldown.</param>
        public virtual void CleanupRepositoryInfo(ISessionItem referenceItem, bool forceClean)
        {
            // Don't cleanup too often.
            bool isWithinCooldown = (DateTime.UtcNow - lastRepositoryCleanupTime) < RepositoryCleanupCooldown;
            // Operator precedence groups this as forceClean OR (outside the cooldown AND item not
            // null AND item is a document or template class). Example: after a cleanup at 0 s, a
            // store at 3 s is skipped and one at 6 s runs. A forced call runs at any time and for
            // any item.
            if (forceClean || !isWithinCooldown && referenceItem != null && (referenceItem.ItemType == SessionItemType.DocumentClass || referenceItem.ItemType == SessionItemType.TemplateClass))
            {
                var processor = QFManager.Instance.SessionProcessor;
                // Nothing is cleaned while the session processor is storing, scanning or
                // processing, and the timestamp is left alone, so the next call can try again
                // immediately.
                if(!processor.IsStoring && !processor.IsScanning && !processor.IsProcessing)
                {
                    var documentManager = QFManager.CurrentSession.DocumentManager;
                    // Documents of this class still in the session keep every repository item;
                    // returning here also leaves the timestamp unchanged.
                    if(documentManager.HasDocumentOfClass(this))
                    {
                        return;
                    }
                    if (repositoryInfo != null)
                    {
                        // Mark and sweep: TrackUnusedItems starts tracking, each NotifyItemIsInUse
                        // marks the template or one additional field as used, and
                        // RemoveUnusedItems drops what was not marked, so the three steps must
                        // stay in this order.
                        repositoryInfo.TrackUnusedItems();
                        repositoryInfo.NotifyItemIsInUse(Template);
                        foreach(var field in this.Fields.AdditionalFields)
                        {
                            repositoryInfo.NotifyItemIsInUse(field);
                        }
                        repositoryInfo.RemoveUnusedItems();
                    }

                    // Recorded after every attempt that passes the checks above, even when no
                    // repository info exists yet, which starts a new cooldown period.
                    lastRepositoryCleanupTime = DateTime.UtcNow;
                }
            }
        }

        public override void CleanupAfterStore(ISessionItem storageItem, StoreDocumentOptions options)
        {
            base.CleanupAfterStore(storageItem, options);
            // Non-forced, so the cleanup runs only for document or template class items outside
            // the cooldown; the same holds after deletion below.
            CleanupRepositoryInfo(storageItem, false);
        }

        public override void CleanupAfterDeletion(ISessionItem deletedItem)
        {
            base.CleanupAfterDeletion(deletedItem);
            CleanupRepositoryInfo(deletedItem, false);
        }

        public override void PrepareDocumentForStore(IDocument document, IDictionary<string, object> properties, StoreDocumentOptions options)
        {
            base.PrepareDocumentForStore(document, properties, options);
        }

        public override void PrepareStoreDocumentOptions(StoreDocumentOptions options)
        {
            // Registers the connection objects and this class's option objects in the store
            // options' service container before the base implementation runs.
            options.ServiceContainer.AddService(typeof(IConnectionFactory), this.ConnectionFactory);
            options.ServiceContainer.AddService(typeof(ConnectionInfo), this.ConnectionInfo);
            options.ServiceContainer.AddService(typeof(ISupportConnections), this);
            options.ServiceContainer.AddService(typeof(ConnectionProfile), this.Profile);
            options.ServiceContainer.AddService(typeof(SendingDocumentOptions), this.SendingDocumentOptions);
            options.ServiceContainer.AddService(typeof(UpdatePageOptions), this.UpdatePageOptions);
            options.ServiceContainer.AddService(typeof(MetadataUpdateOptions), this.MetadataUpdateOptions);
            options.ServiceContainer.AddService(typeof(RunWorkflowOptions), this.RunWorkflowOptions);
            base.PrepareStoreDocumentOptions(options);
        }

        protected internal override void OnAfterUpdateConnectionInfo()
        {
            // Lets add-ins react to the changed connection before the item processor refreshes
            // this item.
            QFManager.Instance.AddInManager.RunAddInEvent("QF8DocumentClassUpdateConnectionInfo", this, Obnevio.BatchProcessor.BPManager.Instance, AddInExecutionSource.Update);
            BPManager.Instance.ItemProcessor.UpdateItem(this);
        }

        protected override void InitializeTokens(List<Token> list)
        {
            base.InitializeTokens(list);
        }

        protected override void OnWriteSessionXml(XmlWriter writer, IServiceProvider provider)
        {
            // Scope built over the caller's provider, to which this class, its repository info
            // field and its fields are added for the nested writers.
            ServiceContainer currentScope = new ServiceContainer(provider);

            currentScope.AddService(typeof(ISupportConnections), this);
            currentScope.AddService(typeof(RepositoryInfo), repositoryInfo);
            currentScope.AddService(typeof(IFieldService), this.Fields);

            // Remember settings
            if (Repository != null)
            {
                // The Repository getter creates the info if needed, so this block runs on every
                // write. It archives the current template and additional fields, then forces a
                // cleanup that bypasses the cooldown and item type checks.
                Repository.ArchiveTemplate(this.Fields.Template);
                repositoryInfo.ArchiveAdditionalFields(this.Fields.AdditionalFields);
                CleanupRepositoryInfo(this, true);
            }


            // The element order below must match the reads in OnReadSessionXml: Name, RemoteId,
            // Description, DocumentLength, Count, the option blocks, Enabled, the extra
            // properties, RepositoryInfo, then the collections in this order.
            writer.WriteStartElement("DocumentClass");
            // Written as an int but read back in OnReadSessionXml with GetAttributeAsByte.
            writer.WriteAttributeString("Id", (int)DocumentClassId);
            writer.WriteAttributeString("Action.EnableRunAtStore", RunAtStore);
            writer.WriteAttributeString("UseFirstToken", QFSettings.Current.LegacyFieldTokenBehavior);

            writer.WriteAttributeString("Type", this.GetType().AssemblyQualifiedName);

            writer.WriteElementString("Name", this.Name);
            // A real id is written only when the provider is a BPManager doing remote publishing;
            // every other write stores 0.
            if (provider is BPManager bpManager && bpManager.IsRemotePublishing)
            {
                writer.WriteElementString("RemoteId", RemoteId);
            }
            else
            {
                writer.WriteElementString("RemoteId", 0);
            }
            writer.WriteElementString("Description", this.Description);
            writer.WriteElementString("DocumentLength", this.DocumentLength.ToString());
            writer.WriteElementString("Count", this.Count);

            SendingDocumentOptions.WriteXml(writer, provider);
            UpdatePageOptions.WriteXml(writer, provider);
            MetadataUpdateOptions.WriteXml(writer, provider);
            this.RunWorkflowOptions.WriteXml(writer, provider);

            this.ReviewerOptions.WriteXml(writer, provider);
            this.DocumentAccessRightsOptions.WriteXml(writer, provider);

            writer.WriteElementString("Enabled", Enabled.ToString());

            // Extra properties go between Enabled and RepositoryInfo, the same position at which
            // OnReadSessionXmlProperties reads them.
            OnWriteSessionXmlProperties(writer, currentScope);
            SessionSerializeHelper.WriteObject(Repository, writer, currentScope);

            SessionSerializeHelper.WriteObject(this.Identifications, writer, currentScope);
            SessionSerializeHelper.WriteObject(this.ImageProcesses, writer, currentScope);

            SessionSerializeHelper.WriteObject(this.EndIdentifications, writer, currentScope);

            SessionSerializeHelper.WriteObject(this.PostProcesses, writer, currentScope);
            SessionSerializeHelper.WriteObject(this.DocumentProperties, writer, currentScope);
            SessionSerializeHelper.WriteObject(this.SampleImages, writer, currentScope);
            SessionSerializeHelper.WriteObject(this.RevisionProcesses, writer, currentScope);

            writer.WriteEndElement();
        }

        public void LoadCacheFile(String filename)
        {
            // A null, empty or nonexistent path is ignored without error and leaves the class
            // unchanged.
            if (!string.IsNullOrEmpty(filename) && System.IO.File.Exists(filename))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;
                settings.CheckCharacters = false;
                // The six collections are emptied before the file is read, while scalar properties
                // such as Name are simply overwritten by the read.
                this.Identifications.Clear();
                this.ImageProcesses.Clear();
                this.EndIdentifications.Clear();
                this.PostProcesses.Clear();
                this.SampleImages.Clear();
                this.RevisionProcesses.Clear();

                using (XmlReader xmlReader = XmlReader.Create(filename, settings))
                {
                    // Moves onto the first node, which must be the DocumentClass element for
                    // anything to load. A zero version and a null provider are passed, and
                    // IsModified is cleared once the read returns.
                    xmlReader.Read();
                    OnReadSessionXml(xmlReader, new Version(), null);
                }
                IsModified = false;
            }
        }

        protected override void OnReadSessionXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Marks the class as loaded even when the current element turns out not to be
            // DocumentClass.
            isnewItem = false;
            if (reader.Name == "DocumentClass")
            {
                XmlReader xmlReader = reader;
                bool external = false, viaExternal = false;
                // A FilePath attribute redirects the body to a separate XML file. The outer reader
                // steps past the DocumentClass start element, and every read below uses a new
                // reader over that file, which is closed at the end.
                var externalFilePath = reader.GetAttribute("FilePath");
                if (!string.IsNullOrEmpty(externalFilePath))
                {
                    viaExternal = true;
                    reader.Read();
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreWhitespace = true;
                    settings.IgnoreComments = true;
                    settings.CheckCharacters = false;
                    xmlReader = XmlReader.Create(externalFilePath, settings);
                    xmlReader.Read();
                    external = true;
                }

                ServiceContainer currentScope = new ServiceContainer(provider);
                currentScope.AddService(typeof(ISupportConnections), this);
                // When redirected, attributes come from the external file's first node rather than
                // from the outer element.
                var viewOnlyAttribute = xmlReader.GetAttribute("ViewOnly");
                if (!string.IsNullOrEmpty(viewOnlyAttribute))
                {
                    this.ViewOnly = bool.Parse(viewOnlyAttribute);
                }

                // Missing attributes fall back to id 0 and RunAtStore true.
                DocumentClassId = xmlReader.GetAttributeAsByte("Id", (byte)0);
                RunAtStore = xmlReader.GetAttributeAsBoolean("Action.EnableRunAtStore", true);
                // Moves into the first child, and from here elements are consumed by position.
                // Name, DocumentLength and Count must be present, while RemoteId and Description
                // may be absent.
                xmlReader.Read();
                Name = xmlReader.ReadElementContentAsString();
                if (xmlReader.Name == "RemoteId")
                {
                    this.RemoteId = xmlReader.ReadElementContentAsInt();
                }
                if (xmlReader.Name == "Description")
                {
                    this.Description = xmlReader.ReadElementContentAsString();
                }
                DocumentLength = xmlReader.ReadElementContentAsInt();
                Count = xmlReader.ReadElementContentAsString();

                // Files with a SendingOptions element have four consecutive elements read as
                // strings and discarded, which leaves the option objects at their current values.
                // Otherwise the three option blocks are read, plus an optional RunWorkflowOptions.
                if (xmlReader.Name == "SendingOptions")  //for backward compatibility
                {
                    xmlReader.ReadElementContentAsString();  // MergeSeparatorLocation 
                    xmlReader.ReadElementContentAsString();  // VoiceNoteMergeOption 
                    xmlReader.ReadElementContentAsString();  // ExportTargetType
                    xmlReader.ReadElementContentAsString();  // ValidateFolderPath
                }
                else
                {
                    SendingDocumentOptions.ReadXml(xmlReader, version, provider);
                    UpdatePageOptions.ReadXml(xmlReader, version, provider);
                    MetadataUpdateOptions.ReadXml(xmlReader, version, provider);
                    if (xmlReader.Name == "RunWorkflowOptions")
                    {
                        this.RunWorkflowOptions.ReadXml(xmlReader, version, provider);
                    }
                }
                // ReviewerOptions, DocumentAccessRightsOptions and Enabled are optional; when they
                // are absent, the constructor-created objects and the current Enabled value stay.
                if (xmlReader.Name == "ReviewerOptions")
                {
                    this.ReviewerOptions.ReadXml(xmlReader, version, provider);
                }
                if (xmlReader.Name == "DocumentAccessRightsOptions")
                {
                    this.DocumentAccessRightsOptions.ReadXml(xmlReader, version, provider);
                }
                if (xmlReader.Name == "Enabled")
                {
                    Enabled = bool.Parse(xmlReader.ReadElementString("Enabled"));
                }

                OnReadSessionXmlProperties(xmlReader, version, currentScope);

                // Complex objects
                if (xmlReader.Name == "RepositoryInfo")
                {
                    // An inline RepositoryInfo is read into this class's own instance and offered
                    // to the shared container. If the container already holds an instance for the
                    // same server and repository, that entry is kept, but this class still uses
                    // its own.
                    Repository.ReadXml(xmlReader, version, currentScope);
                    repoInfoContainer.AddRepositoryInfo(Profile, repositoryInfo);
                    currentScope.AddService(typeof(RepositoryInfo), repositoryInfo);
                }
                else
                {
                    // Without an inline block, the class adopts the instance registered for the
                    // same server and repository, for example key A_B for server A and repository
                    // B; if none is registered, the field stays as it is.
                    QF8RepositoryInfo ri = repoInfoContainer.GetRepositoryInfo(Profile);
                    if (ri != null)
                    {
                        repositoryInfo = ri;
                    }
                }
                SessionSerializeHelper.ReadObject(Identifications, xmlReader, version, currentScope);
                SessionSerializeHelper.ReadObject(ImageProcesses, xmlReader, version, currentScope);
                // EndIdentifications is optional; the other collections are read unconditionally,
                // in the order OnWriteSessionXml writes them.
                if (xmlReader.Name == EndIdentifications.Name)
                {
                    SessionSerializeHelper.ReadObject(EndIdentifications, xmlReader, version, currentScope);
                }
                SessionSerializeHelper.ReadObject(PostProcesses, xmlReader, version, currentScope);
                SessionSerializeHelper.ReadObject(this.DocumentProperties, xmlReader, version, currentScope);
                SessionSerializeHelper.ReadObject(this.SampleImages, xmlReader, version, currentScope);
                SessionSerializeHelper.ReadObject(this.RevisionProcesses, xmlReader, version, currentScope);
                // For compatibility with QF20 shared docclasses
                if (xmlReader.Name == "QFDocumentProperties" && xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // The closing QFDocumentProperties tag is consumed here so that the reader
                    // moves on past it.
                    xmlReader.ReadEndElement();
                }

                // A class loaded through an external file archives its template and additional
                // fields right away. If archiving throws, the template and additional field lists
                // are rebuilt from the field designs, and the error is shown instead of being
                // rethrown.
                if (viaExternal == true)
                {
                    if (repositoryInfo == null)
                    {
                        repositoryInfo = new QF8RepositoryInfo(this);
                    }

                    try
                    {
                        repositoryInfo.ArchiveTemplate(this.DocumentProperties.Template);
                        repositoryInfo.ArchiveAdditionalFields(this.DocumentProperties.Fields.AdditionalFields);
                    }
                    catch (Exception x)
                    {
                        this.ReconstructFields(this.DocumentProperties);
                        Project.BaseProject.ShowErrorMessage(x);
                    }
                }

                if (external == true)
                {
                    // Only the reader opened over the external file is closed; the caller's reader
                    // stays open.
                    xmlReader.Close();
                    xmlReader.Dispose();
                }
            }
            // Consumes the closing DocumentClass tag when the caller's reader sits on it, leaving
            // the reader on the following node.
            if (reader.Name == "DocumentClass" && reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }

        }

        /// <summary>
        /// Repository info bound to one document class, from which it takes its connection factory
        /// and connection info. Its local lists act as the long-term templates and fields whenever
        /// the base holds none.
        /// </summary>
        sealed class QF8RepositoryInfo : RepositoryInfo, ISessionXmlSerialize, ILfSerializable
        {
            public QF8RepositoryInfo(ISupportConnections documentClass)
            {
                this.documentClass = documentClass;
                this.AllTags = new List<TagProperties>();
                this.Templates = new List<TemplateProperties>();
                this.IndependentFields = new List<FieldProperties>();
            }

            ISupportConnections documentClass;

            protected override DateTime LastMigrationTime
            {
                // Reports the current local time on every read.
                get { return DateTime.Now; }
            }

            protected override void OnModified()
            {
                // With no current session, the change is neither marked on the document class nor
                // passed to the base handler.
                if(Obnevio.BatchProcessor.BPManager.Instance.CurrentSession != null)
                {
                    Obnevio.BatchProcessor.BPManager.Instance.CurrentSession.MarkModified(documentClass as ISessionItem);
                    base.OnModified();
                }
            }

            /// <summary>
            /// Falls back to the local Templates list whenever the base sequence is empty;
            /// LongTermFields below does the same with IndependentFields.
            /// </summary>
            public override IEnumerable<TemplateProperties> LongTermTemplates => base.LongTermTemplates.Count() > 0 ? base.LongTermTemplates : Templates;

            public override IEnumerable<FieldProperties> LongTermFields => base.LongTermFields.Count() > 0 ? base.LongTermFields : IndependentFields;

            public List<TemplateProperties> Templates { get; set; }
            public List<FieldProperties> IndependentFields { get; set; }

            public List<TagProperties> AllTags { get; set; }

            protected override IRepositoryInfoProvider CreateProvider()
            {
                // Builds the provider from the owning class's factory and a connection info
                // derived from its profile at the moment of the call.
                return this.documentClass.ConnectionFactory.CreateRepositoryInformationProvider(this.documentClass.ConnectionInfo);
            }

            public override void UpdateArchivedLongTermFields(List<FieldProperties> updatedFields, List<FieldProperties> deletedFields)
            {
                // Keeps a copy of the updated list as the local fallback for LongTermFields before
                // the base handles the update; deleted fields are only passed on to the base.
                this.IndependentFields = new List<FieldProperties>(updatedFields);
                base.UpdateArchivedLongTermFields(updatedFields, deletedFields);
            }
        }
        /// <summary>
        /// Static, so a single container is shared by every QF8DocumentClass instance, while each
        /// instance keeps its own reference in repositoryInfo.
        /// </summary>
        static QF8RepositoryInfoContainer repoInfoContainer = new QF8RepositoryInfoContainer();
        QF8RepositoryInfo repositoryInfo;
        class QF8RepositoryInfoContainer
        {
            Dictionary<string, QF8RepositoryInfo> repos = new Dictionary<string, QF8RepositoryInfo>();
            /// <summary>
            /// Adds an entry only when its server and repository key is new, and reports whether it
            /// did; an existing entry is never replaced.
            /// </summary>
            public bool AddRepositoryInfo(SessionConnectionProfile connInfo, QF8RepositoryInfo repo)
            {
                var ret = false;
                var keyname = GetKeyName(connInfo);
                if (!repos.ContainsKey(keyname))
                {
                    repos.Add(keyname, repo);
                    ret = true;
                }

                return ret;
            }
            /// <summary>
            /// Returns null when no instance is registered for the key.
            /// </summary>
            public QF8RepositoryInfo GetRepositoryInfo(SessionConnectionProfile connInfo)
            {
                QF8RepositoryInfo ret = null;
                var keyname = GetKeyName(connInfo);
                if (repos.ContainsKey(keyname))
                {
                    ret = repos[keyname];
                }

                return ret;
            }

            string GetKeyName(SessionConnectionProfile connInfo)
            {
                // The key is Server and Repository joined by an underscore, so server A with
                // repository B gives A_B; other profile settings play no part.
                return string.Format("{0}_{1}", connInfo.Server, connInfo.Repository);
            }
        }

        //   Reconstructs QF7 document definitions and QF8 templates / fields
        private void ReconstructFields(QFDocumentProperties qFDocumentProperties)
        {
            // The names of the current additional fields decide the split. Both lists are cleared,
            // and every field design goes back to AdditionalFields if its field name was among
            // those names, otherwise to the template. Example: with additional field Amount and
            // designs Amount and Date, AdditionalFields gets Amount and the template gets Date.
            HashSet<string> qf7DocumentFieldNames = new HashSet<string>(DocumentProperties.Fields.AdditionalFields.Select(f => f.Name));

            DocumentProperties.Fields.AdditionalFields.Clear();
            DocumentProperties.Template.Fields.Clear();

            foreach (BPFieldDesign fieldDesign in DocumentProperties.Fields.Designs.Values)
            {
                if (!qf7DocumentFieldNames.Contains(fieldDesign.DesignedField.Name))
                {
                    DocumentProperties.Template.Fields.Add(fieldDesign.DesignedField);
                }
                else
                {
                    DocumentProperties.Fields.AdditionalFields.Add(fieldDesign.DesignedField);
                }
            }
        }

        /// <summary>
        /// After a folder, volume or connection change, these hooks ask the item processor to
        /// refresh this class; an override replaces that refresh.
        /// </summary>
        protected virtual void OnAfterBrowseForFolder()
        {
            BPManager.Instance.ItemProcessor.UpdateItem(this);
        }

        protected virtual void OnAfterChangeTemplate()
        {
            BPManager.Instance.ItemProcessor.UpdateItem(this);
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Publishing writes only DocumentProperties, not the option objects or collections
            // that OnWriteSessionXml writes.
            DocumentProperties.Publish(writer, provider);
        }

        protected virtual void OnAfterChangeVolume()
        {
            BPManager.Instance.ItemProcessor.UpdateItem(this);
        }
    }
}
