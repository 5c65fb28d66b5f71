/*
 * Shows a binary value as a size label plus a link that opens a modal editor for the bytes. The
 * Data property holds the bytes. Any change by reference refreshes the size text and raises
 * UserEnteredData, whether it comes from FieldValue, which exchanges the bytes as a Base64 string,
 * or from the editor dialog. Accepting the dialog also raises ValidateData afterwards. ReadOnly
 * switches the link between viewing and editing, and token insertion is declared unsupported.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.ComponentModel;
using System.ComponentModel;

namespace Obnevio.UI
{
    public class LfDataField : RtlUserControl, IInsertToken, IFieldControl, ICustomSelectionFocus, IReadOnly
    {
        private bool readOnly;
        private IContainer components;
        private Label label1;
        private Label uxByteSize;
        private EvsaTroLabel uxEditLink;
        byte[] data = new byte[0];

        public LfDataField()
        {
            InitializeComponent();
        }

        public byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                // Reference comparison only: assigning a different array with the same bytes still
                // counts as a change.
                if (data != value)
                {
                    data = value;
                    UpdateData();
                }
            }
        }

        private void UpdateData()
        {
            // A null array is shown as size 0.
            uxByteSize.Text = string.Format(Resource.BinaryFieldSize, data == null ? 0 : data.Length);

            if (UserEnteredData != null)
            {
                UserEnteredData(this, EventArgs.Empty);
            }
        }

        public bool SupportsTokens => false;

        public event EventHandler ValidateData;
        public event EventHandler UserEnteredData;

        public object FieldValue
        {
            get
            {
                // Null data reads as an empty string, not null.
                return this.Data == null ? string.Empty : Convert.ToBase64String(this.Data);
            }

            set
            {
                if (value == null)
                {
                    Data = new byte[0];
                }
                else
                {
                    // Non-null values are expected to be Base64 strings; the decoded bytes go
                    // through the Data setter, so this also fires UserEnteredData.
                    Data = Convert.FromBase64String(value as string);
                }
            }
        }

        protected virtual void OnValidateData()
        {
            if (ValidateData != null)
            {
                ValidateData(this, EventArgs.Empty);
            }
        }

        protected virtual void OnUserEnteredData()
        {
            if (UserEnteredData != null)
            {
                UserEnteredData(this, EventArgs.Empty);
            }
        }

        public bool HandleTokenInsert => false;

        public void InsertToken(string token)
        {
        }

        private void uxEditLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (DataFieldEditor editor = new DataFieldEditor())
            {
                // The editor is limited to 256; ValidateData fires only after the accepted bytes
                // are stored in Data.
                editor.MaxSize = 256;
                editor.Data = Data;
                editor.ReadOnly = ReadOnly;
                if (editor.ShowDialogRtl(this) == DialogResult.OK)
                {
                    Data = editor.Data;
                    OnValidateData();
                }
            }
        }

        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            // Focus goes to the link whichever direction selection arrives from.
            uxEditLink.Focus();
        }

        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    uxEditLink.Text = ReadOnly ? Resource.View : Resource.Edit;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LfDataField));
            this.label1 = new Label();
            this.uxByteSize = new Label();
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
            this.uxEditLink.LookStupidLikeStandardLinkLabel = true;
            this.uxEditLink.Name = "uxEditLink";
            this.uxEditLink.SpaceClicksLink = true;
            this.uxEditLink.UseSystemPainting = true;
            this.uxEditLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.uxEditLink_LinkClicked);
            // 
            // LfDataField
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxEditLink);
            this.Controls.Add(this.uxByteSize);
            this.Controls.Add(this.label1);
            this.Name = "LfDataField";
            this.ResumeLayout(false);
        }
    }
}
