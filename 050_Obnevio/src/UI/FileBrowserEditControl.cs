using System;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents a file browser using the standard windows OpenFilDialog
    /// </summary>
    public class FileBrowserEditControl : EditPanelControlBase
    {
        private System.ComponentModel.IContainer components;
        private DragDropTextBox textBoxExePath;
        private Button browseButton;
        private string filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileBrowserEditControl"/> class.
        /// </summary>
        public FileBrowserEditControl () : this(string.Empty) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileBrowserEditControl"/> class with the filter.
        /// </summary>
        /// <param name="filter"></param>
        public FileBrowserEditControl (string filter)
        {
            this.InitializeComponent();

            this.filter = filter;
            // Typed text reaches Value only when the box loses focus or after a browse.
            this.textBoxExePath.LostFocus += new EventHandler(TextBoxExePath_LostFocus);
        }

        /// <summary>
        /// Gets or sets the filter for displaying file types.
        /// </summary>
        public string Filter{
            get{ return this.filter;}
            set{this.filter = value;}
        }

        /// <summary>
        /// Event handler for when the textbox is left.
        /// </summary>
        private void TextBoxExePath_LostFocus(object sender, EventArgs e)
        {
            this.Save();
        }

        #region Events Handling Methods

        /// <summary>
        /// Event handler for when the user clicks the Browse button.
        /// </summary>
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openDialog = new OpenFileDialog ())
            {
                if(!string.IsNullOrEmpty (this.filter))
                {
                    // Filter must consist of "label|pattern" pairs, or setting it throws
                    // ArgumentException. A null or empty filter leaves the dialog unfiltered.
                    openDialog.Filter = this.filter;
                    openDialog.FilterIndex = 0;
                }
                // Cancelling leaves both the text and Value unchanged.
                if (openDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.textBoxExePath.Text = openDialog.FileName;
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Saves the text box value.
        /// </summary>
        public override void Save()
        {
            this.Value = this.textBoxExePath.Text;
        }

        /// <summary>
        /// Loads the value of the current string value.
        /// </summary>
        public override void Load()
        {
           // Value must be a string or null; any other type throws InvalidCastException.
           this.textBoxExePath.Text = (string)this.Value;
        }

        /// <summary>
        /// When the values change.
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Because the box is reloaded on every change, an outside change to Value replaces
            // whatever is in the box.
            this.Load();
        }

        /// <summary>
        /// Select all the text.
        /// </summary>
        public override void EditProperty()
        {
            this.textBoxExePath.SelectAll();
            this.textBoxExePath.Focus();
        }

        /// <summary>
        /// Edit the string value.
        /// </summary>
        /// <remarks>The edit action starts with the first press of the Enter key.</remarks>
        public override void EditValue()
        {
            // Enter moves from the text box to the browse button, then on to the next property.
            // From anywhere else it starts editing the text.
            if (this.textBoxExePath.ContainsFocus)
            {
                this.browseButton.Focus();
            }
            else if (this.browseButton.ContainsFocus)
            {
                this.SelectNextProperty();
            }
            else
            {
                this.EditProperty();
            }
        }

        /// <summary>
        /// If the readonly text box changes makes the controls read only or not..
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // Both parts follow ReadOnly, so neither typing nor browsing can change Value.
            this.textBoxExePath.Enabled = !this.ReadOnly;
            this.browseButton.Enabled = !this.ReadOnly;
        }
        #endregion  

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxExePath = new Obnevio.UI.DragDropTextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxExePath
            // 
            this.textBoxExePath.AllowDrop = true;
            this.textBoxExePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxExePath.CaptionText = null;
            this.textBoxExePath.CaptionTextColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.textBoxExePath.DrawDragMark = true;
            this.textBoxExePath.Location = new System.Drawing.Point(0, 2);
            this.textBoxExePath.Name = "textBoxExePath";
            this.textBoxExePath.Size = new System.Drawing.Size(212, 20);
            this.textBoxExePath.TabIndex = 0;
            // 
            // browseButton
            // 
            this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.browseButton.Location = new System.Drawing.Point(218, 0);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(27, 23);
            this.browseButton.TabIndex = 1;
            this.browseButton.Text = "...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // FileBrowserEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.textBoxExePath);
            this.Name = "FileBrowserEditControl";
            this.Size = new System.Drawing.Size(245, 23);
            this.ResumeLayout(false);
            this.PerformLayout();

        }   
    }
}
