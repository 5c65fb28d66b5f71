/*
 * A Windows Forms dialog that lists the current user's certificates that have a private key and
 * lets the user pick one. The constructor fills certificateList and the ListView in the same
 * order, so a selected row index maps straight to its CertificateInfo. Selection changes turn the
 * OK and View Details buttons on or off. Clicking OK checks the date range and then the
 * certificate's own validity. On failure it shows an error and sets DialogResult back to None, so
 * the dialog stays open. Callers read SelectedCertificate once the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;


namespace Obnevio.BatchProcessor.UI
{
    public class SelectCertificateDialog : Form
    {
        /// <summary>
        /// Set by HandleOKClicked to the selected row even when validation then rejects it, and
        /// null until then unless assigned through the property.
        /// </summary>
        private CertificateInfo selectedCertificate;

        /// <summary>
        /// Index-aligned with uxCertificateList.Items, because PopulateCertificateList adds one row
        /// per entry in list order; GetSelectedCertificateInfo depends on this pairing.
        /// </summary>
        private List<CertificateInfo> certificateList = new List<CertificateInfo>();

        public SelectCertificateDialog()
        {
            this.InitializeComponent();

            // Must follow InitializeComponent, since it adds rows to the ListView created there.
            this.PopulateCertificateList();

            // Selected the first certificate if there is any.
            if (this.uxCertificateList.Items.Count >= 1)
            {
                this.uxCertificateList.Items[0].Selected = true;
                this.uxCertificateList.Items[0].Focused = true;
                this.uxNoCertificateLabel.Visible = false;
                this.uxCertificateList.GridLines = true;
            }
            else if (this.uxCertificateList.Items.Count == 0)
            {
                //display the label
                this.uxNoCertificateLabel.Visible = true;
                // With no certificates, the label is shown over an empty list. OK is disabled so
                // HandleOKClicked cannot run without a selection.
                this.uxCertificateList.GridLines = false;
                this.uxOK.Enabled = false;
            }
        }

        #region Public Properties

        public CertificateInfo SelectedCertificate
        {
            get
            {
                return this.selectedCertificate;
            }
            set
            {
                this.selectedCertificate = value;
            }
        }

        #endregion

        #region Certificate List Population

        /// <summary>
        /// Opens the current user's default (personal) store read-only and keeps only certificates
        /// whose PrivateKey is non-null. Any exception while reading one certificate, such as an
        /// unsupported key type, skips that certificate instead of ending the loop.
        /// </summary>
        private static List<CertificateInfo> GetCertificateInfoList()
        {
            List<CertificateInfo> certificates = new List<CertificateInfo>();
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'Obnevio.BatchProcessor.UI.SelectCertificateDialog.GetCertificateInfoList()' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            X509Store store = new X509Store(StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            foreach (X509Certificate2 cert in store.Certificates)
            {
                // If the certificate doesn't have a private key, continue the loop.
                try
                {
                    if (cert.PrivateKey == null)
                        continue;

                    CertificateInfo certInfo = new CertificateInfo(cert);
                    certificates.Add(certInfo);
                }
                catch (Exception) { };
            }
            store.Close();
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Obnevio.BatchProcessor.UI.SelectCertificateDialog.GetCertificateInfoList()' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            return certificates;
        }

        #endregion

        #region Certificate List Element Click Event Handlers

        private void HandleViewCertificateManagerClicked(object sender, EventArgs e)
        {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'Obnevio.BatchProcessor.UI.SelectCertificateDialog.HandleViewCertificateManagerClicked(object, EventArgs)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            Process.Start(Path.Combine(Environment.SystemDirectory, "certmgr.msc"));
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Obnevio.BatchProcessor.UI.SelectCertificateDialog.HandleViewCertificateManagerClicked(object, EventArgs)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
        }

        /// <summary>
        /// Any exception from building or showing the details dialog is reported in an error box
        /// rather than propagated.
        /// </summary>
        private void HandleViewDetailsClicked(object sender, EventArgs e)
        {
            try
            {
                using (CertificateInfoDialog certInfoDialog = new CertificateInfoDialog(this.GetSelectedCertificateInfo()))
                {
                    // RightToLeftLayout only mirrors the form when RightToLeft is Yes, so the
                    // mirroring follows the main form's setting.
                    certInfoDialog.RightToLeftLayout = true;
                    certInfoDialog.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                    certInfoDialog.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                Obnevio.UI.RtlMessageBox.ShowError(this, exc.Message, Resources.ErrorCaption);
            }
        }

        /// <summary>
        /// MultiSelect is false, so index 0 is the only possible selection. The result is null when
        /// nothing is selected.
        /// </summary>
        private CertificateInfo GetSelectedCertificateInfo()
        {
            if (this.uxCertificateList.SelectedIndices.Count == 0)
            {
                return null;
            }

            int selectedIndex = this.uxCertificateList.SelectedIndices[0];
            return certificateList[selectedIndex];
        }

        /// <summary>
        /// Wired to SelectedIndexChanged, keeping both buttons disabled whenever the selection is
        /// cleared.
        /// </summary>
        private void HandleSelectedCertificateChanged(object sender, EventArgs e)
        {
            bool certificateHasBeenSelected = this.uxCertificateList.SelectedIndices.Count > 0;

            this.uxViewDetails.Enabled = certificateHasBeenSelected;
            this.uxOK.Enabled = certificateHasBeenSelected;
        }

        #endregion

        #region Populate Certificate List

        /// <summary>
        /// Each row gets three subitems after the text, matching the columns issued to, issued by,
        /// valid from and valid to. If reading ExpiresOn throws, the last column shows "/" instead.
        /// </summary>
        private void PopulateCertificateList()
        {
            this.certificateList = GetCertificateInfoList();
            foreach (CertificateInfo cert in this.certificateList)
            {
                ListViewItem item = this.uxCertificateList.Items.Add(cert.IssuedToName);
                item.SubItems.Add(cert.IssuedByName);
                item.SubItems.Add(string.Format(CultureInfo.CurrentCulture, "{0}", cert.IssuedOn.ToShortDateString()));
                try
                {
                    item.SubItems.Add(String.Format(CultureInfo.CurrentCulture, "{0}", cert.ExpiresOn.ToShortDateString()));
                }
                catch (Exception) //for not signed certificates
                {
                    item.SubItems.Add(String.Format(CultureInfo.CurrentCulture, "{0}", "/"));
                }
            }

        }

        #endregion

        /// <summary>
        /// Gives the list keyboard focus each time the dialog is activated, so arrow keys move the
        /// selection at once.
        /// </summary>
        private void SelectCertificateDialog_Activated(object sender, EventArgs e) => this.uxCertificateList.Focus();
        /// <summary>
        /// uxOK has DialogResult.OK, so the form closes after this handler unless it resets
        /// DialogResult to None. A certificate whose ExpiresOn is before now, or whose IssuedOn is
        /// after now, gets the CertificateIsExpired message. Only a certificate within its dates
        /// goes on to IsCertificateValid.
        /// </summary>
        private void HandleOKClicked(object sender, EventArgs e)
        {
            this.selectedCertificate = this.GetSelectedCertificateInfo();

            bool validCert = true;

            System.DateTime currentDate = DateTime.Now;
            string errorMsg = string.Empty;

            if (this.selectedCertificate.ExpiresOn < currentDate || this.selectedCertificate.IssuedOn > currentDate)
            {
                errorMsg = Resources.CertificateIsExpired;
                validCert = false;
            }
            if (validCert)
            {
                _ = this.selectedCertificate.GetX509Certificate();

                // Verify that the certificate is actually valid.
                if (!this.selectedCertificate.IsCertificateValid())
                {
                    errorMsg = Resources.CertificateIsNotValid;
                    validCert = false;
                }
            }
            if (!validCert)
            {
                Obnevio.UI.RtlMessageBox.ShowError(this, errorMsg, Resources.ErrorCaption);
                // Cancels the close that the OK button's DialogResult would otherwise cause,
                // leaving the user on the list.
                this.DialogResult = DialogResult.None;
            }
        }
        private void HandleHelpClicked(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(ScanningUserGuide.SelectingSigningCertificate);
        }

        /// <summary>
        /// Handles F1 with the same topic as the Help button. Handled is set so the request is not
        /// passed on to parent controls.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            DordaRio.ShowHelp(ScanningUserGuide.SelectingSigningCertificate);
            hevent.Handled = true;
        }

        #region Component Designer Generated Code

        /// <summary>
        /// Disposes the designer's components container when disposing is true, then lets Form
        /// release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCertificateDialog));
            this.uxViewDetails = new System.Windows.Forms.Button();
            this.uxViewCertificateManager = new System.Windows.Forms.Button();
            this.uxCertificateList = new System.Windows.Forms.ListView();
            this.uxIssuedTo = new System.Windows.Forms.ColumnHeader();
            this.uxIssuedByColumn = new System.Windows.Forms.ColumnHeader();
            this.uxValidFromColumn = new System.Windows.Forms.ColumnHeader();
            this.uxValidToColumn = new System.Windows.Forms.ColumnHeader();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxNoCertificateLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // uxViewDetails
            // 
            this.uxViewDetails.AutoEllipsis = true;
            resources.ApplyResources(this.uxViewDetails, "uxViewDetails");
            this.uxViewDetails.Name = "uxViewDetails";
            this.uxViewDetails.UseVisualStyleBackColor = true;
            this.uxViewDetails.Click += new System.EventHandler(this.HandleViewDetailsClicked);
            // 
            // uxViewCertificateManager
            // 
            this.uxViewCertificateManager.AutoEllipsis = true;
            resources.ApplyResources(this.uxViewCertificateManager, "uxViewCertificateManager");
            this.uxViewCertificateManager.Name = "uxViewCertificateManager";
            this.uxViewCertificateManager.UseVisualStyleBackColor = true;
            this.uxViewCertificateManager.Click += new System.EventHandler(this.HandleViewCertificateManagerClicked);
            // 
            // uxCertificateList
            // 
            this.uxCertificateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.uxIssuedTo,
            this.uxIssuedByColumn,
            this.uxValidFromColumn,
            this.uxValidToColumn});
            this.uxCertificateList.FullRowSelect = true;
            this.uxCertificateList.GridLines = true;
            this.uxCertificateList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.uxCertificateList.HideSelection = false;
            resources.ApplyResources(this.uxCertificateList, "uxCertificateList");
            this.uxCertificateList.MultiSelect = false;
            this.uxCertificateList.Name = "uxCertificateList";
            this.uxCertificateList.UseCompatibleStateImageBehavior = false;
            this.uxCertificateList.View = System.Windows.Forms.View.Details;
            this.uxCertificateList.SelectedIndexChanged += new System.EventHandler(this.HandleSelectedCertificateChanged);
            // 
            // uxIssuedTo
            // 
            resources.ApplyResources(this.uxIssuedTo, "uxIssuedTo");
            // 
            // uxIssuedByColumn
            // 
            resources.ApplyResources(this.uxIssuedByColumn, "uxIssuedByColumn");
            // 
            // uxValidFromColumn
            // 
            resources.ApplyResources(this.uxValidFromColumn, "uxValidFromColumn");
            // 
            // uxValidToColumn
            // 
            resources.ApplyResources(this.uxValidToColumn, "uxValidToColumn");
            // 
            // uxOK
            // 
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(HandleOKClicked);
            // 
            // uxCancel
            // 
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // uxNoCertificateLabel
            // 
            resources.ApplyResources(this.uxNoCertificateLabel, "uxNoCertificateLabel");
            this.uxNoCertificateLabel.BackColor = System.Drawing.SystemColors.Window;
            this.uxNoCertificateLabel.Name = "uxNoCertificateLabel";
            // 
            // SelectCertificateDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.uxOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxNoCertificateLabel);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCertificateList);
            this.Controls.Add(this.uxViewCertificateManager);
            this.Controls.Add(this.uxViewDetails);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectCertificateDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Activated += new System.EventHandler(this.SelectCertificateDialog_Activated);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Button uxViewDetails;
        private Button uxViewCertificateManager;
        private ListView uxCertificateList;
        private Button uxOK;
        private Button uxCancel;
        private Button uxHelp;
        private ColumnHeader uxIssuedTo;
        private ColumnHeader uxIssuedByColumn;
        private ColumnHeader uxValidFromColumn;
        private ColumnHeader uxValidToColumn;
        protected Label uxNoCertificateLabel;

        #endregion
    }
}
