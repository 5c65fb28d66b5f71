/*
 * Options page for revision-pane selection behaviour. It loads QFSettings.Current into its
 * controls on first show, writes them back on apply and reloads them on cancel, the same flow
 * DisplayPaneOptions uses. Three enum combo boxes choose what gets selected after creating,
 * splitting or moving to a new folder. Four radios choose the selection target, with Current Field
 * standing for all three stored flags being false, and one checkbox shows the inverse of
 * FastNavigation. Control handlers call SetDirty so the base page knows edits are pending.
 */
namespace Obnevio.QuickFields.Options
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using Obnevio.BatchProcessor;
  using Obnevio.BatchProcessor.ComponentModel;
  using Obnevio.ComponentModel;
  using Obnevio.UI;

  /// <summary>
  /// Panel for setting/getting Revision Pane options
  /// </summary>
  [SROptionGroup("OptionGroup_Application", "QuickFields")]
  [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.DefaultImportant)]
  [OptionRank(40)]
  [SRBitmap("RevisionActions")]
  [HelpTopic(Keyword = "Options - Quick Fields - Revision Pane")]
  public class RevisionTreeOptions : OptionsPageBase
  {
    //---------------------------------------------------------------------------------------------
    //  Public Interface
    //---------------------------------------------------------------------------------------------
    #region Public Interface

    /// <summary>
    /// Creates a new Revision Pane panel.
    /// </summary>
    public RevisionTreeOptions()
    {
      this.InitializeComponent();

      // This Icon constructor takes width and height separately. The icon is disposed, and only
      // its bitmap copy is kept.
      using (var icon = new Icon(Resources.RevisionTreeOptions, 16, 16))
      {
        this.Image = icon.ToBitmap();
      }

      // The designer sets EnumType to null, so the enum types are assigned here after
      // InitializeComponent. They are the same types GetValuesFromUI asks for through GetValue.
      this.uxCreating.EnumType = typeof(SelectionAfterCreation);
      this.uxSplitting.EnumType = typeof(SelectionAfterSplit);
      this.uxMoving.EnumType = typeof(SelectionAfterFolderMove);
    }

    #endregion

    //---------------------------------------------------------------------------------------------
    //  Private
    //---------------------------------------------------------------------------------------------
    #region Private

    /// <summary>
    /// True if values have been loaded, false otherwise
    /// </summary>
    private bool valuesLoaded;

    protected override void OnBeforeShow()
    {
      // these need to be done here for the current setting in the option filter to be
      // set
      if (!valuesLoaded)
      {
        // Loaded only on the first show, so later shows keep the unapplied edits in the controls.
        this.SetValuesToUI();
        this.valuesLoaded = true;
      }

      base.OnBeforeShow();
    }

    protected override void OnApplyChanges()
    {
      this.GetValuesFromUI();
      base.OnApplyChanges();
    }

    protected override void OnCancelChanges()
    {
      // Reloads the stored settings into the controls, which discards unapplied edits.
      SetValuesToUI();
      base.OnCancelChanges();
    }

    private void SetValuesToUI()
    {
      this.uxCreating.SetValue(QFSettings.Current.SelectNewDocumentOnCreate);
      this.uxSplitting.SetValue(QFSettings.Current.SelectNewDocumentOnSplit);
      this.uxMoving.SetValue(QFSettings.Current.SelectDocumentOnMoveToNewFolder);
      this.uxDocumentName.Checked = QFSettings.Current.SelectDocumentName;
      this.uxNeither.Checked = QFSettings.Current.SelectDocumentTreeItem;
      this.uxDefaultField.Checked = QFSettings.Current.SelectDefaultField;
      // Current Field has no stored flag of its own. It is checked only when all three other flags
      // are false; for example, DocumentName, TreeItem and DefaultField all false gives Current
      // Field.
      this.uxCurrentField.Checked = !this.uxDocumentName.Checked && !this.uxNeither.Checked && !this.uxDefaultField.Checked;
      // The checkbox is the inverse of the setting: FastNavigation true leaves it unchecked, and
      // GetValuesFromUI inverts it back.
      this.uxFastNavigation.Checked = !QFSettings.Current.FastNavigation;
    }

    private void GetValuesFromUI()
    {
      QFSettings.Current.SelectNewDocumentOnCreate = this.uxCreating.GetValue<SelectionAfterCreation>();
      QFSettings.Current.SelectNewDocumentOnSplit = this.uxSplitting.GetValue<SelectionAfterSplit>();
      QFSettings.Current.SelectDocumentOnMoveToNewFolder = this.uxMoving.GetValue<SelectionAfterFolderMove>();
      // Selecting Current Field clears the other three radios, so all three flags are written as
      // false, which SetValuesToUI reads back as Current Field.
      QFSettings.Current.SelectDocumentName = this.uxDocumentName.Checked;
      QFSettings.Current.SelectDocumentTreeItem = this.uxNeither.Checked;
      QFSettings.Current.SelectDefaultField = this.uxDefaultField.Checked;

      // The thumbnail viewer's list state is copied only when a viewer exists; otherwise
      // ShowThumbnailsAsList keeps its previous value.
      if (BPManager.Instance.ThumbnailViewer != null)
      {
        QFSettings.Current.ShowThumbnailsAsList = BPManager.Instance.ThumbnailViewer.IsList;
      }

      QFSettings.Current.FastNavigation = !this.uxFastNavigation.Checked;
    }

    #region Page prooperty UI

    private void uxDocumentName_CheckedChanged(object sender, EventArgs e)
    {
      // A radio switch raises CheckedChanged on both the cleared and the checked button, so acting
      // only on the checked one marks the page dirty once per switch.
      if (this.uxDocumentName.Checked)
      {
        this.SetDirty();
      }
    }

    private void uxCurrentField_CheckedChanged(object sender, EventArgs e)
    {
      if (this.uxCurrentField.Checked)
      {
        this.SetDirty();
      }
    }

    private void uxNeither_CheckedChanged(object sender, EventArgs e)
    {
      if (this.uxNeither.Checked)
      {
        this.SetDirty();
      }
    }

    private void uxDefaultField_CheckedChanged(object sender, EventArgs e)
    {
      if (this.uxDefaultField.Checked)
      {
        this.SetDirty();
      }
    }

    #endregion
    #region Page prooperties > other UI

    private void uxFastNavigation_CheckedChanged(object sender, EventArgs e)
    {
      this.SetDirty();
    }

    private void uxShowRevisionPaneOnNew_CheckedChanged(object sender, EventArgs e)
    {
      this.SetDirty();
    }

    #endregion
    #region Page prooperties > advanced UI

    /// <summary>
    /// Any change of selection in one of the three enum combo boxes marks the page dirty.
    /// </summary>
    private void uxCreating_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.SetDirty();
    }

    private void uxMoving_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.SetDirty();
    }

    private void uxSplitting_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.SetDirty();
    }

    #endregion

    #endregion

    #region Auto-generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components holds designer-created non-control components and is disposed only when
      // disposing is true.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevisionTreeOptions));
      this.uxSplitting = new Obnevio.UI.EnumComboBox();
      this.uxSplittingLabel = new System.Windows.Forms.Label();
      this.uxCreatingLabel = new System.Windows.Forms.Label();
      this.uxCreating = new Obnevio.UI.EnumComboBox();
      this.uxMovingLabel = new System.Windows.Forms.Label();
      this.uxMoving = new Obnevio.UI.EnumComboBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.uxNeither = new System.Windows.Forms.RadioButton();
      this.uxFastNavigation = new System.Windows.Forms.CheckBox();
      this.label1 = new System.Windows.Forms.Label();
      this.uxDocumentName = new System.Windows.Forms.RadioButton();
      this.uxCurrentField = new System.Windows.Forms.RadioButton();
      this.uxDefaultField = new System.Windows.Forms.RadioButton();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxSplitting
      // 
      resources.ApplyResources(this.uxSplitting, "uxSplitting");
      this.uxSplitting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.uxSplitting.EnumType = null;
      this.uxSplitting.FormattingEnabled = true;
      this.uxSplitting.InstructionTextColor = System.Drawing.SystemColors.GrayText;
      this.uxSplitting.IsDataLoaded = false;
      this.uxSplitting.Name = "uxSplitting";
      this.uxSplitting.UseInternalContextMenu = false;
      this.uxSplitting.UserDelayLoadData = null;
      this.uxSplitting.SelectedIndexChanged += new System.EventHandler(this.uxSplitting_SelectedIndexChanged);
      // 
      // uxSplittingLabel
      // 
      resources.ApplyResources(this.uxSplittingLabel, "uxSplittingLabel");
      this.uxSplittingLabel.Name = "uxSplittingLabel";
      // 
      // uxCreatingLabel
      // 
      resources.ApplyResources(this.uxCreatingLabel, "uxCreatingLabel");
      this.uxCreatingLabel.Name = "uxCreatingLabel";
      // 
      // uxCreating
      // 
      resources.ApplyResources(this.uxCreating, "uxCreating");
      this.uxCreating.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.uxCreating.EnumType = null;
      this.uxCreating.FormattingEnabled = true;
      this.uxCreating.InstructionTextColor = System.Drawing.SystemColors.GrayText;
      this.uxCreating.IsDataLoaded = false;
      this.uxCreating.Name = "uxCreating";
      this.uxCreating.UseInternalContextMenu = false;
      this.uxCreating.UserDelayLoadData = null;
      this.uxCreating.SelectedIndexChanged += new System.EventHandler(this.uxCreating_SelectedIndexChanged);
      // 
      // uxMovingLabel
      // 
      resources.ApplyResources(this.uxMovingLabel, "uxMovingLabel");
      this.uxMovingLabel.Name = "uxMovingLabel";
      // 
      // uxMoving
      // 
      resources.ApplyResources(this.uxMoving, "uxMoving");
      this.uxMoving.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.uxMoving.EnumType = null;
      this.uxMoving.FormattingEnabled = true;
      this.uxMoving.InstructionTextColor = System.Drawing.SystemColors.GrayText;
      this.uxMoving.IsDataLoaded = false;
      this.uxMoving.Name = "uxMoving";
      this.uxMoving.UseInternalContextMenu = false;
      this.uxMoving.UserDelayLoadData = null;
      this.uxMoving.SelectedIndexChanged += new System.EventHandler(this.uxMoving_SelectedIndexChanged);
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this.uxDefaultField);
      this.groupBox1.Controls.Add(this.uxNeither);
      this.groupBox1.Controls.Add(this.uxFastNavigation);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.uxDocumentName);
      this.groupBox1.Controls.Add(this.uxCurrentField);
      this.groupBox1.Controls.Add(this.uxMovingLabel);
      this.groupBox1.Controls.Add(this.uxSplittingLabel);
      this.groupBox1.Controls.Add(this.uxCreatingLabel);
      this.groupBox1.Controls.Add(this.uxMoving);
      this.groupBox1.Controls.Add(this.uxSplitting);
      this.groupBox1.Controls.Add(this.uxCreating);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // uxNeither
      // 
      resources.ApplyResources(this.uxNeither, "uxNeither");
      this.uxNeither.Checked = true;
      this.uxNeither.Name = "uxNeither";
      this.uxNeither.TabStop = true;
      this.uxNeither.UseVisualStyleBackColor = true;
      this.uxNeither.CheckedChanged += new System.EventHandler(this.uxNeither_CheckedChanged);
      // 
      // uxFastNavigation
      // 
      resources.ApplyResources(this.uxFastNavigation, "uxFastNavigation");
      this.uxFastNavigation.Checked = true;
      this.uxFastNavigation.CheckState = System.Windows.Forms.CheckState.Checked;
      this.uxFastNavigation.Name = "uxFastNavigation";
      this.uxFastNavigation.UseVisualStyleBackColor = true;
      this.uxFastNavigation.CheckedChanged += new System.EventHandler(this.uxFastNavigation_CheckedChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // uxDocumentName
      // 
      resources.ApplyResources(this.uxDocumentName, "uxDocumentName");
      this.uxDocumentName.Name = "uxDocumentName";
      this.uxDocumentName.UseVisualStyleBackColor = true;
      this.uxDocumentName.CheckedChanged += new System.EventHandler(this.uxDocumentName_CheckedChanged);
      // 
      // uxCurrentField
      // 
      resources.ApplyResources(this.uxCurrentField, "uxCurrentField");
      this.uxCurrentField.Name = "uxCurrentField";
      this.uxCurrentField.UseVisualStyleBackColor = true;
      this.uxCurrentField.CheckedChanged += new System.EventHandler(this.uxCurrentField_CheckedChanged);
      // 
      // uxDefaultField
      // 
      resources.ApplyResources(this.uxDefaultField, "uxDefaultField");
      this.uxDefaultField.Name = "uxDefaultField";
      this.uxDefaultField.TabStop = true;
      this.uxDefaultField.UseVisualStyleBackColor = true;
      this.uxDefaultField.CheckedChanged += new System.EventHandler(this.uxDefaultField_CheckedChanged);
      // 
      // RevisionTreeOptions
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBox1);
      this.Name = "RevisionTreeOptions";
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    private Obnevio.UI.EnumComboBox uxSplitting;
    private System.Windows.Forms.Label uxSplittingLabel;
    private System.Windows.Forms.Label uxCreatingLabel;
    private Obnevio.UI.EnumComboBox uxCreating;
    private System.Windows.Forms.Label uxMovingLabel;
    private Obnevio.UI.EnumComboBox uxMoving;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.RadioButton uxDocumentName;
    private System.Windows.Forms.RadioButton uxCurrentField;
    /// <summary>
    /// Checked by default in the designer, which corresponds to FastNavigation being false.
    /// </summary>
    private System.Windows.Forms.CheckBox uxFastNavigation;
    /// <summary>
    /// Checked by default in the designer; SetValuesToUI replaces this from SelectDocumentTreeItem
    /// on the first show.
    /// </summary>
    private System.Windows.Forms.RadioButton uxNeither;
    private System.Windows.Forms.RadioButton uxDefaultField;
    #endregion
  }
}
