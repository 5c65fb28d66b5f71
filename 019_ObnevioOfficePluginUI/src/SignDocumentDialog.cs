/*
 * Shows a dialog where the user picks a signing certificate for a document and chooses whether to
 * countersign or remove existing signatures. The embedded SignDocumentControl holds the chosen
 * signature. Each change to it re-evaluates the Sign button and recomputes which of the two
 * checkboxes are visible, based on ExistingSignatures and VersionNumber. The caller sets
 * ExistingSignatures, VersionNumber and the two defaults before the dialog loads, because the Load
 * handler applies them. Clicking Sign copies the checkbox choices into RemoveExistingSignatures
 * and SignOtherSignatures, and the button's OK result closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// Asks for the signature
    /// </summary>
    [HelpTopic(HelpId = 102)]
    public class SignDocumentDialog : FormWithLocalizer
    {
        #region Form fields

        private System.ComponentModel.IContainer components;
        private SharpButton uxSign;
        private SharpButton uxCancel;
        private SharpButton uxHelp;
        private CheckBox uxCounterSign;
        private CheckBox uxRemovePrevious;
        private SignDocumentControl uxSignDocument;
        private TableLayoutPanel tableLayoutPanel1;
        private RtlPanel panel1;
        private RtlPanel panel2;

        #endregion

        #region Properties
        /// <summary>
        /// Signatures already on the document; when null, neither the countersign nor the remove
        /// option is offered.
        /// </summary>
        public List<ObnevioSignatureInfo> ExistingSignatures { get; set; }

        /// <summary>
        /// Return true if the user indicated to remove existing signatures
        /// </summary>
        public bool RemoveExistingSignatures { get; private set; }

        /// <summary>
        /// Return true if the user indicated to counter sign existing signatures
        /// </summary>
        public bool SignOtherSignatures { get; private set; }

        /// <summary>
        /// The gets or sets the default value for counter signing
        /// </summary>
        public bool DefaultSignOtherSignatures { get; set; }
        /// <summary>
        /// The gets or sets the default value for removing existing signatures
        /// </summary>
        public bool DefaultRemoveExistingSignatures { get; set; }
        /// <summary>
        /// A value above 0 goes into the title and excludes signatures from later versions when
        /// deciding which options to offer; 0 or less applies no version filtering.
        /// </summary>
        public int VersionNumber { get; set; }

        public ObnevioSignatureInfo NewSignature
        {
            get => uxSignDocument.Signature;
            set => uxSignDocument.Signature = value;
        }

        /// <summary>
        /// Null when the control holds no signature; the Sign button additionally requires a
        /// non-empty Thumbprint on this certificate.
        /// </summary>
        public ObnevioCertificateDetails Certificate
        {
            get
            {
                var signature = uxSignDocument.Signature;
                if (signature == null)
                    return null;

                return signature.Certificate;
            }
        }
        #endregion
        public SignDocumentDialog()
        {
            InitializeComponent();
            uxSignDocument.ValueChanged += uxSignDocument_ValueChanged;
            SetRightToLeftLayout();
        }

        #region Event handler
        /// <summary>
        /// Registers the form with the help provider only once, pairing with the unregister in
        /// Dispose; the versioned title is applied after base.OnLoad and only when VersionNumber is
        /// above 0.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!MetadataHelpProvider.IsControlRegistered(this))
            {
                MetadataHelpProvider.RegisterControl(this);
            }

            base.OnLoad(e);

            if (VersionNumber > 0)
            {
                Text = string.Format(Resources.Sign_Document_Dialog_Title_Format, VersionNumber);
            }

        }

        protected override void LoadLocalizedStrings()
        {
            uxSign.Text = Resources.Sign_Document_Action;
            uxCancel.Text = Resources.RES12009;
            uxHelp.Text = Resources.RES12074;

            uxCounterSign.Text = Resources.Option_Countersign_Existing;
            uxRemovePrevious.Text = Resources.Option_Remove_Previous_Signature;
            Text = Resources.Sign_Document_Dialog_Title;
            base.LoadLocalizedStrings();
        }

        /// <summary>
        /// A new value that is not a signature, or whose certificate has no thumbprint, disables
        /// Sign; checkbox visibility is then recomputed for the current certificate.
        /// </summary>
        private void uxSignDocument_ValueChanged(object sender, MetadataValueChangedEventArgs e)
        {
            var signatureInfo = e.NewValue as ObnevioSignatureInfo;
            ObnevioCertificateDetails certificate = null;
            if (signatureInfo != null)
            {
                certificate = signatureInfo.Certificate;
            }
            uxSign.Enabled = certificate != null && !String.IsNullOrEmpty(certificate.Thumbprint);
            EnableCounterSignatureCheckboxs();
        }

        private void bnSign_Click(object sender, EventArgs e)
        {
            // A hidden checkbox counts as unchecked, so a default that checked an option that does
            // not apply is never reported.
            SignOtherSignatures = uxCounterSign.Visible && uxCounterSign.Checked;
            RemoveExistingSignatures = uxRemovePrevious.Visible && uxRemovePrevious.Checked;
        }
        #endregion

        /// <summary>
        /// Countersign is shown when any considered signature uses another certificate; remove is
        /// shown when one uses this certificate (thumbprints compared ignoring case) and has not
        /// countersigned. Example: thumbprint AB, VersionNumber 1, signatures v1 by ab (not
        /// countersigned) and v2 by CD: v2 is skipped since 2 &gt; 1, v1 matches, so only remove is
        /// shown; with VersionNumber 0 both are shown.
        /// </summary>
        private void EnableCounterSignatureCheckboxs()
        {
            bool hasDifferentCertificate = false;
            bool removable = false;
            if (Certificate != null && !string.IsNullOrEmpty(Certificate.Thumbprint) && ExistingSignatures != null)
            {
                foreach (var item in ExistingSignatures)
                {
                    if (VersionNumber > 0 && item.VersionNumber > VersionNumber)
                    {
                        continue;
                    }
                    if (string.Equals(item.Certificate.Thumbprint, this.Certificate.Thumbprint, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!item.HasCountersigned())
                        {
                            removable = true;
                        }
                    }
                    else
                    {
                        hasDifferentCertificate = true;
                    }
                }
            }
            uxCounterSign.Visible = hasDifferentCertificate;
            uxRemovePrevious.Visible = removable;
        }

        /// <summary>
        /// Defaults set Checked even on boxes that end up hidden; bnSign_Click ignores hidden ones.
        /// </summary>
        private void SignDocumentDialog_Load(object sender, EventArgs e)
        {
            uxSign.Enabled = Certificate != null && !String.IsNullOrEmpty(Certificate.Thumbprint);
            EnableCounterSignatureCheckboxs();
            uxCounterSign.Checked = DefaultSignOtherSignatures;
            uxRemovePrevious.Checked = DefaultRemoveExistingSignatures;
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            MetadataHelpProvider.ShowHelp(this);
        }

        #region Generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Runs after base disposal and whatever the value of disposing, undoing the
            // registration made in OnLoad.
            MetadataHelpProvider.UnregisterControl(this);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignDocumentDialog));
            this.uxSign = new SharpButton();
            this.uxCancel = new SharpButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new RtlPanel();
            this.uxHelp = new SharpButton();
            this.panel2 = new RtlPanel();
            this.uxSignDocument = new SignDocumentControl();
            this.uxCounterSign = new System.Windows.Forms.CheckBox();
            this.uxRemovePrevious = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxSign
            // 
            resources.ApplyResources(this.uxSign, "uxSign");
            this.uxSign.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxSign.Name = "uxSign";
            this.uxSign.UseVisualStyleBackColor = true;
            this.uxSign.Click += new System.EventHandler(this.bnSign_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.uxSign);
            this.panel1.Controls.Add(this.uxHelp);
            this.panel1.Controls.Add(this.uxCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.uxSignDocument);
            this.panel2.Controls.Add(this.uxCounterSign);
            this.panel2.Controls.Add(this.uxRemovePrevious);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            // 
            // uxSignDocument
            // 
            resources.ApplyResources(this.uxSignDocument, "uxSignDocument");
            this.uxSignDocument.Name = "uxSignDocument";
            this.uxSignDocument.RightToLeftLayout = false;
            this.uxSignDocument.Signature = new ObnevioSignatureInfo
            {
                Certificate = new ObnevioCertificateDetails
                {
                    Algorithm = "",
                    ExpirationOn = new System.DateTime(((long)(0))),
                    IssuedBy = "",
                    IssuedOn = new System.DateTime(((long)(0))),
                    KeySize = 0,
                    Subject = "",
                    Thumbprint = ""
                },
                Countersigned = new int[0],
                Countersigns = new int[0],
                Deletable = true,
                DeletePending = false,
                DocumentName = "",
                Id = -1,
                ImageData = new byte[0],
                ImageMimeType = "",
                Name = "<Not specified>",
                Reason = "",
                Status = ObnevioVerificationStatus.Unknown,
                TimeStamp = new System.DateTime(((long)(0))),
                ValidationDateTime = new System.DateTime(((long)(0))),
                VersionNumber = -1
            };
            // 
            // uxCounterSign
            // 
            resources.ApplyResources(this.uxCounterSign, "uxCounterSign");
            this.uxCounterSign.Name = "uxCounterSign";
            this.uxCounterSign.UseVisualStyleBackColor = true;
            // 
            // uxRemovePrevious
            // 
            resources.ApplyResources(this.uxRemovePrevious, "uxRemovePrevious");
            this.uxRemovePrevious.Name = "uxRemovePrevious";
            this.uxRemovePrevious.UseVisualStyleBackColor = true;
            // 
            // SignDocumentDialog
            // 
            this.AcceptButton = this.uxSign;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SignDocumentDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SignDocumentDialog_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
