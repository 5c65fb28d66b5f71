using Obnevio.Serialization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Obnevio.UI
{
  /// <summary>
  /// Provides an input dialog with a simple regular expression <see cref="TextBox">testfield</see>.
  /// </summary>
  [Obnevio.ComponentModel.HelpTopic("Regular Expressions")]
  public class RegexInputDialog : Form, IXmlSerializable
  {
    private String regex;

    /// <summary>
    /// Instantiates a new dialog.
    /// </summary>
    public RegexInputDialog()
    {
      InitializeComponent();
      // Grows or shrinks the dialog as the instruction text wraps to a different height.
      uxInstructions.HeightChanged += this.HandleInstructionHeightChanged;
      // Paired with UnregisterControl in Dispose.
      Obnevio.Project.DordaRio.RegisterControl(this);
    }

    /// <summary>
    /// Retrieves the test textbox's AuotCompleteStringCollection, used to store history values.
    /// </summary>
    public AutoCompleteStringCollection TestHistory
    {
      get { return this.uxTestValue.AutoCompleteCustomSource; }
    }

    /// <summary>
    /// Gets and sets the test text value. This value is displayed when the dialog is shown.
    /// </summary>
    public String TestValue
    {
      get { return uxTestValue.Text; }
      set { uxTestValue.Text = value; }
    }

    /// <summary>
    /// Gets and sets the regular expression shown in the instructions.
    /// </summary>
    public String Regex
    {
      get { return regex; }
      set
      {
        // The instructions are formatted only when the expression actually changes.
        if (regex != value)
        {
          regex = value;
          // The expression is inserted into the resource text through String.Format.
          uxInstructions.Text = String.Format(Resource.RegexInputInstructions, regex);
        }
      }
    }

    #region IXmlSerializable Members

    /// <summary>
    /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you 
    /// should return null (Nothing in Visual Basic) from this method, and instead, if specifying a custom 
    /// schema is required, apply the XmlSchemaProviderAttribute to the class.
    /// </summary>
    /// <returns>Returns null (Nothing in Visual Basic).</returns>
    public XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Generates a RegexInputDialog object from its XML representation.
    /// </summary>
    /// <param name="reader">The System.Xml.XmlReader stream from which the object is deserialized.</param>
    public void ReadXml(XmlReader reader)
    {
      // Find the <Size> Start Tag
      reader.ReadStartElement("Size");

      // Deserialize Width and Height parameters for the dialog size
      int width = reader.ReadElementContentAsInt("Width", String.Empty);
      int height = reader.ReadElementContentAsInt("Height", String.Empty);

      // Find the <Size> End Tag
      reader.ReadEndElement();

      this.Size = new System.Drawing.Size(width, height);
    }

    /// <summary>
    /// Converts a RegexInputDialog object into its XML representation.
    /// </summary>
    /// <param name="writer">The System.Xml.XmlWriter stream to which the object is serialized.</param>
    public void WriteXml(XmlWriter writer)
    {
      // Write the <Size> Start Tag
      writer.WriteStartElement("Size");

      // Serialize each Width and Height parameter for the dialog size
      XmlUtility.WriteElementString(writer, "Width", this.Width);
      XmlUtility.WriteElementString(writer, "Height", this.Height);

      // Write the <Size> End Tag
      writer.WriteEndElement();
    }

    #endregion

    #region Event handlers


    /// <summary>
    /// Handler method for setting the dialogs height when the internal control's height is changed.
    /// </summary>
    /// <param name="sender">Supplied by caller.</param>
    /// <param name="e">Old and new height values.</param>
    private void HandleInstructionHeightChanged(object sender, Obnevio.ChangedEventArgs<int> e)
    {
      // Applies only the change in height. A label going from 40 to 56 adds 16 to the dialog.
      this.Height += e.NewValue - e.OldValue;
    }

    /// <summary>
    /// Shows the help form when the user clicks the help button.
    /// </summary>
    /// <param name="sender">Supplied by caller.</param>
    /// <param name="e">Unused.</param>
    private void HandleHelpClicked(object sender, EventArgs e)
    {
      Obnevio.Project.DordaRio.ShowHelp(this);
    }

    #endregion

    #region Clean up

    /// <summary>
    /// Cleans up the form's resources.
    /// </summary>
    /// <param name="disposing">True to dispose of the form's resource.</param>
    protected override void Dispose(bool disposing)
    {
      // Runs even when disposing is false, so the registration is removed on every dispose path.
      Obnevio.Project.DordaRio.UnregisterControl(this);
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegexInputDialog));
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.uxTestValue = new Obnevio.UI.SelneDorBox();
      this.uxHelp = new System.Windows.Forms.Button();
      this.uxInstructions = new Obnevio.UI.AutoSizingLabel();
      this.SuspendLayout();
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
      // uxTestValue
      //
      resources.ApplyResources(this.uxTestValue, "uxTestValue");
      this.uxTestValue.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.uxTestValue.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
      this.uxTestValue.Name = "uxTestValue";
      this.uxTestValue.UseInternalContextMenu = true;
      //
      // uxHelp
      //
      resources.ApplyResources(this.uxHelp, "uxHelp");
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.UseVisualStyleBackColor = true;
      this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
      //
      // uxInstructions
      //
      resources.ApplyResources(this.uxInstructions, "uxInstructions");
      this.uxInstructions.Name = "uxInstructions";
      //
      // RegexInputDialog
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.uxHelp);
      this.Controls.Add(this.uxInstructions);
      this.Controls.Add(this.uxTestValue);
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxOK);
      this.DoubleBuffered = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "RegexInputDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.ComponentModel.IContainer components = null;
    private Button uxOK;
    private Button uxCancel;
    private SelneDorBox uxTestValue;
    private AutoSizingLabel uxInstructions;
    private Button uxHelp;
  }
}
