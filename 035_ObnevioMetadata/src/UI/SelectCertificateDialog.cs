/*
 * Lets the user pick a signing certificate from a sortable list and returns it through
 * SelectedItem together with DialogResult OK. On the first Load the certificate details are
 * fetched and sorted by the current column and order. Each list row is filled by matching its
 * values to each column header, and clicking a header sorts and rebuilds the list. Selecting
 * exactly one row enables OK and View Details and sets SelectedItem. OK closes the dialog only
 * after the chosen certificate is found in the MY store and passes the private-key,
 * validity-period and chain checks; on failure, an error message is shown and the dialog stays
 * open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using Obnevio.Metadata.ComponentModel;

namespace Obnevio.Metadata.UI
{
    [HelpTopic(HelpId = 101)]
    public class SelectCertificateDialog : FormWithLocalizer
    {
        /// <summary>
        /// Set after the first fill, so columns are auto-sized only once and later re-sorts keep
        /// whatever widths are in place.
        /// </summary>
        private bool columnResized = false;
        /// <summary>
        /// Null until a header is clicked; while it is null every comparison returns 0, so no
        /// column orders the list.
        /// </summary>
        private ColumnHeader sortColumn = null;
        /// <summary>
        /// Starts as Descending; clicking a new column keeps the current order, and clicking the
        /// same column again flips it.
        /// </summary>
        private SortOrder sortOrder = SortOrder.Descending;
        /// <summary>
        /// Fetched on the first Load only, then sorted in place by every LoadCertificateList call.
        /// </summary>
        private List<ObnevioCertificateDetails> certificates = null;

        private System.ComponentModel.IContainer components;
        private Button uxOK;
        private Button uxCancel;
        private Button uxHelp;
        private CustomListView uxCertificates;
        private Button uxViewDetails;
        private ColumnHeader uxIssuedTo;
        private ColumnHeader uxIssuedBy;
        private ColumnHeader uxValidFrom;
        private ColumnHeader uxValidTo;

        public SelectCertificateDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Kept across list rebuilds; rows whose Thumbprint matches it are selected again.
        /// </summary>
        public ObnevioCertificateDetails SelectedItem { get; private set; }

        private void SelectCertificateDialog_Load(object sender, EventArgs e)
        {
            if (certificates == null)
            {
                certificates = ObnevioCertificateDetails.LoadAll();
            }

            LoadCertificateList();
        }

        /// <summary>
        /// Sorts the certificates in place, then builds each row by walking the columns in display
        /// order and taking the value that matches each header, with an empty string for any other
        /// column. All rows are then replaced in one BeginUpdate/EndUpdate batch.
        /// </summary>
        private void LoadCertificateList()
        {
            certificates.Sort(CompareCertificate);
            List<ListViewItem> items = new List<ListViewItem>();

            foreach (ObnevioCertificateDetails certificateDetails in certificates)
            {
                // Null entries get no row.
                if (certificateDetails != null)
                {
                    List<string> itemValues = new List<string>();
                    foreach (ColumnHeader column in uxCertificates.Columns)
                    {
                        if (column == uxIssuedTo)
                        {
                            itemValues.Add(certificateDetails.Subject);
                        }
                        else if (column == uxIssuedBy)
                        {
                            itemValues.Add(certificateDetails.IssuedBy);
                        }
                        else if (column == uxValidFrom)
                        {
                            itemValues.Add(certificateDetails.GetIssueDate());
                        }
                        else if (column == uxValidTo)
                        {
                            itemValues.Add(certificateDetails.GetExpirationDate());
                        }
                        else
                        {
                            itemValues.Add(string.Empty);
                        }
                    }

                    ListViewItem item = new ListViewItem(itemValues.ToArray());
                    // Rows are new objects after each rebuild, so the earlier choice is found
                    // again by thumbprint.
                    item.Selected = SelectedItem != null && certificateDetails.Thumbprint == SelectedItem.Thumbprint;
                    item.Tag = certificateDetails;
                    items.Add(item);
                }
            }

            uxCertificates.BeginUpdate();
            uxCertificates.Items.Clear();
            uxCertificates.Items.AddRange(items.ToArray());
            uxCertificates.EndUpdate();

            if (!this.columnResized)
            {
                ResizeColumns();
                this.columnResized = true;
            }
        }


        /// <summary>
        /// Gives each column the larger of its content-fit width and its header-fit width. For
        /// example, content 80 and header 120 give 120, while content 200 and header 90 give 200.
        /// </summary>
        private void ResizeColumns()
        {
            int[] widths = new int[uxCertificates.Columns.Count];

            uxCertificates.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            for (int index = 0; index < widths.Length; index++)
            {
                widths[index] = uxCertificates.Columns[index].Width;
            }

            uxCertificates.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            for (int index = 0; index < widths.Length; index++)
            {
                widths[index] = Math.Max(widths[index], uxCertificates.Columns[index].Width);
            }

            for (int index = 0; index < uxCertificates.Columns.Count; index++)
            {
                uxCertificates.Columns[index].Width = widths[index];
            }
        }

        /// <summary>
        /// Compares the text for the subject and issuer columns, and the dates for the two validity
        /// columns. Any order other than Ascending negates the result, so an earlier IssuedOn sorts
        /// first ascending and last descending.
        /// </summary>
        private int CompareCertificate(ObnevioCertificateDetails x, ObnevioCertificateDetails y)
        {
            int compareResult = 0;

            if (sortColumn == uxIssuedBy)
            {
                compareResult = string.Compare(x.IssuedBy, y.IssuedBy);
            }
            else if (sortColumn == uxIssuedTo)
            {
                compareResult = string.Compare(x.Subject, y.Subject);
            }
            else if (sortColumn == uxValidFrom)
            {
                compareResult = x.IssuedOn.CompareTo(y.IssuedOn);
            }
            else if (sortColumn == uxValidTo)
            {
                compareResult = x.ExpirationOn.CompareTo(y.ExpirationOn);
            }

            if (sortOrder != SortOrder.Ascending)
            {
                compareResult = 0 - compareResult;
            }

            return compareResult;
        }

        /// <summary>
        /// Check if a certificate is valid as a siging certificate
        /// </summary>
        private bool IsSigingCertificate(string thumbprint)
        {
            // Any exception below, whether from the store lookup or from a failed check, is shown
            // with its message, and the method returns false.
            try
            {
                // Copies the MY store's certificates into a collection and closes the store before
                // searching. Find with validOnly false returns matches whatever their validity, so
                // the checks below can report the specific reason.
                X509Certificate2Collection certificateCollection = new X509Certificate2Collection();
                X509Store store = new X509Store("MY");
                store.Open(OpenFlags.OpenExistingOnly);
                certificateCollection.AddRange(store.Certificates);
                store.Close();
                X509Certificate2 cert = certificateCollection.Find(X509FindType.FindByThumbprint, thumbprint, false)[0];

                // The checks run in order: private key, expiry (NotAfter before now), then not yet
                // valid (NotBefore after now). Each one raises its own error code.
                if (!cert.HasPrivateKey)
                {
                    throw Error.ER.NewException(Error.ErrorCode.CertificateNoPrivateKey);
                }
                if (cert.NotAfter < DateTime.Now)
                {
                    throw Error.ER.NewException(Error.ErrorCode.CertificateExpired);
                }
                if (cert.NotBefore > DateTime.Now)
                {
                    throw Error.ER.NewException(Error.ErrorCode.CertificateInvalid);
                }

                X509ChainPolicy policy = new X509ChainPolicy();
                // disable checking the status of revoked certificates
                policy.RevocationMode = X509RevocationMode.NoCheck;
                policy.RevocationFlag = X509RevocationFlag.EntireChain;
                X509Chain certificateChain = new X509Chain();
                certificateChain.ChainPolicy = policy;

                // A chain that cannot be built under this policy rejects the certificate with its
                // own error code.
                if (!certificateChain.Build(cert))
                {
                    throw Error.ER.NewException(Error.ErrorCode.CertificateBuildChainFailed);
                }
            }
            catch (Exception ex)
            {
                RtlMessageBox.ShowError(this, ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clicking the current sort column flips the order; clicking another column switches to
        /// it. The list is rebuilt either way.
        /// </summary>
        private void uxCertificates_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (uxCertificates.Columns[e.Column] == sortColumn)
                sortOrder = (sortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            else
                sortColumn = uxCertificates.Columns[e.Column];

            LoadCertificateList();
        }

        /// <summary>
        /// OK and View Details are usable only when exactly one row is selected. SelectedItem is
        /// taken from the certificates list at the selected row's index, and is cleared otherwise.
        /// </summary>
        private void uxCertificates_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool enabled = uxCertificates.SelectedIndices.Count == 1;
            uxViewDetails.Enabled = enabled;
            uxOK.Enabled = enabled;
            this.SelectedItem = enabled ? certificates[uxCertificates.SelectedIndices[0]] : null;
        }

        private void uxViewDetails_Click(object sender, EventArgs e)
        {
            // Shows the details of the certificate at the selected index modally; the dialog is
            // disposed once it closes.
            using (CertificateDetailsDialog dialog = new CertificateDetailsDialog(certificates[uxCertificates.SelectedIndices[0]]))
            {
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Closes with OK only when a certificate is selected and passes IsSigingCertificate;
        /// otherwise the dialog stays open, and the check has already shown its error.
        /// </summary>
        private void uxOK_Click(object sender, EventArgs e)
        {
            if (this.SelectedItem != null && IsSigingCertificate(this.SelectedItem.Thumbprint))
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            MetadataHelpProvider.ShowHelp(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Registers the dialog with the help provider at most once, before base.OnLoad raises
            // Load and the list is filled.
            if (!MetadataHelpProvider.IsControlRegistered(this))
            {
                MetadataHelpProvider.RegisterControl(this);
            }
            base.OnLoad(e);
        }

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
            // Unregistration comes after base disposal and pairs with the registration done in
            // OnLoad.
            MetadataHelpProvider.UnregisterControl(this);
        }

        /// <summary>
        /// Builds the buttons and the four-column details list. Cancel is the form's CancelButton
        /// and returns Cancel, while OK has no preset DialogResult, so uxOK_Click decides whether
        /// the dialog closes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCertificateDialog));
            this.uxOK = new Button();
            this.uxCancel = new Button();
            this.uxHelp = new Button();
            this.uxCertificates = new CustomListView();
            this.uxIssuedTo = new ColumnHeader();
            this.uxIssuedBy = new ColumnHeader();
            this.uxValidFrom = new ColumnHeader();
            this.uxValidTo = new ColumnHeader();
            this.uxViewDetails = new Button();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new EventHandler(this.uxOK_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new EventHandler(this.uxHelp_Click);
            // 
            // uxCertificates
            // 
            resources.ApplyResources(this.uxCertificates, "uxCertificates");
            this.uxCertificates.Columns.AddRange(new ColumnHeader[] {
                this.uxIssuedTo,
                this.uxIssuedBy,
                this.uxValidFrom,
                this.uxValidTo});
            this.uxCertificates.FullRowSelect = true;
            this.uxCertificates.HideSelection = false;
            this.uxCertificates.MultiSelect = false;
            this.uxCertificates.Name = "uxCertificates";
            this.uxCertificates.ReadOnly = false;
            this.uxCertificates.UseCompatibleStateImageBehavior = false;
            this.uxCertificates.View = View.Details;
            this.uxCertificates.ColumnClick += new ColumnClickEventHandler(this.uxCertificates_ColumnClick);
            this.uxCertificates.SelectedIndexChanged += new EventHandler(this.uxCertificates_SelectedIndexChanged);
            // 
            // uxIssuedTo
            // 
            resources.ApplyResources(this.uxIssuedTo, "uxIssuedTo");
            // 
            // uxIssuedBy
            // 
            resources.ApplyResources(this.uxIssuedBy, "uxIssuedBy");
            // 
            // uxValidFrom
            // 
            resources.ApplyResources(this.uxValidFrom, "uxValidFrom");
            // 
            // uxValidTo
            // 
            resources.ApplyResources(this.uxValidTo, "uxValidTo");
            // 
            // uxViewDetails
            // 
            resources.ApplyResources(this.uxViewDetails, "uxViewDetails");
            this.uxViewDetails.Name = "uxViewDetails";
            this.uxViewDetails.UseVisualStyleBackColor = true;
            this.uxViewDetails.Click += new EventHandler(this.uxViewDetails_Click);
            // 
            // SelectCertificateDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxCertificates);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxViewDetails);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Icon = Properties.Resources.LF;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectCertificateDialog";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Load += new EventHandler(this.SelectCertificateDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
