using Obnevio.Metadata.ComponentModel;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Data field control.
    /// </summary>
    public class LfDataField : RtlUserControl, IInsertToken, IFieldControl, ICustomSelectionFocus
    {
        /// <summary>
        /// Gets or sets the binary data for this field.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return this.data;
            }

            set
            {
                // This is a reference comparison. Assigning a new array with the same bytes still
                // refreshes, but changing the current array in place does not.
                if (this.data != value)
                {
                    this.data = value;

                    this.UpdateData();
                }
            }
        }

        /// <summary>
        /// Updates the data text to agree with the <see cref="Data"/> property.
        /// </summary>
        private void UpdateData()
        {
            // A null array shows as 0 bytes. Every change raises UserEnteredData, including values
            // set through FieldValue.
            uxByteSize.Text = string.Format(Properties.Resources.BinaryFieldSize, this.data == null ? 0 : this.data.Length);

            if (UserEnteredData != null)
            {
                UserEnteredData(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates a new <see cref="LfDataField"/> instance.
        /// </summary>
        public LfDataField()
        {
            this.InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Edits the data when the link label is clicked.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The event data.</param>
        private void uxEditLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (DataFieldEditor dataFieldEditor = new DataFieldEditor())
            {
                // RightToLeftLayout only mirrors the dialog when RightToLeft is Yes, so the dialog
                // follows this control's setting.
                dataFieldEditor.RightToLeftLayout = true;
                dataFieldEditor.RightToLeft = this.RightToLeft;
                dataFieldEditor.MaxSize = 256;
                dataFieldEditor.Data = this.Data;

                // Data changes only on OK, and ValidateData fires after the new bytes are in
                // place.
                if (dataFieldEditor.ShowDialog(this) == DialogResult.OK)
                {
                    this.Data = dataFieldEditor.Data;

                    this.OnValidateData();
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets whether this field supports tokens.
        /// Returns false if field doesn't support tokens.
        /// </summary>
        public bool SupportsTokens
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Occurs when the field input should be validated.
        /// </summary>
        public event EventHandler ValidateData;

        /// <summary>
        /// Occurs when the user changes field input.
        /// </summary>
        public event EventHandler UserEnteredData;

        #region IFieldControl Members

        /// <summary>
        /// Gets or sets the current field value.
        /// </summary>
        public object FieldValue
        {
            get
            {
                // The field value is the Base64 text of the bytes; an empty array gives an empty
                // string.
                return this.Data == null ? string.Empty : Convert.ToBase64String(this.Data);
            }
            set
            {
                // Null clears the field to an empty array. Malformed Base64 text makes Convert
                // throw FormatException.
                if (value == null)
                {
                    this.Data = new byte[0];
                }
                else
                {
                    this.Data = Convert.FromBase64String(value as string);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="ValidateData"/> event.
        /// </summary>
        protected virtual void OnValidateData()
        {
            if (ValidateData != null)
            {
                ValidateData(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="UserEnteredData"/> event.
        /// </summary>
        protected virtual void OnUserEnteredData()
        {
            if (UserEnteredData != null)
            {
                UserEnteredData(this, EventArgs.Empty);
            }
        }
        #endregion

        #region IInsertToken Members

        /// <summary>
        /// Gets whether this object handles token insertion.
        /// </summary>
        public bool HandleTokenInsert
        {
            // False means the host does not route tokens here, which is why InsertToken does
            // nothing.
            get { return false; }
        }

        /// <summary>
        /// Inserts the specified token in the current caret position.
        /// </summary>
        public void InsertToken(string token)
        {
        }

        #endregion

        #region ICustomSelectionFocus Members
        /// <summary>
        /// Sets the selection focus to this control.
        /// </summary>
        /// <param name="fromBack">Specifies whether the focus is set to this control from back, i.e. shift+tab</param>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            // The edit link is the only focusable child, so it gets focus from either direction.
            this.uxEditLink.Focus();
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LfDataField));
            this.label1 = new System.Windows.Forms.Label();
            this.uxByteSize = new System.Windows.Forms.Label();
            this.uxEditLink = new EvsaTroLabel();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxByteSize
            // 
            resources.ApplyResources(this.uxByteSize, "uxByteSize");
            this.uxByteSize.AutoEllipsis = true;
            this.uxByteSize.Name = "uxByteSize";
            // 
            // uxEditLink
            // 
            resources.ApplyResources(this.uxEditLink, "uxEditLink");
            this.uxEditLink.Name = "uxEditLink";
            this.uxEditLink.SpaceClicksLink = true;
            this.uxEditLink.TabStop = true;
            this.uxEditLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxEditLink_LinkClicked);
            // 
            // LfDataField
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxEditLink);
            this.Controls.Add(this.uxByteSize);
            this.Controls.Add(this.label1);
            this.Name = "LfDataField";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Private fields

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// This starts as an empty array rather than null.
        /// </summary>
        private byte[] data = new byte[0];
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label uxByteSize;
        private EvsaTroLabel uxEditLink;

        #endregion
    }
}
