using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Controls;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Long integer field view.
    /// </summary>
    internal class FieldViewLong : FieldViewBase
    {
        private System.ComponentModel.IContainer components;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldViewLong"/> class.
        /// </summary>
        /// <param name="fieldModel">Field definition.</param>
        /// <param name="presenter">Field presenter.</param>
        public FieldViewLong(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
            : base(fieldModel, presenter)
        {
            // InitializeComponent runs first so the components container exists before the control
            // is built.
            this.InitializeComponent();
            this.SuspendLayout();

            // CreateFieldControl wires focus events, and token events where the control supports
            // them, before the control is stored.
            this.InputControl = this.CreateFieldControl();

            this.ResumeLayout();
        }
        #endregion

        #region Method

        /// <summary>
        /// Update the value in the control with the value provided.
        /// </summary>
        /// <param name="fieldValue">The new value</param>
        public override void UpdateFieldValue(object fieldValue)
        {
            TokenTextBox textField = this.InputControl as TokenTextBox;
            // Null clears the field. Anything else goes through Convert.ToString with the current
            // culture, so 1234567890123L shows "1234567890123".
            if (fieldValue != null)
            {
                textField.FieldValue = Convert.ToString(fieldValue);
            }
            else
            {
                textField.FieldValue = string.Empty;
            }
        }

        /// <summary>
        /// Creates a new control according to the current settings (mask, value, etc) and wires up the protected methods to monitor focus and value changes.
        /// </summary>
        /// <returns>The control</returns>
        protected override Control OnCreateFieldControl()
        {
            // Long integer mode. Values is never null, so Values[0] exists; the default { "" }
            // gives an empty field.
            return new LfNumberField()
            {
                DisableFeatures = false,
                LongIntegerMode = true,
                FieldValue = this.Values != null ? Convert.ToString(this.Values[0]) : string.Empty,
            };
        }

        /// <summary>
        /// Method that encompasses the steps needed when the field value changes. Gets the new value of the field.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event information.</param>
        protected override void HandleValueChanged(object sender, EventArgs e)
        {
            // The raw text is stored as a string, not parsed into a number, before the base marks
            // the view dirty.
            this.Values = new object[] { this.InputControl.Text };
            base.HandleValueChanged(sender, e);
        }
        #endregion

        #region Boilerplate code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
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
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
        #endregion
    }
}
