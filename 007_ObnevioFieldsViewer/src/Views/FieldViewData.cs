using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Controls;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Binary data field view.
    /// </summary>
    internal class FieldViewData : FieldViewBase
    {
        private System.ComponentModel.IContainer components;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldViewData" /> class.
        /// </summary>
        /// <param name="fieldModel">Field definition.</param>
        /// <param name="presenter">Field presenter.</param>
        public FieldViewData(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
            : base(fieldModel, presenter)
        {
            // InitializeComponent runs first so the components container exists before the field
            // control is created.
            this.InitializeComponent();

            this.SuspendLayout();
            // The control goes into Controls rather than InputControl. BringToFront moves it to
            // index 0, which UpdateFieldValue and HandleValueChanged rely on through Controls[0].
            Control control = this.CreateFieldControl();
            Controls.Add(control);
            control.BringToFront();

            this.ResumeLayout();

            // Fixed height for the single-line data field, set after layout resumes.
            this.Height = 20;
        }
        #endregion

        #region Method

        /// <summary>
        /// Update the value in the control with the value provided.
        /// </summary>
        /// <param name="fieldValue">The new value</param>
        public override void UpdateFieldValue(object fieldValue)
        {
            if (this.Controls[0] is LfDataField dataField)
            {
                // Only the first element is used, and it must be a byte array; anything else
                // clears the field. Example: { new byte[] { 1, 2, 3 } } shows "AQID".
                if (fieldValue is IList list && fieldValue != null && list.Count > 0 && list[0] is byte[])
                {
                    dataField.FieldValue = Convert.ToBase64String(list[0] as byte[]);
                }
                else
                {
                    dataField.FieldValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Creates an LfDataField control.
        /// </summary>
        /// <returns>The control created</returns>
        protected override Control OnCreateFieldControl()
        {
            // create the field control to use
            LfDataField control = new LfDataField();

            control.Name = "LfDataField";
            // Values is never null. The default { "" } is not a byte array, so the control keeps
            // its empty value.
            if (this.Values != null && this.Values[0] is byte[])
            {
                control.FieldValue = Convert.ToBase64String(this.Values[0] as byte[]);
            }

            control.UserEnteredData += this.HandleValueChanged;
            // Tokens are not offered for binary data.
            this.ShowTokenList = false;
            return control;
        }

        /// <summary>
        /// Method that encompasses the steps needed when the field value changes. Gets the new value of the field.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event information.</param>
        protected override void HandleValueChanged(object sender, EventArgs e)
        {
            LfDataField dataField = this.Controls[0] as LfDataField;
            // The text must be valid Base64; Convert.FromBase64String throws FormatException
            // otherwise. The bytes are stored as the single value.
            byte[] bytes;
            try
            {
                bytes = Convert.FromBase64String(dataField.FieldValue as string);
            }
            catch (FormatException)
            {
                // Partial or invalid text is not stored until it forms valid Base64.
                return;
            }

            this.Values = new object[] { bytes };
            // The new bytes are stored before the base marks the view dirty.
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
