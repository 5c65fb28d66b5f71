using Obnevio.FieldsViewer;
using Obnevio.FieldsViewer.Controls;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Child control of the Field Viewer used to display number fields.
    /// </summary>
    [ComVisible(false)]
    internal class FieldViewNumber : FieldViewBase
    {
        private System.ComponentModel.IContainer components;

        public FieldViewNumber(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
            : base(fieldModel, presenter)
        {
            this.InitializeComponent();

            this.SuspendLayout();
            this.InputControl = CreateFieldControl();
            this.ResumeLayout();
        }

        public override void UpdateFieldValue(object fieldValue)
        {
            TokenTextBox editControl = this.InputControl as TokenTextBox;
            // Null shows as an empty box.
            if (fieldValue != null)
            {
                // Convert.ToString uses the current culture, so 1.5 may show as "1,5".
                editControl.FieldValue = Convert.ToString(fieldValue);
            }
            else
            {
                editControl.FieldValue = string.Empty;
            }
        }

        protected override Control OnCreateFieldControl()
        {
            LfNumberField field = new LfNumberField()
            {
                DisableFeatures = false,
                FieldValue = this.Values != null ? Convert.ToString(this.Values[0]) : string.Empty,
                SupportsTokenDialog = true
            };

            return field;
        }

        protected override void HandleValueChanged(object sender, EventArgs e)
        {
            // Values is replaced with the raw text, as a string rather than a number, before the
            // base handler runs.
            this.Values = new object[] { this.InputControl.Text };
            base.HandleValueChanged(sender, e);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
