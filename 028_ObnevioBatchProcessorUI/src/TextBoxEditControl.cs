namespace Obnevio.BatchProcessor.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;
    using Obnevio.UI;
    using Obnevio.UI.EditPanel;
    using EventArgs = System.EventArgs;
    using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

    /// <summary>
    /// Control to edit text.
    /// </summary>
    public class TextBoxEditControl : EditPanelControlBase, ISupportEditMenu
    {
        System.ComponentModel.IContainer components;
        SelneDorBox textBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextBoxEditControl"/> class.
        /// </summary>
        public TextBoxEditControl()
        {
            this.InitializeComponent();
            // Every loss of focus writes the text back to Value, whether or not it changed.
            this.textBox.LostFocus += this.textBox_LostFocus;
        }

        /// <summary>
        /// Handles the <see cref="Control.LostFocus"/> event.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void textBox_LostFocus(object sender, EventArgs e)
        {
            this.Save();
        }

        /// <summary>
        /// Processes a dialog key.
        /// This method is called during message preprocessing
        /// to handle dialog characters, such as TAB, RETURN, ESCAPE, and arrow keys.
        /// This method is called only if the first call to ProcessKeyPreview does not handle the key.
        /// </summary>
        /// <param name="keyData">
        /// One of the Keys values that represents the key to process.
        /// </param>
        /// <returns>
        /// true if the key was processed by the control; otherwise, false.
        /// </returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+A is handled during dialog key processing so it always selects all of the inner
            // text box's text.
            if (keyData == (Keys.Control | Keys.A))
            {
                this.textBox.SelectAll();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Edits the value associated with the property on the associated control.
        /// </summary>
        public override void EditValue()
        {
            if (this.textBox.Focused)
            {
                // A second call while the text box has focus moves on to the next property.
                this.SelectNextProperty();
            }
            else
            {
                // Selects all of the text and then focuses the box, so typing replaces the whole
                // value.
                this.textBox.SelectAll();
                this.textBox.Select();
            }
        }

        /// <summary>
        /// Edits the associated property on the associated control.
        /// </summary>
        public override void EditProperty()
        {
            this.textBox.SelectAll();
            this.textBox.Select();
        }

        /// <summary>
        /// Saves changes to the associated property on the associated control.
        /// </summary>
        public override void Save()
        {
            // Copies the text box contents into Value.
            this.Value = this.textBox.Text;
        }

        /// <summary>
        /// Loads the associated property into the associated control.
        /// </summary>
        public override void Load()
        {
            // Value must be a string or null; any other type makes this cast throw.
            this.textBox.Text = (string)this.Value;
        }

        /// <summary>
        /// Raises the <see cref="PanelProperty.ValueChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="PropertyValueChangedEventArgs"/> that contains the event data.
        /// </param>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        /// <summary>
        /// Handles the <see cref="PanelProperty.ReadOnlyChanged"/> event.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // Read-only disables the text box itself, so its text cannot be focused or edited.
            this.textBox.Enabled = !this.ReadOnly;
        }

        /// <summary>
        /// Gets the type of values expected by this control.
        /// </summary>
        /// <value>The type of values expected by this control.</value>
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(string);
            }
        }

       
        /// <summary>
        /// Gets or sets a value indicating whether gets or sets whether the control is multiline.
        /// </summary>
        /// <value>The multiline.</value>
        protected bool Multiline
        {
            get { return this.textBox.Multiline; }
            set
            {
                this.textBox.Multiline = value;
                // A vertical scroll bar is shown only in multiline mode.
                this.textBox.ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None;
            }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>The font of the text displayed by the control.</value>
        protected Font Font
        {
            // Hides the inherited Font and applies to the inner text box only, not to this
            // control.
            get { return this.textBox.Font; }
            set { this.textBox.Font = value; }
        }

        #region ISupportEditMenu Members

        /// <summary>
        /// Determines whether an undo operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if an undo can be performed.</returns>
        public bool CanUndo()
        {
            // All edit-menu members forward to the inner text box.
            return this.textBox.CanUndo();
        }

        /// <summary>
        /// Determines whether a redo operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a redo can be performed.</returns>
        public bool CanRedo()
        {
            return this.textBox.CanRedo();
        }

        /// <summary>
        /// Determines whether a cut operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a cut can be performed.</returns>
        public bool CanCut()
        {
            return this.textBox.CanCut();
        }

        /// <summary>
        /// Determines whether a copy operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a copy can be performed.</returns>
        public bool CanCopy()
        {
            return this.textBox.CanCopy();
        }

        /// <summary>
        /// Determines whether a paste operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a paste can be performed.</returns>
        public bool CanPaste()
        {
            return this.textBox.CanPaste();
        }

        /// <summary>
        /// Determines whether a delete operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a delete can be performed.</returns>
        public bool CanDelete()
        {
            return this.textBox.CanDelete();
        }

        /// <summary>
        /// Determines whether a select all operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a select all can be performed.</returns>
        public bool CanSelectAll()
        {
            return this.textBox.CanSelectAll();
        }

        /// <summary>
        /// Perform an undo operation.
        /// </summary>
        public void Undo()
        {
            this.textBox.Undo();
        }

        /// <summary>
        /// Performs a redo operation.
        /// </summary>
        public void Redo()
        {
            this.textBox.Redo();
        }

        /// <summary>
        /// Performs a cut operation.
        /// </summary>
        public void Cut()
        {
            this.textBox.Cut();
        }

        /// <summary>
        /// Performs a copy operation.
        /// </summary>
        public void Copy()
        {
            this.textBox.Copy();
        }

        /// <summary>
        /// Performs a paste operation.
        /// </summary>
        public void Paste()
        {
            this.textBox.Paste();
        }

        /// <summary>
        /// Performs a delete operation.
        /// </summary>
        public void Delete()
        {
            this.textBox.Delete();
        }

        /// <summary>
        /// Perform a select all operation.
        /// </summary>
        public void SelectAll()
        {
            this.textBox.SelectAll();
        }

        #endregion


        #region Designer Generated Code

        /// <summary>
        /// Release the unmanaged resources used by the <see cref='System.Windows.Forms.Control'/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextBoxEditControl));
            this.textBox = new SelneDorBox();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.AllowDrop = true;
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.Name = "textBox";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBox);
            this.Name = "TextBoxEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
