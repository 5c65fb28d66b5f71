using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
  /// <summary>
  /// Prompts the user for input, optionally allowing only numbers as input.  The <see cref="uxOK"/> button will enable once numbers are entered.
  /// </summary>
  public class InputPromptDialog : Form
  {
    const int MaxWidth = 350;
    #region Private members
    bool numbersOnly = false;
    #endregion

    /// <summary>
    /// Initializes a new instance of <see cref="InputPromptDialog"/>.
    /// </summary>
    public InputPromptDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Gets and sets the <see cref="InstructionText">instructions</see> displayed by <see cref="uxInstructionLabel"/>.
    /// </summary>
    [Browsable(true)]
    public String InstructionText
    {
      get { return uxInstructionLabel.Text; }
      set
      {
        uxInstructionLabel.Text = value;
        // Resizing follows the new label size, so set this after the label's layout values are
        // final.
        UpdateSize();
      }
    }

    /// <summary>
    /// Gets and sets whether only numbers are allowed as input.
    /// </summary>
    public bool NumbersOnly
    {
      get { return numbersOnly; }
      // A change here is applied on the next key press or text change. The OK state is not
      // re-evaluated now.
      set { numbersOnly = value; }
    }

    /// <summary>
    /// Update the size of the dialog based on the text size.
    /// </summary>
    private void UpdateSize()
    {
      // Mirrors the label's left offset on the right. Left 12 and width 300 give 324.
      this.Width = uxInstructionLabel.Left * 2 + uxInstructionLabel.Width;
      this.Height = uxInstructionLabel.Top + uxInstructionLabel.Height + 110;
    }

    /// <summary>
    /// Gets or sets the text entered by the user.
    /// </summary>
    [Browsable(true)]
    public string Value
    {
      get { return uxInputValue.Text; }
      set { uxInputValue.Text = value; }
    }

    /// <summary>
    /// Gets or sets the value as an Int.
    /// </summary>
    public int ValueAsInt
    {
      get
      {
        Int32 size;
        // Returns 0 when the text is empty or not a valid Int32.
        Int32.TryParse(uxInputValue.Text, out size);
        return size;
      }
      set
      {
        uxInputValue.Text = value.ToString();
      }
    }

    #region Event handlers

    /// <summary>
    /// Filters non numeric key strokes.
    /// </summary>
    /// <param name="sender">Supplied by caller.</param>
    /// <param name="e">Event args that contains the character pressed.</param>
    private void HandleKeyPress(object sender, KeyPressEventArgs e)
    {
      if (numbersOnly)
      {
        // Only letters and punctuation are blocked. '-' counts as punctuation, so a minus sign
        // cannot be typed. Symbols, spaces and pasted text still get through, and
        // HandleTextChanged then disables OK.
        if (Char.IsLetter(e.KeyChar) || Char.IsPunctuation(e.KeyChar))
        {
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Enables <see cref="uxOK"/> when a valid input has been entered.
    /// </summary>
    /// <param name="sender">Supplied by caller.</param>
    /// <param name="e">Event args.</param>
    private void HandleTextChanged(object sender, EventArgs e)
    {
      if (numbersOnly)
      {
        int i;
        // OK is enabled only when the whole text parses as an Int32, so empty or overflowing input
        // disables it.
        uxOK.Enabled = Int32.TryParse(uxInputValue.Text, out i);
      }
    }

    #endregion

    #region Clean up
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputPromptDialog));
      this.uxInputValue = new Obnevio.UI.SelneDorBox();
      this.uxCancel = new System.Windows.Forms.Button();
      this.uxOK = new System.Windows.Forms.Button();
      this.uxInstructionLabel = new Obnevio.UI.AutoSizingLabel();
      this.SuspendLayout();
      //
      // uxInputValue
      //
      resources.ApplyResources(this.uxInputValue, "uxInputValue");
      this.uxInputValue.Name = "uxInputValue";
      this.uxInputValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandleKeyPress);
      this.uxInputValue.TextChanged += new System.EventHandler(this.HandleTextChanged);
      //
      // uxCancel
      //
      resources.ApplyResources(this.uxCancel, "uxCancel");
      this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      //
      // uxOK
      //
      resources.ApplyResources(this.uxOK, "uxOK");
      this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.uxOK.Name = "uxOK";
      this.uxOK.UseVisualStyleBackColor = true;
      //
      // uxInstructionLabel
      //
      resources.ApplyResources(this.uxInstructionLabel, "uxInstructionLabel");
      this.uxInstructionLabel.MinimumSize = new System.Drawing.Size(79, 0);
      this.uxInstructionLabel.Name = "uxInstructionLabel";
      //
      // InputPromptDialog
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.uxInstructionLabel);
      this.Controls.Add(this.uxInputValue);
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxOK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "InputPromptDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.ComponentModel.IContainer components = null;
    private SelneDorBox uxInputValue;
    private Button uxCancel;
    private Button uxOK;
    private AutoSizingLabel uxInstructionLabel;
  }
}
