using System.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Scripting;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.ComponentModel
{
  /// <summary>
  /// Represents a QuickFields unidentified electronic document.
  /// </summary>
  public class QFUnidentifiedElectronicDocument : QFElectronicDocument
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the QFUnidentifiedElectronicDocument class.
    /// </summary>
    /// <param name="electronicFile">File path to the attachment file.</param>
    public QFUnidentifiedElectronicDocument(string electronicFile)
      : base(electronicFile)
    {
      // Marks the document as unidentified before any other use.
      SetState(QFDocumentState.Unidentified, true);
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Get or set if this document can be stored into Obnevio.
    /// A document will not be stored if it is marked for deletion, if the target folder
    /// is read-only, or if it has any issues with errors.
    /// </summary>
    [Browsable(false)] // Always has a profile, since <UseUnknownProfile>1</UseUnknownProfile> is invalid
    public override bool CanStore
    {
      get
      {
        // Needs both the base conditions and a profile in the session's unidentified-document
        // settings.
        return base.CanStore && QFManager.CurrentSession.UnidentifiedDocumentsSettings.UseProfile;
      }
    }

    /// <summary>
    /// Get or set the label text of the fields portion of this document.  Not used for identified documents.
    /// </summary>
    [Sortable(100)]
    [SRCategory("FieldsCategory")]
    [EditControl(typeof(EditPanelLabelControl), UseDefaultEditControl = false, ShowInstructions=false)]
    [EditPanelDisplayOptions(Border = 0, SelectionStyle=SelectionStyle.Display, TitleBarHeight = 0)]
    public string FieldsMessage
    {
      // A fixed resource label. Assigned values are thrown away.
      get { return Resources.UnidentifiedDocumentFieldsMessage; }
      set { }
    }

    /// <summary>
    /// Get or set the label text of the tags portion of this document.  Not used for identified documents.
    /// </summary>
    [Sortable(100)]
    [SRCategory("TagsCategory")]
    [EditControl(typeof(EditPanelLabelControl), UseDefaultEditControl = false, ShowInstructions = false)]
    [EditPanelDisplayOptions(Border = 0, SelectionStyle = SelectionStyle.Display, TitleBarHeight = 0)]
    public string TagsMessage
    {
      // A fixed resource label. Assigned values are thrown away.
      get { return Resources.UnidentifiedDocumentTagsMessage; }
      set { }
    }

    /// <summary>
    /// Get or set the label text of the document settings portion of this document.  Not used for identified documents.
    /// </summary>
    [Sortable(100)]
    [SRCategory("SettingsCategory")]
    [EditControl(typeof(EditPanelLabelControl), UseDefaultEditControl = false, ShowInstructions = false)]
    [EditPanelDisplayOptions(Border = 0, SelectionStyle = SelectionStyle.Display, TitleBarHeight = 0)]
    public string SettingsMessage
    {
      // A fixed resource label. Assigned values are thrown away.
      get { return Resources.UnidentifiedDocumentSettingsMessage; }
      set { }
    }

    /// <summary>
    /// Folder path set by default folder
    /// Never show unless we define one.
    /// </summary>
    [Browsable(false)]
    public override string FolderPath
    {
      get
      {
        // Always read from the session's unidentified-document settings, unlike the paper variant,
        // which asks the document class.
        return QFManager.CurrentSession.UnidentifiedDocumentsSettings.Folder;
      }
      // Assignments are ignored. The folder comes only from the session settings.
      set
      {
      }
    }

    #region Unsupported Properites

    /// <see cref="IDocument.Template"/>
    [Browsable(false)]
    public override TemplateProperties Template
    {
      // Hidden from the property grid only. Values still pass through to the base.
      get { return base.Template; }
      set { base.Template = value; }
    }

    /// <see cref="IDocument.Fields"/>
    [Browsable(false)]
    public override BPFields Fields
    {
      get { return base.Fields; }
      set { base.Fields = value; }
    }

    /// <see cref="IDocument.Tags"/>
    [Browsable(false)]
    public override Tags Tags
    {
      get { return base.Tags; }
      set { base.Tags = value; }
    }

    /// <see cref="IDocument.Volume"/>
    [Browsable(false)]
    public override VolumeProperties Volume
    {
      get { return base.Volume; }
      set { base.Volume = value; }
    }

    /// <see cref="IDocument.SendingDocumentOptions"/>
    [Browsable(false)]
    public override SendingDocumentOptions SendingDocumentOptions
    {
      get { return base.SendingDocumentOptions; }
      set { base.SendingDocumentOptions = value; }
    }

    /// <see cref="IDocument.UpdatePageOptions"/>
    [Browsable(false)]
    public override UpdatePageOptions UpdatePageOptions
    {
      get { return base.UpdatePageOptions; }
      set { base.UpdatePageOptions = value; }
    }

    /// <see cref="IDocument.MetadataUpdateOptions"/>
    [Browsable(false)]
    public override MetadataUpdateOptions MetadataUpdateOptions
    {
      get { return base.MetadataUpdateOptions; }
      set { base.MetadataUpdateOptions = value; }
    }

    /// <see cref="QFElectronicDocument.DocumentClass"/>
    [Browsable(false)]
    public override DocumentClass DocumentClass
    {
      // An unidentified document never has a class, so class-based lookups get null.
      get { return null; }
    }

    /// <see cref="IDocument.IsIdentified"/>
    [Browsable(false)]
    public override bool IsIdentified { get { return false; } }

    /// <see cref="Document.Type"/>
    public override Obnevio.BatchProcessor.SessionItemType ItemType
    {
      // Same item type as the paper unidentified document.
      get { return SessionItemType.QFUnidentifiedDocument; }
    }
    #endregion

    #region Private Methods

    /// <see cref="QFDocument.CreateCopyDocumentObject"/>
    protected override IDocument CreateCopyDocumentObject()
    {
      // The copy gets its own copy of the electronic file, as the base makes it, so deleting either
      // document leaves the other one's attachment in place.
      QFElectronicDocument copy = (QFElectronicDocument)base.CreateCopyDocumentObject();
      return new QFUnidentifiedElectronicDocument(copy.ElectronicFile);
    }

    #endregion
    #endregion
  }
}
