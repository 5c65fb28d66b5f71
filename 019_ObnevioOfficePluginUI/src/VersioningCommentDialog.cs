/*
 * Collects a version comment and semicolon-separated labels, and closes with OK only after both
 * pass length checks. The constructor fills in the comment and can hide the label field. It then
 * calls SetRightToLeftLayout, whose LoadLocalizedStrings picks the comment title based on
 * initialVersion. Cancel closes the dialog through its own dialog result.
 */
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
  public class VersioningCommentDialog : FormWithLocalizer
  {
    private const int LFCR_MAX_LABLE_LENGTH = 200;
    private const int LFCR_MAX_COMMENT_LENGTH = 800;
    private bool initialVersion;
    private System.ComponentModel.IContainer components;
    private TextBox uxCommentValue;
    private System.Windows.Forms.Label uxCommentTitle;
    private System.Windows.Forms.Label uxLabelTitle;
    private Button uxOK;
    private Button uxCancel;
    private LfHintTextBox uxLabelValue;
    private TableLayoutPanel tableLayoutPanel1;
    private RtlPanel panel1;
    private RtlPanel panel2;
    private RtlPanel panel3;

    /// <summary>
    /// Trimmed, so surrounding spaces do not count toward the limits checked on OK.
    /// </summary>
    public string Comment => uxCommentValue.Text.Trim();

    public string Label => uxLabelValue.InputText.Trim();

    public VersioningCommentDialog(string comment, bool disableLabel, bool initialVersion)
    {
      InitializeComponent();
      uxCommentValue.Text = comment;
      uxLabelValue.HintText = Resources.Version_LabelHint;
      if (disableLabel)
      {
        uxLabelValue.Visible = false;
        uxLabelTitle.Visible = false;
        // The comment box grows by the distance between the two bottoms; for example, a label
        // bottom of 120 and a comment bottom of 80 give 40 more pixels of height.
        int heightGain = uxLabelValue.Bottom - uxCommentValue.Bottom;
        this.uxCommentValue.Size = this.uxCommentValue.Size + new Size(0, heightGain);
      }
      // Must be set before SetRightToLeftLayout, which reads it to choose the comment title.
      this.initialVersion = initialVersion;
      SetRightToLeftLayout();
    }

    protected override void LoadLocalizedStrings()
    {
      uxCommentTitle.Text = initialVersion ? Resources.RES13520 : Resources.RES13518;
      uxLabelTitle.Text = Resources.RES13519;
      uxOK.Text = Resources.RES12008;
      uxCancel.Text = Resources.RES12009;
      Text = Resources.RES13595;
      base.LoadLocalizedStrings();
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      // A comment over 800 characters shows a warning and refocuses the box; DialogResult stays
      // unset, so the dialog remains open.
      if (Comment.Length > LFCR_MAX_COMMENT_LENGTH)
      {
        MessageBoxUtil.Show(string.Format(Resources.RES13628, LFCR_MAX_COMMENT_LENGTH.ToString()), Resources.WARNING_CAPTAIN, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        uxCommentValue.Focus();
      }
      else
      {
        // Each piece is checked on its own: "a;b" gives "a" and "b", pieces are not trimmed, and
        // empty pieces pass.
        foreach (string str in Label.Split(';'))
        {
          if (str.Length > LFCR_MAX_LABLE_LENGTH)
          {
            MessageBoxUtil.Show(string.Format(Resources.RES13629, LFCR_MAX_LABLE_LENGTH.ToString()), Resources.WARNING_CAPTAIN, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            uxLabelValue.Focus();
            return;
          }
        }
        // uxOK carries no DialogResult of its own, so this is the only way OK closes the dialog.
        DialogResult = DialogResult.OK;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (VersioningCommentDialog));
      uxOK = new Button();
      uxCancel = new Button();
      tableLayoutPanel1 = new TableLayoutPanel();
      panel1 = new RtlPanel();
      uxCommentTitle = new System.Windows.Forms.Label();
      uxCommentValue = new TextBox();
      panel2 = new RtlPanel();
      uxLabelTitle = new System.Windows.Forms.Label();
      uxLabelValue = new LfHintTextBox();
      panel3 = new RtlPanel();
      tableLayoutPanel1.SuspendLayout();
      panel1.SuspendLayout();
      panel2.SuspendLayout();
      panel3.SuspendLayout();
      SuspendLayout();
      resources.ApplyResources(uxOK, "uxOK");
      uxOK.Name = "uxOK";
      uxOK.UseVisualStyleBackColor = true;
      uxOK.Click += new EventHandler(okButton_Click);
      resources.ApplyResources(uxCancel, "uxCancel");
      uxCancel.DialogResult = DialogResult.Cancel;
      uxCancel.Name = "uxCancel";
      uxCancel.UseVisualStyleBackColor = true;
      resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
      tableLayoutPanel1.Controls.Add(panel1, 0, 0);
      tableLayoutPanel1.Controls.Add(panel2, 0, 1);
      tableLayoutPanel1.Controls.Add(panel3, 0, 2);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      resources.ApplyResources(panel1, "panel1");
      panel1.Controls.Add(uxCommentTitle);
      panel1.Controls.Add(uxCommentValue);
      panel1.Name = "panel1";
      panel1.RightToLeftLayout = false;
      resources.ApplyResources(uxCommentTitle, "uxCommentTitle");
      uxCommentTitle.Name = "uxCommentTitle";
      resources.ApplyResources(uxCommentValue, "uxCommentValue");
      uxCommentValue.Name = "uxCommentValue";
      resources.ApplyResources(panel2, "panel2");
      panel2.Controls.Add(uxLabelTitle);
      panel2.Controls.Add(uxLabelValue);
      panel2.Name = "panel2";
      panel2.RightToLeftLayout = false;
      resources.ApplyResources(uxLabelTitle, "uxLabelTitle");
      uxLabelTitle.Name = "uxLabelTitle";
      resources.ApplyResources(uxLabelValue, "uxLabelValue");
      uxLabelValue.ForeColor = Color.Gray;
      uxLabelValue.HintText = "Use semicolons (;) to separate labels.";
      uxLabelValue.Name = "uxLabelValue";
      uxLabelValue.UseInternalContextMenu = true;
      resources.ApplyResources(panel3, "panel3");
      panel3.Controls.Add(uxOK);
      panel3.Controls.Add(uxCancel);
      panel3.Name = "panel3";
      panel3.RightToLeftLayout = false;
      AcceptButton = uxOK;
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = uxCancel;
      Controls.Add(tableLayoutPanel1);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = nameof (VersioningCommentDialog);
      ShowIcon = false;
      ShowInTaskbar = false;
      tableLayoutPanel1.ResumeLayout(false);
      tableLayoutPanel1.PerformLayout();
      panel1.ResumeLayout(false);
      panel1.PerformLayout();
      panel2.ResumeLayout(false);
      panel2.PerformLayout();
      panel3.ResumeLayout(false);
      panel3.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
