/*
 * Implements a dialog that collects the fields of an email (From, To, CC, BCC, Subject and
 * Comments) and lets the user choose between including all exceptions or only the selected one.
 * Callers supply both body texts up front. The setters and the radio-button handlers keep the
 * read-only preview showing whichever text matches the checked option. The address properties
 * convert between list form and the separated text held in the boxes. The ConfigureServer event is
 * raised when the user clicks the configure link, and help from the button or F1 goes through
 * DordaRio.ShowHelp using HelpTopic.
 */
using Obnevio.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.UI
{
  public class EmailOptions : Form
  {
    /// <summary>
    /// Both body texts are kept here, not only in the preview box, so that switching radio buttons
    /// can bring back either one.
    /// </summary>
    private string allExceptionsText;
    private string selectedExceptionText;

    private System.ComponentModel.IContainer components;
    private Label uxToLabel;
    private SelneDorBox uxBodyComments;
    private Button uxOK;
    private Button uxCancel;
    private RadioButton rbSelected;
    private RadioButton rbAll;
    private Button helpButton;
    private Label uxInstructions;
    private SplitContainer uxBodyContainer;
    private Label uxSubjectLabel;
    private SelneDorBox uxSubject;
    private PictureBox uxImage;
    private SelneDorBox uxBodyPreview;
    private Label uxFromLabel;
    private SelneDorBox uxFrom;
    private EvsaTroLabel uxConfigureServer;
    private RtlPanel panel1;
    private SelneDorBox uxTo;
    private SelneDorBox uxCC;
    private Label uxCCLabel;
    private SelneDorBox uxBCC;
    private Label uxBCCLabel;
    private Label uxCommentsLabel;
    private FlowPanelWithLabels uxFieldsFlowPanel;
    private FlowPanel uxRadioFlowPanel;
    private string helpTopic = "Error Log Pane";

    /// <summary>
    /// Event raised when the user clicked the "Configure Server" link label. Applications should handle this event and
    /// pop open the mail configuration dialog.
    /// </summary>
    public event EventHandler ConfigureServer;

    public EmailOptions()
    {
      InitializeComponent();

      // ToBitmap returns a new Bitmap, so the icon can be disposed as soon as the image is taken
      // from it.
      using (Icon icon = new Icon(Resource.ErrorLogEmailIcon, new Size(32, 32)))
      {
        uxImage.Image = icon.ToBitmap();
      }
    }

    /// <summary>
    /// The help topic to display when pressing the help button, or if the dialog is opened via F1.
    /// </summary>
    public string HelpTopic
    {
      get { return helpTopic;  }
      set { helpTopic = value; }
    }

    /// <summary>
    /// The text to be displayed when the All option is selected
    /// </summary>
    public string AllExceptionsText
    {
      get { return allExceptionsText; }
      set
      {
        // The value is stored even when All is not checked, so rbAll_CheckedChanged can show it
        // later; the preview changes now only if All is already checked.
        allExceptionsText = value;

        if (rbAll.Checked)
        {
          uxBodyPreview.Text = value;
        }
      }
    }

    /// <summary>
    /// The text to be displayed when the Selected option is selected
    /// </summary>
    public string SelectedExceptionText
    {
      get { return selectedExceptionText; }
      set
      {
        selectedExceptionText = value;

        if (rbSelected.Checked)
        {
          uxBodyPreview.Text = value;
        }
      }
    }

    /// <summary>
    /// The subject of the email.
    /// </summary>
    public string Subject
    {
      get { return uxSubject.Text; }
      set { uxSubject.Text = value; }
    }

    /// <summary>
    /// Comments that are prepended to the email body.
    /// </summary>
    public string Comments
    {
      get { return uxBodyComments.Text; }
      set { uxBodyComments.Text = value; }
    }

    /// <summary>
    /// The to addresses.
    /// </summary>
    public List<string> ToAddresses
    {
      // The text is parsed again on every read into a new list, so editing the returned list does
      // not change the box.
      get { return GetAddresses(uxTo.Text); }
      set { uxTo.Text = SetAddresses(value); }
    }

    /// <summary>
    /// The CC addresses.
    /// </summary>
    public List<string> CCAddresses
    {
      get { return GetAddresses(uxCC.Text); }
      set { uxCC.Text = SetAddresses(value); }
    }

    /// <summary>
    /// The BCC addresses.
    /// </summary>
    public List<string> BCCAddresses
    {
      get { return GetAddresses(uxBCC.Text); }
      set { uxBCC.Text = SetAddresses(value); }
    }

    /// <summary>
    /// The FROM address.
    /// </summary>
    public string FromAddress
    {
      get { return uxFrom.Text; }
      set { uxFrom.Text = value; }
    }

    /// <summary>
    /// True if all exceptions should be included, otherwise false indiciates only the selected exception will be included.
    /// </summary>
    public bool IncludeAllExceptions
    {
      get { return rbAll.Checked; }
      // Setting this to true unchecks rbSelected, since both share uxRadioFlowPanel, and the
      // CheckedChanged handlers then refresh the preview.
      set { rbAll.Checked = value; }
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      // we are going to handle this specially, so it doesn't pop up a help topic selector
      hevent.Handled = true;

      // Handled is set to true before help is shown, and the base handler still runs afterwards.
      ShowHelp(fromButton: false);

      base.OnHelpRequested(hevent);
    }

    private void helpButton_Click(object sender, EventArgs e)
    {
      ShowHelp(fromButton: true);
    }

    private void ShowHelp(bool fromButton)
    {
      HelpEventSource source = fromButton ? HelpEventSource.ButtonClick : HelpEventSource.F1OrHelpClient;

      // show the context specific help...this will fail if we don't have a valid help provider
      DordaRio.ShowHelp(this, HelpNavigator.Topic, helpTopic, true, source, null);
    }

    #region Event handling

    private void UpdateOKButton()
    {
      // A box that holds only spaces counts as filled, because only null or empty text disables
      // OK.
      uxOK.Enabled = !string.IsNullOrEmpty(this.uxTo.Text) && !string.IsNullOrEmpty(this.uxFrom.Text) && !string.IsNullOrEmpty(this.uxSubject.Text);
    }

    private List<string> GetAddresses(string text)
    {
      if (string.IsNullOrEmpty(text))
      {
        return new List<string>();
      }

      string[] addresses = text.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);

      List<string> addressList = new List<string>();
      foreach (string address in addresses)
      {
        string trimmed = address.Trim();
        if (trimmed.Length > 0)
        {
          addressList.Add(trimmed);
        }
      }

      return addressList;
    }
    private string SetAddresses(List<string> addresses)
    {
      // A null or empty list clears the box.
      if (addresses == null || addresses.Count == 0)
      {
        return string.Empty;
      }

      StringBuilder sb = new StringBuilder();
      foreach (string address in addresses)
      {
        // The separator goes only between items, so [a, b] becomes "a, b". GetAddresses reads that
        // back as the same list as long as no address contains a comma or semicolon.
        if (sb.Length > 0)
        {
          sb.Append(", ");
        }

        sb.Append(address);
      }

      return sb.ToString();
    }


    /// <summary>
    /// CheckedChanged fires on both the button being unchecked and the one being checked, so each
    /// handler writes the preview only when its own button becomes checked.
    /// </summary>
    private void rbAll_CheckedChanged(object sender, EventArgs e)
    {
      if (rbAll.Checked)
      {
        uxBodyPreview.Text = AllExceptionsText;
      }
    }

    private void rbSelected_CheckedChanged(object sender, EventArgs e)
    {
      if (rbSelected.Checked)
      {
        uxBodyPreview.Text = SelectedExceptionText;
      }
    }

    private void uxConfigureServer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // With no subscribers, clicking the link does nothing.
      if (this.ConfigureServer != null)
      {
        this.ConfigureServer(this, EventArgs.Empty);
      }
    }

    private void uxFrom_TextChanged(object sender, EventArgs e)
    {
      UpdateOKButton();
    }

    private void uxTo_TextChanged(object sender, EventArgs e)
    {
      UpdateOKButton();
    }

    private void uxSubject_TextChanged(object sender, EventArgs e)
    {
      UpdateOKButton();
    }

    #endregion 

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      // Unregistering runs whether or not disposing is true.
      DordaRio.UnregisterControl(this);
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// rbSelected starts checked, so the preview first follows SelectedExceptionText. uxOK and
    /// uxCancel are wired as the accept and cancel buttons, so they close the dialog with OK and
    /// Cancel results.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailOptions));
      this.uxToLabel = new System.Windows.Forms.Label();
      this.uxBodyComments = new SelneDorBox();
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.rbSelected = new System.Windows.Forms.RadioButton();
      this.rbAll = new System.Windows.Forms.RadioButton();
      this.helpButton = new System.Windows.Forms.Button();
      this.uxInstructions = new System.Windows.Forms.Label();
      this.uxBodyContainer = new System.Windows.Forms.SplitContainer();
      this.panel1 = new RtlPanel();
      this.uxBodyPreview = new SelneDorBox();
      this.uxRadioFlowPanel = new FlowPanel();
      this.uxSubjectLabel = new System.Windows.Forms.Label();
      this.uxSubject = new SelneDorBox();
      this.uxImage = new System.Windows.Forms.PictureBox();
      this.uxFromLabel = new System.Windows.Forms.Label();
      this.uxFrom = new SelneDorBox();
      this.uxConfigureServer = new EvsaTroLabel();
      this.uxTo = new SelneDorBox();
      this.uxCC = new SelneDorBox();
      this.uxCCLabel = new System.Windows.Forms.Label();
      this.uxBCC = new SelneDorBox();
      this.uxBCCLabel = new System.Windows.Forms.Label();
      this.uxCommentsLabel = new System.Windows.Forms.Label();
      this.uxFieldsFlowPanel = new FlowPanelWithLabels();
      ((System.ComponentModel.ISupportInitialize)(this.uxBodyContainer)).BeginInit();
      this.uxBodyContainer.Panel1.SuspendLayout();
      this.uxBodyContainer.Panel2.SuspendLayout();
      this.uxBodyContainer.SuspendLayout();
      this.panel1.SuspendLayout();
      this.uxRadioFlowPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uxImage)).BeginInit();
      this.uxFieldsFlowPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxToLabel
      // 
      resources.ApplyResources(this.uxToLabel, "uxToLabel");
      this.uxToLabel.Name = "uxToLabel";
      // 
      // uxBodyComments
      // 
      resources.ApplyResources(this.uxBodyComments, "uxBodyComments");
      this.uxBodyComments.Name = "uxBodyComments";
      this.uxBodyComments.UseInternalContextMenu = true;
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
      // rbSelected
      // 
      resources.ApplyResources(this.rbSelected, "rbSelected");
      this.rbSelected.Checked = true;
      this.rbSelected.Name = "rbSelected";
      this.rbSelected.TabStop = true;
      this.rbSelected.UseVisualStyleBackColor = true;
      this.rbSelected.CheckedChanged += new System.EventHandler(this.rbSelected_CheckedChanged);
      // 
      // rbAll
      // 
      resources.ApplyResources(this.rbAll, "rbAll");
      this.rbAll.Name = "rbAll";
      this.rbAll.UseVisualStyleBackColor = true;
      this.rbAll.CheckedChanged += new System.EventHandler(this.rbAll_CheckedChanged);
      // 
      // helpButton
      // 
      resources.ApplyResources(this.helpButton, "helpButton");
      this.helpButton.Name = "helpButton";
      this.helpButton.UseVisualStyleBackColor = true;
      this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
      // 
      // uxInstructions
      // 
      resources.ApplyResources(this.uxInstructions, "uxInstructions");
      this.uxInstructions.AutoEllipsis = true;
      this.uxInstructions.Name = "uxInstructions";
      // 
      // uxBodyContainer
      // 
      resources.ApplyResources(this.uxBodyContainer, "uxBodyContainer");
      this.uxBodyContainer.Name = "uxBodyContainer";
      // 
      // uxBodyContainer.Panel1
      // 
      this.uxBodyContainer.Panel1.Controls.Add(this.uxBodyComments);
      // 
      // uxBodyContainer.Panel2
      // 
      this.uxBodyContainer.Panel2.Controls.Add(this.panel1);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.uxBodyPreview);
      this.panel1.Controls.Add(this.uxRadioFlowPanel);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      this.panel1.RightToLeftLayout = false;
      // 
      // uxBodyPreview
      // 
      resources.ApplyResources(this.uxBodyPreview, "uxBodyPreview");
      this.uxBodyPreview.Name = "uxBodyPreview";
      this.uxBodyPreview.ReadOnly = true;
      this.uxBodyPreview.UseInternalContextMenu = true;
      // 
      // uxRadioFlowPanel
      // 
      resources.ApplyResources(this.uxRadioFlowPanel, "uxRadioFlowPanel");
      this.uxRadioFlowPanel.Controls.Add(this.rbSelected);
      this.uxRadioFlowPanel.Controls.Add(this.rbAll);
      this.uxRadioFlowPanel.Name = "uxRadioFlowPanel";
      // 
      // uxSubjectLabel
      // 
      resources.ApplyResources(this.uxSubjectLabel, "uxSubjectLabel");
      this.uxSubjectLabel.Name = "uxSubjectLabel";
      // 
      // uxSubject
      // 
      resources.ApplyResources(this.uxSubject, "uxSubject");
      this.uxSubject.Name = "uxSubject";
      this.uxSubject.UseInternalContextMenu = true;
      this.uxSubject.TextChanged += new System.EventHandler(this.uxSubject_TextChanged);
      // 
      // uxImage
      // 
      resources.ApplyResources(this.uxImage, "uxImage");
      this.uxImage.Name = "uxImage";
      this.uxImage.TabStop = false;
      // 
      // uxFromLabel
      // 
      resources.ApplyResources(this.uxFromLabel, "uxFromLabel");
      this.uxFromLabel.Name = "uxFromLabel";
      // 
      // uxFrom
      // 
      resources.ApplyResources(this.uxFrom, "uxFrom");
      this.uxFrom.Name = "uxFrom";
      this.uxFrom.UseInternalContextMenu = true;
      this.uxFrom.TextChanged += new System.EventHandler(this.uxFrom_TextChanged);
      // 
      // uxConfigureServer
      // 
      resources.ApplyResources(this.uxConfigureServer, "uxConfigureServer");
      this.uxConfigureServer.Cursor = System.Windows.Forms.Cursors.Hand;
      this.uxConfigureServer.LookStupidLikeStandardLinkLabel = true;
      this.uxConfigureServer.Name = "uxConfigureServer";
      this.uxConfigureServer.TabStop = true;
      this.uxConfigureServer.UseSystemPainting = true;
      this.uxConfigureServer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxConfigureServer_LinkClicked);
      // 
      // uxTo
      // 
      resources.ApplyResources(this.uxTo, "uxTo");
      this.uxTo.Name = "uxTo";
      this.uxTo.UseInternalContextMenu = true;
      this.uxTo.TextChanged += new System.EventHandler(this.uxTo_TextChanged);
      // 
      // uxCC
      // 
      resources.ApplyResources(this.uxCC, "uxCC");
      this.uxCC.Name = "uxCC";
      this.uxCC.UseInternalContextMenu = true;
      // 
      // uxCCLabel
      // 
      resources.ApplyResources(this.uxCCLabel, "uxCCLabel");
      this.uxCCLabel.Name = "uxCCLabel";
      // 
      // uxBCC
      // 
      resources.ApplyResources(this.uxBCC, "uxBCC");
      this.uxBCC.Name = "uxBCC";
      this.uxBCC.UseInternalContextMenu = true;
      // 
      // uxBCCLabel
      // 
      resources.ApplyResources(this.uxBCCLabel, "uxBCCLabel");
      this.uxBCCLabel.Name = "uxBCCLabel";
      // 
      // uxCommentsLabel
      // 
      resources.ApplyResources(this.uxCommentsLabel, "uxCommentsLabel");
      this.uxCommentsLabel.Name = "uxCommentsLabel";
      // 
      // uxFieldsFlowPanel
      // 
      resources.ApplyResources(this.uxFieldsFlowPanel, "uxFieldsFlowPanel");
      this.uxFieldsFlowPanel.Control1 = this.uxFrom;
      this.uxFieldsFlowPanel.Control2 = this.uxTo;
      this.uxFieldsFlowPanel.Control3 = this.uxCC;
      this.uxFieldsFlowPanel.Control4 = this.uxBCC;
      this.uxFieldsFlowPanel.Control5 = this.uxSubject;
      this.uxFieldsFlowPanel.Controls.Add(this.uxFrom);
      this.uxFieldsFlowPanel.Controls.Add(this.uxTo);
      this.uxFieldsFlowPanel.Controls.Add(this.uxCC);
      this.uxFieldsFlowPanel.Controls.Add(this.uxBCC);
      this.uxFieldsFlowPanel.Controls.Add(this.uxSubject);
      this.uxFieldsFlowPanel.Controls.Add(this.uxFromLabel);
      this.uxFieldsFlowPanel.Controls.Add(this.uxToLabel);
      this.uxFieldsFlowPanel.Controls.Add(this.uxCCLabel);
      this.uxFieldsFlowPanel.Controls.Add(this.uxBCCLabel);
      this.uxFieldsFlowPanel.Controls.Add(this.uxSubjectLabel);
      this.uxFieldsFlowPanel.Label1 = this.uxFromLabel;
      this.uxFieldsFlowPanel.Label2 = this.uxToLabel;
      this.uxFieldsFlowPanel.Label3 = this.uxCCLabel;
      this.uxFieldsFlowPanel.Label4 = this.uxBCCLabel;
      this.uxFieldsFlowPanel.Label5 = this.uxSubjectLabel;
      this.uxFieldsFlowPanel.MinimumControlWidth = 0;
      this.uxFieldsFlowPanel.Name = "uxFieldsFlowPanel";
      // 
      // EmailOptions
      // 
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.uxCommentsLabel);
      this.Controls.Add(this.uxConfigureServer);
      this.Controls.Add(this.uxImage);
      this.Controls.Add(this.uxBodyContainer);
      this.Controls.Add(this.uxInstructions);
      this.Controls.Add(this.helpButton);
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxOK);
      this.Controls.Add(this.uxFieldsFlowPanel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "EmailOptions";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.uxBodyContainer.Panel1.ResumeLayout(false);
      this.uxBodyContainer.Panel1.PerformLayout();
      this.uxBodyContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.uxBodyContainer)).EndInit();
      this.uxBodyContainer.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.uxRadioFlowPanel.ResumeLayout(false);
      this.uxRadioFlowPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uxImage)).EndInit();
      this.uxFieldsFlowPanel.ResumeLayout(false);
      this.uxFieldsFlowPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
