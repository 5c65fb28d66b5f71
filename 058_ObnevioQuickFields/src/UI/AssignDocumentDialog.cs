/*
 * Modal dialog that lets the user pick a new document class for a document and set three options:
 * run processes, copy metadata and move to folder. The caller fills DocumentClasses, calls
 * SetOptions to load the combo box and check boxes, shows the dialog, and then reads the choices
 * through GetOptions or the individual properties. Each change of the class selection enables OK
 * only when a class is chosen. It also raises DocumentClassSelected, whose handlers can lock or
 * unlock the option boxes through the CanChange properties.
 */
namespace Obnevio.QuickFields.UI
{
  using Obnevio.ComponentModel;
  using Obnevio.Project;
  using Obnevio.QuickFields.Connection;
  using Obnevio.QuickFields.Runtime;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Displays UI to allow users to reassign a document to a new doc. class and change run options.
  /// </summary>
  [HelpTopic(Keyword = "Reassigning a Processed Document")]
  public class AssignDocumentDialog : Form
  {
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Filled by the caller through DocumentClasses and copied into the combo box only when
    /// SetOptions runs, so later changes to the list do not appear until the next call.
    /// </summary>
    List<string> documentClassNames = new List<string>();

    public AssignDocumentDialog()
    {
      InitializeComponent();
      // Paired with UnregisterControl in Dispose.
      DordaRio.RegisterControl(this);
    }

    /// <summary>
    /// Carries the selected class name, or null when nothing is selected; with no handler attached,
    /// the dialog re-enables the metadata and folder options itself.
    /// </summary>
    public event EventHandler<EventArgs<string>> DocumentClassSelected;

    /// <summary>
    /// Gets the valid document classes that can be selected.
    /// </summary>
    public List<string> DocumentClasses
    {
      get { return documentClassNames; }
    }

    /// <summary>
    /// Gets the selected document class
    /// </summary>
    public string SelectedDocumentClass
    {
      get { return uxDocumentClass.SelectedItem as string; }
    }

    /// <summary>
    /// Gets whether the new doc. should be run through the tasks.
    /// </summary>
    public bool RunProcesses
    {
      get { return uxRunProcesses.Checked; }
    }

    /// <summary>
    /// Gets wether to copy the metadata
    /// </summary>
    public bool CopyMetadata
    {
      get { return uxSetMetadata.Checked == true; }
      set { uxSetMetadata.Checked = value; }
    }

    /// <summary>
    /// Gets whether the copy metadata checkbox is editable
    /// </summary>
    public bool CanChangeCopyMetadata
    {
      get { return uxSetMetadata.Enabled; }
      set { uxSetMetadata.Enabled = value; }
    }

    /// <summary>
    /// Gets wether to move the the folder
    /// </summary>
    public bool MoveToFolder
    {
      get { return uxChangeFolder.Checked == true; }
      set { uxChangeFolder.Checked = value; }
    }

    /// <summary>
    /// Gets wether the move to folder checkbox is editable
    /// </summary>
    public bool CanChangeMoveToFolder
    {
      get { return uxChangeFolder.Enabled; }
      set { uxChangeFolder.Enabled = value; }
    }

    /// <summary>
    /// Gets wether the run process checkbox is editable
    /// </summary>
    public bool CanChangeRunProcesses
    {
      get { return uxRunProcesses.Enabled; }
      set { uxRunProcesses.Enabled = value; }
    }

    /// <summary>
    /// Sets the options in the UI.
    /// </summary>
    public void SetOptions(DocumentReassignmentData data)
    {
      uxDocumentClass.Items.Clear();
      uxDocumentClass.Items.AddRange(DocumentClasses.ToArray());
      if (!string.IsNullOrEmpty(data.DocumentClassName))
      {
        // FindString finds the first item that begins with the name, ignoring case, and returns -1
        // when none does, which leaves no class selected.
        uxDocumentClass.SelectedIndex = uxDocumentClass.FindString(data.DocumentClassName);
      }
      // Each check box mirrors one flag of data, overwriting the checked default set by the
      // designer.
      uxRunProcesses.Checked = data.HasOption(DocumentReassignmentData.Options.RunProcesses);
      uxSetMetadata.Checked = data.HasOption(DocumentReassignmentData.Options.AssignMetadata);
      uxChangeFolder.Checked = data.HasOption(DocumentReassignmentData.Options.MoveToFolder);
    }

    /// <summary>
    /// Gets the options in the UI.
    /// </summary>
    public DocumentReassignmentData GetOptions()
    {
      // SelectedItem is null if no class was chosen; this dialog always passes false for the third
      // constructor argument.
      return new DocumentReassignmentData(uxDocumentClass.SelectedItem as string,
                                          uxRunProcesses.Checked,
                                          false,
                                          uxSetMetadata.Checked,
                                          uxChangeFolder.Checked);
    }

    /// <summary>
    /// Enables or disables the OK button depending
    /// whether a doc class was selected or not.
    /// </summary>
    private void HandleDocClassSelected(object sender, EventArgs e)
    {
      // Runs on every SelectedIndexChanged of the class combo box, including changes made by
      // SetOptions.
      uxOK.Enabled = uxDocumentClass.SelectedItem != null;
      if (DocumentClassSelected != null)
      {
        DocumentClassSelected(this, new EventArgs<string>(uxDocumentClass.SelectedItem as string));
      }
      else
      {
        // With no subscriber, nothing decides per class which options apply, so both become
        // editable again.
        CanChangeMoveToFolder = true;
        CanChangeCopyMetadata = true;
      }
    }

    [NYI]
    private void HandleHelpClicked(object sender, EventArgs e)
    {
      DordaRio.ShowHelp(this);
    }

    protected override void Dispose(bool disposing)
    {
      // Unregisters on every Dispose call, whether or not disposing is true, before the components
      // and the base are released.
      DordaRio.UnregisterControl(this);
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignDocumentDialog));
      this.label1 = new System.Windows.Forms.Label();
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.uxHelp = new System.Windows.Forms.Button();
      this.uxSetMetadata = new System.Windows.Forms.CheckBox();
      this.uxChangeFolder = new System.Windows.Forms.CheckBox();
      this.uxRunProcesses = new System.Windows.Forms.CheckBox();
      this.uxDocumentClass = new Obnevio.UI.ComboBoxEx();
      this.groupBox1 = new Obnevio.UI.RtlGroupBox();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // uxOK
      // 
      resources.ApplyResources(this.uxOK, "uxOK");
      this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.uxOK.Name = "uxOK";
      this.uxOK.UseVisualStyleBackColor = true;
      // 
      // uxCancel
      // 
      resources.ApplyResources(this.uxCancel, "uxCancel");
      this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      // 
      // uxHelp
      // 
      resources.ApplyResources(this.uxHelp, "uxHelp");
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.UseVisualStyleBackColor = true;
      this.uxHelp.Click += HandleHelpClicked;
      // 
      // uxSetMetadata
      // 
      resources.ApplyResources(this.uxSetMetadata, "uxSetMetadata");
      this.uxSetMetadata.Checked = true;
      this.uxSetMetadata.CheckState = System.Windows.Forms.CheckState.Checked;
      this.uxSetMetadata.Name = "uxSetMetadata";
      this.uxSetMetadata.UseVisualStyleBackColor = true;
      // 
      // uxChangeFolder
      // 
      resources.ApplyResources(this.uxChangeFolder, "uxChangeFolder");
      this.uxChangeFolder.Checked = true;
      this.uxChangeFolder.CheckState = System.Windows.Forms.CheckState.Checked;
      this.uxChangeFolder.Name = "uxChangeFolder";
      this.uxChangeFolder.UseVisualStyleBackColor = true;
      // 
      // uxRunProcesses
      // 
      resources.ApplyResources(this.uxRunProcesses, "uxRunProcesses");
      this.uxRunProcesses.Checked = true;
      this.uxRunProcesses.CheckState = System.Windows.Forms.CheckState.Checked;
      this.uxRunProcesses.Name = "uxRunProcesses";
      this.uxRunProcesses.UseVisualStyleBackColor = true;
      // 
      // uxDocumentClass
      // 
      this.uxDocumentClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.uxDocumentClass.FormattingEnabled = true;
      resources.ApplyResources(this.uxDocumentClass, "uxDocumentClass");
      this.uxDocumentClass.IsDataLoaded = false;
      this.uxDocumentClass.Name = "uxDocumentClass";
      this.uxDocumentClass.UserDelayLoadData = null;
      this.uxDocumentClass.SelectedIndexChanged += HandleDocClassSelected;
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this.uxSetMetadata);
      this.groupBox1.Controls.Add(this.uxRunProcesses);
      this.groupBox1.Controls.Add(this.uxChangeFolder);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.RightToLeftLayout = false;
      this.groupBox1.TabStop = false;
      // 
      // AssignDocumentDialog
      // 
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.uxDocumentClass);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.uxHelp);
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxOK);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AssignDocumentDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary>
    /// Designer-created controls; uxOK and uxCancel carry DialogResult OK and Cancel, so clicking
    /// either one closes the dialog.
    /// </summary>
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button uxOK;
    private System.Windows.Forms.Button uxCancel;
    private System.Windows.Forms.Button uxHelp;
    private System.Windows.Forms.CheckBox uxSetMetadata;
    private System.Windows.Forms.CheckBox uxChangeFolder;
    private System.Windows.Forms.CheckBox uxRunProcesses;
    private Obnevio.UI.RtlGroupBox groupBox1;
    private Obnevio.UI.ComboBoxEx uxDocumentClass;
    #endregion

  }
}
