using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Controls;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Date field view.
    /// </summary>
    internal class FieldViewDate : FieldViewBase
    {
        private System.ComponentModel.IContainer components;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldViewDate"/> class.
        /// </summary>
        /// <param name="fieldModel">Field definition.</param>
        /// <param name="presenter">Field presenter.</param>
        public FieldViewDate(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
            : base(fieldModel, presenter)
        {
            // InitializeComponent runs first so the components container exists before the control
            // is built.
            this.InitializeComponent();

            this.SuspendLayout();

            // CreateFieldControl wires value, token and focus events before the control is stored
            // as InputControl.
            this.InputControl = this.CreateFieldControl();

            this.ResumeLayout();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Update the value in the control with the value provided.
        /// </summary>
        /// <param name="fieldValue">The new value</param>
        public override void UpdateFieldValue(object fieldValue)
        {
            TokenTextBox dateField = this.InputControl as TokenTextBox;
            // A DateTime is formatted by the presenter's date format. A string, including a token,
            // is shown as is. Null or any other type clears the field.
            if (fieldValue != null && (fieldValue is DateTime || fieldValue is string))
            {
                dateField.FieldValue = fieldValue is DateTime dateTimeValue ? this.Presenter.GetDateAsString(dateTimeValue) : fieldValue;
            }
            else
            {
                dateField.FieldValue = string.Empty;
            }
        }

        /// <summary>
        /// Creates a new control according to the current settings (mask, value, etc) and wires up the protected methods to monitor focus and value changes.
        /// </summary>
        /// <returns>The control</returns>
        protected override Control OnCreateFieldControl()
        {
            // create the field control to use and reset its mask
            TokenTextBox dateField = new TokenTextBox();
            dateField.FieldType = FieldType.Date;
            // The mask is read each time the control asks, so a later Mask change is picked up.
            dateField.GetCustomMaskEvent += (s, e) => { e.Result = this.Mask; };
            // "Now" is formatted with the presenter's date format rather than the control's own.
            dateField.GetDateTimeNow += (s, e) => { e.Result = this.Presenter.GetDateAsString(e.Data); };
            // Values is never null; only a DateTime or string first value is shown.
            if (this.Values != null && (Values[0] is DateTime || Values[0] is string))
            {
                dateField.FieldValue = Values[0] is DateTime dateTimeValue ? this.Presenter.GetDateAsString(dateTimeValue) : Values[0];
            }
            else
            {
                dateField.FieldValue = string.Empty;
            }

            return dateField;
        }

        /// <summary>
        /// Method that encompasses the steps needed when the field value changes. Gets the new value of the field.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event information.</param>
        protected override void HandleValueChanged(object sender, EventArgs e)
        {
            // The raw text is stored, so after an edit Values holds a string, not a DateTime. It
            // is stored before the base marks the view dirty.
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
