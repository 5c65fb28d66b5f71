namespace Obnevio.FieldsViewer.Controls
{
  using System;
  using System.Windows.Forms;
  using Obnevio.FieldsViewer.Properties;

  /// <summary>
  /// Dialog to get a test value for a regular expression.
  /// </summary>
  internal class RegexInputDialog : Form
  {
    #region Member fields

    // Don't call it Regex, will confuse the compiler with the Regex class
    // in System.Text.RegularExpressions.
    private string regex;

    /// <summary>
    /// Designer components.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// OK button.
    /// </summary>
    private Button uxOK;

    /// <summary>
    /// Cancel button.
    /// </summary>
    private Button uxCancel;

    /// <summary>
    /// Test value text box.
    /// </summary>
    private SelneDorBox uxTestValue;

    /// <summary>
    /// Instructions label.
    /// </summary>
    private AutoSizingLabel uxInstructions;

    /// <summary>
    /// Help button.
    /// </summary>
    private Button uxHelp;
    #endregion

    /// <summary>
    /// Initializes a new instance of the RegexInputDialog class.
    /// </summary>
    public RegexInputDialog()
    {
      this.InitializeComponent();
      // Subscribed after InitializeComponent, so setting the designer's initial label text does
      // not resize the form.
      this.uxInstructions.HeightChanged += new EventHandler<ChangedEventArgs<int>>(this.uxInstructions_HeightChanged);
    }

    /// <summary>
    /// Handle the height of the instructions label changing by growing the
    /// dialog box.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A ChangedEventArgs that contains the event data.</param>
    private void uxInstructions_HeightChanged(object sender, ChangedEventArgs<int> e)
    {
      // The dialog grows or shrinks by the label's change. For example, a label going from 26 to
      // 39 pixels adds 13 to the form height.
      int delta = e.NewValue - e.OldValue;
      this.MaximumSize = new System.Drawing.Size(this.MaximumSize.Width, Math.Max(this.MaximumSize.Height, this.Height + delta));
      this.Height += delta;
      this.MaximumSize = new System.Drawing.Size(this.MaximumSize.Width, this.Height);
    }

    /// <summary>
    /// Gets or sets the string to test the regular expression against.
    /// </summary>
    public string TestValue
    {
      get
      {
        return this.uxTestValue.Text;
      }

      set
      {
        this.uxTestValue.Text = value;
      }
    }

    /// <summary>
    /// Gets or sets the regular expression.
    /// </summary>
    public string Regex
    {
      get
      {
        return this.regex;
      }

      set
      {
        // The instructions are rebuilt only when the expression changes. The resource text
        // receives it as argument {0}.
        if (this.regex != value)
        {
          this.regex = value;
          this.uxInstructions.Text = string.Format(Resources.RegexInputInstructions, this.regex);
        }
      }
    }

    /// <summary>
    /// Handle clicking the OK button.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An EventArgs that contains the event data.</param>
    private void uxOK_Click(object sender, EventArgs e)
    {
      // OK is set before closing so the caller of ShowDialog receives it.
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    /// <summary>
    /// Handle clicking the Cancel button.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An EventArgs that contains the event data.</param>
    private void uxCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// Handle clicking the Help button.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An EventArgs that contains the event data.</param>
    private void uxHelp_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">True if managed resources should be disposed.</param>
    protected override void Dispose(bool disposing)
    {
      // components stays null unless a designer component was created, so it is checked before
      // disposal.
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.uxTestValue = new SelneDorBox();
      this.uxInstructions = new AutoSizingLabel();
      this.uxHelp = new System.Windows.Forms.Button();
      this.SuspendLayout();
      //
      // uxOK
      //
      this.uxOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.uxOK.Location = new System.Drawing.Point(12, 76);
      this.uxOK.Name = "uxOK";
      this.uxOK.Size = new System.Drawing.Size(75, 23);
      this.uxOK.TabIndex = 2;
      this.uxOK.Text = "&OK";
      this.uxOK.UseVisualStyleBackColor = true;
      this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
      //
      // uxCancel
      //
      this.uxCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.uxCancel.Location = new System.Drawing.Point(93, 76);
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.Size = new System.Drawing.Size(75, 23);
      this.uxCancel.TabIndex = 3;
      this.uxCancel.Text = "&Cancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      this.uxCancel.Click += new System.EventHandler(this.uxCancel_Click);
      //
      // uxTestValue
      //
      this.uxTestValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.uxTestValue.Location = new System.Drawing.Point(12, 44);
      this.uxTestValue.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
      this.uxTestValue.Name = "uxTestValue";
      this.uxTestValue.Size = new System.Drawing.Size(237, 20);
      this.uxTestValue.TabIndex = 1;
      //
      // uxInstructions
      //
      this.uxInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.uxInstructions.Location = new System.Drawing.Point(9, 9);
      this.uxInstructions.Margin = new System.Windows.Forms.Padding(3, 0, 3, 6);
      this.uxInstructions.Name = "uxInstructions";
      this.uxInstructions.Size = new System.Drawing.Size(240, 26);
      this.uxInstructions.TabIndex = 0;
      this.uxInstructions.Text = "&Enter a test value for the regular expression:\r\n(None specified)";
      //
      // uxHelp
      //
      this.uxHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.uxHelp.Location = new System.Drawing.Point(174, 76);
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.Size = new System.Drawing.Size(75, 23);
      this.uxHelp.TabIndex = 4;
      this.uxHelp.Text = "&Help";
      this.uxHelp.UseVisualStyleBackColor = true;
      this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
      //
      // RegexInputDialog
      //
      this.AcceptButton = this.uxOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.ClientSize = new System.Drawing.Size(261, 111);
      this.Controls.Add(this.uxHelp);
      this.Controls.Add(this.uxInstructions);
      this.Controls.Add(this.uxTestValue);
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxOK);
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(1000, 145);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(269, 145);
      this.Name = "RegexInputDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Regular Expression Test Value";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
