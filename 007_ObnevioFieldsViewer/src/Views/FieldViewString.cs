/*
 * Edits a single text value in a TokenTextBox whose size and RegEx mask come from the field model.
 * A size of 50 or more turns it into a four-line vertical-scrolling box. Values are shown as
 * strings, and each edit stores the box's text as the only value before the base change handling
 * runs.
 */
using Obnevio.FieldsViewer.Controls;
using Obnevio.FieldsViewer.Controls.UIB;
using Obnevio.FieldsViewer.Models;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Child control of the Field Viewer used to display string fields.
    /// </summary>
    [ComVisible(false)]
    internal class FieldViewString : FieldViewBase
    {
        /// <summary>
        /// Copied from the model before CreateFieldControl runs, because OnCreateFieldControl reads
        /// it to size the text box.
        /// </summary>
        private readonly int size;

        private System.ComponentModel.IContainer components;

        public FieldViewString(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
            : base(fieldModel, presenter)
        {
            this.size = fieldModel.Size;

            this.InitializeComponent();

            this.SuspendLayout();
            // Created after InitializeComponent and inside a suspended layout, so the configured
            // box is in place before the first layout pass.
            this.InputControl = CreateFieldControl();

            this.ResumeLayout();
        }

        public override void UpdateFieldValue(object fieldValue)
        {
            TokenTextBox editControl = this.InputControl as TokenTextBox;
            if (fieldValue != null)
            {
                // Any value is shown through Convert.ToString; null shows an empty box.
                editControl.FieldValue = Convert.ToString(fieldValue);
            }
            else
            {
                editControl.FieldValue = string.Empty;
            }
        }

        protected override Control OnCreateFieldControl()
        {
            TokenTextBox field = new TokenTextBox()
            {
                FieldSize = this.size,
                RegEx = this.Mask,
                FieldType = FieldType.String
            };

            if (this.size >= 50)
            {
                field.Multiline = true;
                // Return is not accepted, so the text stays on one logical line and simply wraps
                // in the taller box.
                field.AcceptsReturn = false;
                // Calculate the total number of spaces within the text area.
                field.Height = ((field.Font.Height * 4) + 7);
                field.ScrollBars = ScrollBars.Vertical;
            }

            // The first value is passed as it is, without conversion to a string.
            field.FieldValue = this.Values != null ? this.Values[0] : string.Empty;
            return field;
        }

        protected override void HandleValueChanged(object sender, EventArgs e)
        {
            // Values is replaced with a single-element array before the base handler runs, so that
            // handler sees the new text.
            this.Values = new object[] { this.InputControl.Text };

            base.HandleValueChanged(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
