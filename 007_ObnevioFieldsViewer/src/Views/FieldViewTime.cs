/*
 * Edits a time value in a TokenTextBox of type Time. DateTime values are turned into text through
 * the presenter's GetTimeAsString, strings are shown unchanged, and every other value, including
 * null, shows an empty box. The box asks for its mask and for time text through events, which are
 * answered from Mask and the presenter. Each edit stores the box's text as the only value.
 */
using Obnevio.FieldsViewer;
using Obnevio.FieldsViewer.Controls;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Child control of the Field Viewer used to display time fields.
    /// </summary>
    [ComVisible(false)]
    internal class FieldViewTime : FieldViewBase
    {
        private System.ComponentModel.IContainer components;

        public FieldViewTime(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
            : base(fieldModel, presenter)
        {
            this.InitializeComponent();

            this.SuspendLayout();
            // OnCreateFieldControl reads Values and Presenter, which the base constructor must
            // already have set.
            this.InputControl = CreateFieldControl();
            this.ResumeLayout();
        }

        public override void UpdateFieldValue(object fieldValue)
        {
            TokenTextBox editControl = this.InputControl as TokenTextBox;
            if (fieldValue != null)
            {
                // Only DateTime and string are accepted; a number or any other type clears the
                // box.
                if (fieldValue is DateTime || fieldValue is String)
                {
                    if (fieldValue is DateTime)
                    {
                        // The DateTime is passed to the presenter as a nullable DateTime, and its
                        // text becomes the shown value.
                        editControl.FieldValue = this.Presenter.GetTimeAsString((DateTime?)(DateTime)fieldValue);
                    }
                    else
                    {
                        editControl.FieldValue = fieldValue;
                    }
                }
                else
                {
                    editControl.FieldValue = string.Empty;
                }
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
                FieldType = FieldType.Time
            };

            // The mask is read each time the event fires, so the box always gets the current Mask.
            field.GetCustomMaskEvent += (s, e) => {
                e.Result = this.Mask;
            };
            field.GetDateTimeNow += (s, e) => {
                // The box supplies the time to format in e.Data and gets back the presenter's
                // text.
                e.Result = this.Presenter.GetTimeAsString(e.Data);
            };

            // Only the first value is used, with the same rules as in UpdateFieldValue.
            if (this.Values != null && (this.Values[0] is DateTime || this.Values[0] is String))
            {
                if (this.Values[0] is DateTime)
                {
                    field.FieldValue = this.Presenter.GetTimeAsString((DateTime?)(DateTime)this.Values[0]);
                }
                else
                {
                    field.FieldValue = this.Values[0];
                }
            }
            else
            {
                field.FieldValue = string.Empty;
            }

            return field;
        }

        protected override void HandleValueChanged(object sender, EventArgs e)
        {
            // The stored value is the box's text, not a DateTime, so later readers get a string.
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
