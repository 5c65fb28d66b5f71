using System.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Scripting;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.QuickFields.ComponentModel
{
  /// <summary>
  /// Represents a QuickFields unidentified document.
  /// </summary>
  [BPItem(AdminItem=false)]
  [Designer(typeof(QFUnidentifiedDocumentDesigner), typeof(BPItemDesigner))]
  [HelpTopic(Keyword="Unidentified Documents")]
  public class QFUnidentifiedDocument : QFDocument
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the QFUnidentifiedDocument class.
    /// </summary>
    public QFUnidentifiedDocument()
    {
      // Marks the document as unidentified from construction, before any properties are read.
      SetState(QFDocumentState.Unidentified, true);
    }

    #endregion

    #region Overrides

    /// <see cref="Document.Type"/>
    public override SessionItemType ItemType
    {
      // Same item type as the electronic variant, so both kinds are treated as one kind of session
      // item.
      get { return SessionItemType.QFUnidentifiedDocument; }
    }

    #endregion

    #region Properties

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
        // Stores only when the session's unidentified-document settings use a profile. Otherwise
        // this is false even when the base allows storing.
        return base.CanStore && QFManager.CurrentSession.UnidentifiedDocumentsSettings.UseProfile;
      }
    }

    /// <summary>
    /// Get or set the label text of the fields portion of this document.  Not used for identified documents.
    /// </summary>
    [Sortable(100)]
    [SRCategory("FieldsCategory")]
    [EditControl(typeof(EditPanelLabelControl), UseDefaultEditControl = false, ShowInstructions = false)]
    [EditPanelDisplayOptions(Border = 0, SelectionStyle=SelectionStyle.Display, TitleBarHeight = 0)]
    public string FieldsMessage
    {
      // A fixed resource label shown in the edit panel. The empty setter throws away assigned
      // values.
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
        // Some settings don't take effect until you set the document class
        QF8DocumentClass qf8UnidentifiedDocumentClass = DocumentClass as QF8DocumentClass;
        // DocumentClass is overridden below to always return null, so as written this getter
        // returns an empty string.
        return (qf8UnidentifiedDocumentClass == null) ? string.Empty : qf8UnidentifiedDocumentClass.FolderPath;
      }
      // Assignments are ignored. The path comes only from the document class.
      set
      {
      }
    }

    /// <summary>
    /// Always null since we are unidentified.
    /// </summary>
    [Browsable(false)]
    public override DocumentClass DocumentClass { get { return null; } }

    /// <see cref="IDocumentT.Template"/>
    [Browsable(false)] // set by reassigning
    public override TemplateProperties Template
    {
      // These overrides only hide the members from the property grid. Values still pass through to
      // the base.
      get { return base.Template; }
      set { base.Template = value; }
    }
    
    /// <see cref="IDocumentT.Fields"/>
    [Browsable(false)] // set by reassigning
    public override BPFields Fields
    {
      get { return base.Fields; }
      set { base.Fields = value; }
    }
    
    /// <see cref="IDocumentT.Tags"/>
    [Browsable(false)] // set by reassigning
    public override Tags Tags
    {
      get { return base.Tags; }
      set { base.Tags = value; }
    }

    /// <see cref="IDocumentT.Volume"/>
    [Browsable(false)] // set by reassigning
    public override VolumeProperties Volume
    {
      get { return base.Volume; }
      set { base.Volume = value; }
    }

    /// <see cref="IDocumentT.SendingDocumentOptions"/>
    [Browsable(false)] // set by reassigning
    public override SendingDocumentOptions SendingDocumentOptions
    {
      get { return base.SendingDocumentOptions; }
      set { base.SendingDocumentOptions = value; }
    }
    
    /// <see cref="IDocumentT.UpdatePageOptions"/>
    [Browsable(false)] // set by reassigning
    public override UpdatePageOptions UpdatePageOptions
    {
      get { return base.UpdatePageOptions; }
      set { base.UpdatePageOptions = value; }
    }
    
    /// <see cref="IDocumentT.MetadataUpdateOptions"/>
    [Browsable(false)] // set by reassigning
    public override MetadataUpdateOptions MetadataUpdateOptions
    {
      get { return base.MetadataUpdateOptions; }
      set { base.MetadataUpdateOptions = value; }
    }
    
    #endregion

    /// <see cref="IDocument.IsIdentified"/>
    [Browsable(false)] // Never true since we are unidentified.
    public override bool IsIdentified
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Creates a DocumentProperties object from the folder path and document class.
    /// </summary>
    public override DocumentProperties CreateDocumentProperties()
    {
      DocumentProperties docInfo = base.CreateDocumentProperties();
      // The parent folder name is replaced with FolderPath after the base builds the properties,
      // so the base value never stays.
      docInfo.ParentFolder.Name = FolderPath;
      return docInfo;
    }

    #region Private Methods

    /// <see cref="QFDocument.CreateCopyDocumentObject"/>
    protected override IDocument CreateCopyDocumentObject()
    {
      // Copies keep the unidentified type and state, not the base document type.
      return new QFUnidentifiedDocument();
    }

    #endregion


  }
}
