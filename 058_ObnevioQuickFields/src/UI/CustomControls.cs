/*
 * Specializes shared batch-processor editing controls for QuickFields. The field and tag edit
 * containers override their factory methods so that every row they build is a Revision variant.
 * The document-name and folder-path controls parse their tokens again when the edited document's
 * field template has changed. The process link container builds a QFProcessLinkList. Warning 1591
 * (missing XML documentation) is suppressed for the file.
 */
#pragma warning disable 1591
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.UI;

namespace Obnevio.QuickFields.UI
{
  [Obnevio.ComponentModel.HelpTopic(Keyword = "Editing the Contents of Fields and Other Metadata")]
  public class RevisionFieldsEditControl : Obnevio.BatchProcessor.UI.FieldsEditControl2
  {
    public RevisionFieldsEditControl()
    {
    }

    /// <summary>
    /// Called by the base container once for each field it lays out. The row is built from that
    /// field's Properties and FieldDesign.
    /// </summary>
    protected override Obnevio.BatchProcessor.UI.FieldEditControl2 CreateFieldEditControl(Obnevio.BatchProcessor.UI.FieldsEditControl2.Field field)
    {
      return new RevisionFieldEditControl(field.Properties, field.FieldDesign);
    }
  }

  [Obnevio.ComponentModel.HelpTopic(Keyword = "Editing the Contents of Fields and Other Metadata")]
  public class RevisionTagsEditControl : Obnevio.BatchProcessor.UI.TagsEditControl
  {
    public RevisionTagsEditControl()
    {
    }

    protected override Obnevio.BatchProcessor.UI.TagEditControl2 CreateTagEditControl()
    {
      return new RevisionTagEditControl();
    }
  }

  [Obnevio.ComponentModel.HelpTopic(Keyword = "Editing the Contents of Fields and Other Metadata")]
  public class RevisionTagEditControl : Obnevio.BatchProcessor.UI.TagEditControl2
  {
    public RevisionTagEditControl() : base() { }
  }

  public class QFDocumentNameControl : DocumentNameControl
  {
    public override void RefreshValue()
    {
      base.RefreshValue();
      // Runs only when the context object is a QF8DocumentClass whose field template has changed.
      // The cached token results are then cleared and the text is parsed again, so tokens are
      // checked against the new template.
      if (Context != null && Context.Instance is QF8DocumentClass &&
        ((QF8DocumentClass)Context.Instance).Fields.TemplateChanged)
      {
        DocumentNameTextBox.ResetTokenCache();
        DocumentNameTextBox.ReparseTokens();
      }
    }
  }

  public class QFFolderPathEditControl : FolderPathEditControl
  {
    public override void RefreshValue()
    {
      base.RefreshValue();
      if (Context != null && Context.Instance is QF8DocumentClass &&
        ((QF8DocumentClass)Context.Instance).Fields.TemplateChanged)
      {
        FolderPathTextBox.ResetTokenCache();
        FolderPathTextBox.ReparseTokens();
      }
    }
  }

  public class QFProcessLinkListContainer : ProcessLinkListContainer
  {
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// The base container uses this factory to create its list, which here is always a
    /// QFProcessLinkList.
    /// </summary>
    protected override ProcessLinkList2 CreateProcessList()
    {
      return new QFProcessLinkList();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QFProcessLinkListContainer));
      this.SuspendLayout();
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "QFProcessLinkListContainer";
      this.ResumeLayout(false);
    }
  }
}
