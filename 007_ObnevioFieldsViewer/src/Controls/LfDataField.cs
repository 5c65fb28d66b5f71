/*
 * Holds a binary field value as a byte array and shows its length through a formatted resource
 * string. An edit link opens a modal DataFieldEditor and takes its data back only on OK. Through
 * FieldValue the value is exchanged as Base64 text. Every change of Data raises UserEnteredData,
 * and an accepted edit also raises ValidateData.
 */
using System;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Controls.Interfaces;
using Obnevio.FieldsViewer.Properties;

namespace Obnevio.FieldsViewer.Controls
{
    internal partial class LfDataField : RtlUserControl, IInsertToken, Interfaces.IFieldControl, ICustomSelectionFocus
    {
        /// <summary>
        /// Starts as an empty array, not null. Data can still be set to null, and then the size
        /// shows 0 and FieldValue returns the empty string.
        /// </summary>
        private byte[] data = new byte[0];

        public LfDataField()
        {
            InitializeComponent();
        }

        public byte[] Data
        {
            get { return data; }
            set
            {
                // This is a reference comparison: assigning the same array again does not refresh
                // the size or raise UserEnteredData, even if its contents changed.
                if (data != value)
                {
                    data = value;
                    UpdateData();
                }
            }
        }

        private void UpdateData()
        {
            uxByteSize.Text = string.Format(Resources.BinaryFieldSize, data == null ? 0 : data.Length);
            // Raised for programmatic assignments too, including FieldValue sets and the dialog
            // result.
            if (UserEnteredData != null) UserEnteredData(this, EventArgs.Empty);
        }

        //
        // IFieldControl
        //
        public event EventHandler ValidateData;

        public event EventHandler UserEnteredData;

        public bool SupportsTokens
        {
            get;
            set;
        }

        public object FieldValue
        {
            get
            {
                // For example, the bytes {1, 2, 3} give "AQID".
                return this.Data == null ? string.Empty : Convert.ToBase64String(this.Data);
            }
            set
            {
                if (value == null)
                {
                    this.Data = new byte[0];
                    return;
                }
                // A non-string value becomes null through "as" and makes FromBase64String throw.
                // Text that is not valid Base64 throws a FormatException.
                this.Data = Convert.FromBase64String(value as string);
            }
        }

        protected virtual void OnValidateData()
        {
            if (ValidateData != null) ValidateData(this, EventArgs.Empty);
        }

        protected virtual void OnUserEnteredData()
        {
            if (UserEnteredData != null) UserEnteredData(this, EventArgs.Empty);
        }

        //
        // IInsertToken
        //
        public bool HandleTokenInsert
        {
            get { return false; }
        }

        public void InsertToken(string token)
        {
        }

        //
        // Event Handling
        //
        void uxEditLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var dialog = new Obnevio.UI.DataFieldEditor())
            {
                dialog.RightToLeftLayout = true;
                dialog.RightToLeft = RightToLeft;
                dialog.MaxSize = 256;
                dialog.Data = Data;
                // On OK, Data is assigned first, which raises UserEnteredData, and then
                // ValidateData is raised.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Data = dialog.Data;
                    OnValidateData();
                }
            }
        }

        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            // Focus always goes to the edit link, whichever direction it arrives from.
            uxEditLink.Focus();
        }
    }
}
