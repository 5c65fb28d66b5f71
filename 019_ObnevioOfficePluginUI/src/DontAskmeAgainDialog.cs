/*
 * Shows a fixed-size message dialog with Yes and No buttons, an optional icon and an optional
 * checkbox, and reports which button closed it and whether the box was ticked. The constructor
 * stores the caption, message, icon and flag, picks the picture and adjusts the buttons. It then
 * calls SetRightToLeftLayout, which runs LoadLocalizedStrings to fill every text from those stored
 * values. Clicking Yes sets ClickedYes, and the flag can also make the checkbox disable No.
 */
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Resource.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
  public class DontAskmeAgainDialog : FormWithLocalizer
  {
    private MessageBoxIcon MessageIcon;
    private bool ShowDontAsk;
    public bool ClickedYes;
    private System.ComponentModel.IContainer components;
    private CheckBox uxDontAsk;
    private Label uxMessage;
    private Button uxYes;
    private Button uxNo;
    private PictureBox uxPicture;
    private TableLayoutPanel tableLayoutPanel1;
    private RtlPanel panel1;

    public bool DontAskMeAgain => uxDontAsk.Checked;

    private DontAskFlag Flag = DontAskFlag.YesNo;
    private string Caption = string.Empty;
    private string Message = string.Empty;

    public DontAskmeAgainDialog(
      string caption,
      string message,
      MessageBoxIcon icon,
      DontAskFlag flag,
      bool showDontAsk)
    {
      InitializeComponent();
      Caption = caption;
      Message = message;
      MessageIcon = icon;
      Flag = flag;
      ShowDontAsk = showDontAsk;
      ClickedYes = false;
      Bitmap bitmap = (Bitmap) null;
      // Information, Error and Warning share values with Asterisk, Hand and Exclamation, so they
      // map here too; None leaves the picture empty.
      switch (icon)
      {
        case MessageBoxIcon.Asterisk:
          bitmap = SystemIcons.Information.ToBitmap();
          break;
        case MessageBoxIcon.Hand:
          bitmap = SystemIcons.Error.ToBitmap();
          break;
        case MessageBoxIcon.Question:
          bitmap = SystemIcons.Question.ToBitmap();
          break;
        case MessageBoxIcon.Exclamation:
          bitmap = SystemIcons.Warning.ToBitmap();
          break;
      }
      // With a single button, Yes takes the No button's spot and No is hidden, so the lone button
      // sits where No was.
      if (flag == DontAskFlag.YesOnly)
      {
        uxYes.Location = uxNo.Location;
        uxNo.Visible = false;
      }
      if (!showDontAsk)
        HideDontAskCheckboxAndMessage();
      uxPicture.Image = (Image) bitmap;
      // Runs last because LoadLocalizedStrings reads the Message, Caption, Flag and MessageIcon
      // values set above.
      SetRightToLeftLayout();
    }

    public DontAskmeAgainDialog(string message, MessageBoxIcon icon)
      : this(string.Empty, message, icon, DontAskFlag.YesNo, true)
    {
    }

    public DontAskmeAgainDialog(
      string caption,
      string message,
      MessageBoxIcon icon,
      DontAskFlag flag)
      : this(caption, message, icon, flag, true)
    {
    }

    protected override void LoadLocalizedStrings()
    {
      uxMessage.Text = Message;
      uxDontAsk.Text = Resources.RES13543;
      if (MessageIcon != MessageBoxIcon.Question)
        uxDontAsk.Text = Resources.STR_DONT_SHOWME_AGAIN;
      uxYes.Text = Resources.RES12020;
      uxNo.Text = Resources.RES12021;
      if (Flag == DontAskFlag.YesOnly)
        uxYes.Text = Resources.RES12008;
      // A null or empty caption falls back to the default resource title.
      if (string.IsNullOrEmpty(Caption))
        Text = Resources.RES13502;
      else
        Text = Caption;
      base.LoadLocalizedStrings();
    }

    private void uxDontAsk_CheckedChanged(object sender, EventArgs e)
    {
      // Only under DisableNoIfChecked does ticking the box disable No; unticking it enables No
      // again.
      if (Flag != DontAskFlag.DisableNoIfChecked)
        return;
      uxNo.Enabled = !uxDontAsk.Checked;
    }

    private void uxYes_Click(object sender, EventArgs e) => ClickedYes = true;

    /// <summary>
    /// Only the checkbox is hidden; the message label stays visible.
    /// </summary>
    private void HideDontAskCheckboxAndMessage() => uxDontAsk.Visible = false;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (DontAskmeAgainDialog));
      uxDontAsk = new CheckBox();
      uxMessage = new Label();
      uxYes = new Button();
      uxNo = new Button();
      uxPicture = new PictureBox();
      tableLayoutPanel1 = new TableLayoutPanel();
      panel1 = new RtlPanel();
      ((System.ComponentModel.ISupportInitialize) uxPicture).BeginInit();
      tableLayoutPanel1.SuspendLayout();
      panel1.SuspendLayout();
      SuspendLayout();
      resources.ApplyResources(uxDontAsk, "uxDontAsk");
      tableLayoutPanel1.SetColumnSpan(uxDontAsk, 2);
      uxDontAsk.Name = "uxDontAsk";
      uxDontAsk.UseVisualStyleBackColor = true;
      uxDontAsk.CheckedChanged += new EventHandler(uxDontAsk_CheckedChanged);
      uxMessage.AllowDrop = true;
      resources.ApplyResources(uxMessage, "uxMessage");
      uxMessage.Name = "uxMessage";
      resources.ApplyResources(uxYes, "uxYes");
      uxYes.DialogResult = DialogResult.Yes;
      uxYes.Name = "uxYes";
      uxYes.UseVisualStyleBackColor = true;
      uxYes.Click += new EventHandler(uxYes_Click);
      resources.ApplyResources(uxNo, "uxNo");
      uxNo.DialogResult = DialogResult.No;
      uxNo.Name = "uxNo";
      uxNo.UseVisualStyleBackColor = true;
      resources.ApplyResources(uxPicture, "uxPicture");
      uxPicture.Name = "uxPicture";
      uxPicture.TabStop = false;
      resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
      tableLayoutPanel1.Controls.Add(uxPicture, 0, 0);
      tableLayoutPanel1.Controls.Add(uxDontAsk, 0, 1);
      tableLayoutPanel1.Controls.Add(uxMessage, 1, 0);
      tableLayoutPanel1.Controls.Add(panel1, 1, 2);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      panel1.Controls.Add(uxYes);
      panel1.Controls.Add(uxNo);
      resources.ApplyResources(panel1, "panel1");
      panel1.Name = "panel1";
      panel1.RightToLeftLayout = false;
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(tableLayoutPanel1);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = nameof (DontAskmeAgainDialog);
      ShowIcon = false;
      ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize) uxPicture).EndInit();
      tableLayoutPanel1.ResumeLayout(false);
      tableLayoutPanel1.PerformLayout();
      panel1.ResumeLayout(false);
      panel1.PerformLayout();
      ResumeLayout(false);
    }
  }
}
