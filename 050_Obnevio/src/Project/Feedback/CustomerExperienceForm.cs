/*
 * Modal yes/no dialog for joining the feedback program. Participating maps to the two radio
 * buttons, and OK is enabled once either button changes. The read-more link opens help for
 * HelpTopic. OK and Cancel set DialogResult through the designer wiring, and callers read
 * Participating after the dialog closes.
 */
using System;

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.Project.Feedback
{
  /// <summary>
  /// Allows the user to indicate their interest in participating in the product feedback program.
  /// </summary>
  public class CustomerExperienceForm : AbstractDialogForm
  {
    /// <summary>
    /// Static, so a value set through ReadMoreURL applies to every instance for the rest of the
    /// process.
    /// </summary>
    static string defaultUrl = "https://support.vendor.example/ForumsFrames.aspx";

    public CustomerExperienceForm()
    {
      InitializeComponent();
      this.HelpTopic = "Product Enrichment Program";
    }
    /// <summary>
    /// The setter writes both buttons so exactly one is checked; the getter reads only uxYes, so it
    /// also returns false when neither is checked.
    /// </summary>
    public bool Participating
    {
      get { return uxYes.Checked; }
      set
      {
        uxYes.Checked = value;
        uxNO.Checked = !value;
      }
    }
    /// <summary>
    /// Allow customers to use a program specific url. 
    /// By default Forums is used.
    /// </summary>
    public static string ReadMoreURL
    {
      get { return CustomerExperienceForm.defaultUrl; }
      set { CustomerExperienceForm.defaultUrl = value; }
    }

    /// <summary>
    /// Setting Checked through Participating also raises this, so a preset choice enables OK as
    /// well.
    /// </summary>
    void HandleYesCheckChanged(object sender, EventArgs e)
    {
      uxOK.Enabled = true;
    }

    void HandleNoCheckChanged(object sender, EventArgs e)
    {
      uxOK.Enabled = true;
    }

    /// <summary>
    /// Any failure while showing help is reported in an error box captioned with the dialog's title
    /// instead of propagating out of the click handler.
    /// </summary>
    void HandleReadMoreLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        DordaRio.ShowHelp(this, HelpNavigator.Topic, HelpTopic, false, HelpEventSource.Link, null);
      }
      catch (Exception ex)
      {
        RtlMessageBox.ShowError(this, ex.Message, Text);
      }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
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


    #region Windows Form Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerExperienceForm));
      this.uxTitleLabel = new System.Windows.Forms.Label();
      this.uxReadMore = new System.Windows.Forms.LinkLabel();
      this.uxInstructionLabel = new System.Windows.Forms.Label();
      this.uxYes = new System.Windows.Forms.RadioButton();
      this.uxNO = new System.Windows.Forms.RadioButton();
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      //
      // uxTitleLabel
      //
      resources.ApplyResources(this.uxTitleLabel, "uxTitleLabel");
      this.uxTitleLabel.Name = "uxTitleLabel";
      //
      // uxReadMore
      //
      resources.ApplyResources(this.uxReadMore, "uxReadMore");
      this.uxReadMore.Name = "uxReadMore";
      this.uxReadMore.TabStop = true;
      this.uxReadMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleReadMoreLinkClicked);
      //
      // uxInstructionLabel
      //
      resources.ApplyResources(this.uxInstructionLabel, "uxInstructionLabel");
      this.uxInstructionLabel.Name = "uxInstructionLabel";
      //
      // uxYes
      //
      this.uxYes.AutoEllipsis = true;
      resources.ApplyResources(this.uxYes, "uxYes");
      this.uxYes.Name = "uxYes";
      this.uxYes.TabStop = true;
      this.uxYes.UseVisualStyleBackColor = true;
      this.uxYes.CheckedChanged += new System.EventHandler(this.HandleYesCheckChanged);
      //
      // uxNO
      //
      this.uxNO.AutoEllipsis = true;
      resources.ApplyResources(this.uxNO, "uxNO");
      this.uxNO.Name = "uxNO";
      this.uxNO.TabStop = true;
      this.uxNO.UseVisualStyleBackColor = true;
      this.uxNO.CheckedChanged += new System.EventHandler(this.HandleNoCheckChanged);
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
      // CustomerExperienceForm
      //
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxOK);
      this.Controls.Add(this.uxNO);
      this.Controls.Add(this.uxYes);
      this.Controls.Add(this.uxInstructionLabel);
      this.Controls.Add(this.uxReadMore);
      this.Controls.Add(this.uxTitleLabel);
      this.Name = "CustomerExperienceForm";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label uxTitleLabel;
    private System.Windows.Forms.LinkLabel uxReadMore;
    private System.Windows.Forms.Label uxInstructionLabel;
    private System.Windows.Forms.RadioButton uxYes;
    private System.Windows.Forms.RadioButton uxNO;
    private System.Windows.Forms.Button uxOK;
    private System.Windows.Forms.Button uxCancel;
  }
}
