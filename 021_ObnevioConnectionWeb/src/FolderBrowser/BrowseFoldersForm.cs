/*
 * Dialog that shows an EntryTreeView starting from a single root node and exposes the id of the
 * node the user selects. The designer gives the OK and Cancel buttons DialogResult values, so
 * clicking either one closes the form with that result.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.Connection.Web.FolderBrowser
{
  /// <summary>
  /// Allows the user to specify a Repository folder.
  /// </summary>
  public class BrowseFoldersForm : Form
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label1;
    private EntryTreeView entryTreeView;
    private Button btnOK;
    private Button btnCancel;

    /// <summary>
    /// The default is -1; this form only stores the value and returns it.
    /// </summary>
    private int startingEntryId = -1;

    #region Constructors

    public BrowseFoldersForm()
    {
      this.InitializeComponent();
    }

    #endregion Constructors

    #region Properties

    public int StartingEntryId
    {
      get { return this.startingEntryId; }
      set { this.startingEntryId = value; }
    }

    public int SelectedEntryId
    {
      // This throws if nothing is selected, because SelectedNode is null, or if the selected node
      // is not a BrowsableTreeNode.
      get { return ((BrowsableTreeNode)(this.entryTreeView.SelectedNode)).EntryId; }
    }

    #endregion Properties

    protected override void OnLoad(EventArgs e)
    {
      // ensure the tree is empty before adding the root node
      this.entryTreeView.Nodes.Clear();
      this.entryTreeView.AddRootNode();

      // The base OnLoad runs after the tree is filled, so Load event handlers already see the root
      // node.
      base.OnLoad(e);
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
    }

    #region Designer Methods

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Used by the Windows Form Designer.  
    /// Modifying the contents of this method is not recommended.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowseFoldersForm));
      this.label1 = new System.Windows.Forms.Label();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.entryTreeView = new Obnevio.Connection.Web.FolderBrowser.EntryTreeView();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // entryTreeView
      // 
      resources.ApplyResources(this.entryTreeView, "entryTreeView");
      this.entryTreeView.AutoDetectChildren = false;
      this.entryTreeView.HideSelection = false;
      this.entryTreeView.Name = "entryTreeView";
      this.entryTreeView.ShowRootLines = false;
      // 
      // BrowseFoldersForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.entryTreeView);
      this.Controls.Add(this.label1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "BrowseFoldersForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion //Designer Methods
  }
}
