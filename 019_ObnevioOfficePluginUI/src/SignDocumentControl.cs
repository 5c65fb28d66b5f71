using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// Chooses the certificate to sign with (the current user's certificates that hold a private
    /// key) and the reason for signing; Signature is the signature they describe.
    /// </summary>
    public class SignDocumentControl : RtlUserControl
    {
        private readonly ComboBox uxCertificates;
        private readonly TextBox uxReason;
        /// <summary>
        /// This list and uxCertificates.Items are filled in the same order, so a combo index is
        /// also an index into this list.
        /// </summary>
        private readonly List<X509Certificate2> certificates = new List<X509Certificate2>();
        private ObnevioSignatureInfo signature;
        /// <summary>
        /// While true, this flag makes OnEdited ignore control events. Setting Signature therefore
        /// raises no ValueChanged and builds no signature from half-updated controls.
        /// </summary>
        private bool updating;

        public event EventHandler<MetadataValueChangedEventArgs> ValueChanged;

        public SignDocumentControl()
        {
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, AutoSize = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            uxCertificates = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            uxReason = new TextBox { Dock = DockStyle.Fill };
            layout.Controls.Add(new Label { Text = "Certificate:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(uxCertificates, 1, 0);
            layout.Controls.Add(new Label { Text = "Reason:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(uxReason, 1, 1);
            Controls.Add(layout);
            // The handlers are attached only after loading, so filling the list raises no
            // ValueChanged.
            LoadCertificates();
            uxCertificates.SelectedIndexChanged += (sender, e) => OnEdited();
            uxReason.TextChanged += (sender, e) => OnEdited();
        }

        /// <summary>The signature to make: the chosen certificate's details and the reason; null when no certificate is chosen.</summary>
        public ObnevioSignatureInfo Signature
        {
            get { return signature; }
            set
            {
                signature = value;
                // The flag must be set before the controls change, because TextChanged and
                // SelectedIndexChanged call OnEdited as soon as they fire.
                updating = true;
                uxReason.Text = value == null ? string.Empty : value.Reason;
                string thumbprint = value == null || value.Certificate == null ? null : value.Certificate.Thumbprint;
                // Thumbprints are compared ignoring case. An unknown or null thumbprint gives -1,
                // which clears the selection while signature keeps the assigned value.
                uxCertificates.SelectedIndex = certificates.FindIndex(c => string.Equals(c.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase));
                updating = false;
            }
        }

        private void LoadCertificates()
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                // If the personal store does not exist, this throws CryptographicException and the
                // list stays empty.
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                foreach (X509Certificate2 certificate in store.Certificates)
                {
                    if (certificate.HasPrivateKey)
                    {
                        certificates.Add(certificate);
                        uxCertificates.Items.Add(certificate.GetNameInfo(X509NameType.SimpleName, false));
                    }
                }
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // no personal store: nothing to sign with
            }
            finally
            {
                store.Close();
            }
        }

        private void OnEdited()
        {
            if (updating)
                return;
            ObnevioSignatureInfo old = signature;
            int index = uxCertificates.SelectedIndex;
            // With no certificate chosen, Signature is null, so a typed reason alone yields no
            // signature.
            if (index < 0)
            {
                signature = null;
            }
            else
            {
                X509Certificate2 chosen = certificates[index];
                // A new object is built on each edit, so the previous value passed as old is never
                // modified.
                signature = new ObnevioSignatureInfo
                {
                    Name = chosen.GetNameInfo(X509NameType.SimpleName, false),
                    Reason = uxReason.Text,
                    Certificate = new ObnevioCertificateDetails
                    {
                        Subject = chosen.Subject,
                        IssuedBy = chosen.Issuer,
                        IssuedOn = chosen.NotBefore,
                        ExpirationOn = chosen.NotAfter,
                        Algorithm = chosen.SignatureAlgorithm.FriendlyName ?? string.Empty,
                        Thumbprint = chosen.Thumbprint,
                    },
                };
            }
            EventHandler<MetadataValueChangedEventArgs> handler = ValueChanged;
            if (handler != null)
                handler(this, new MetadataValueChangedEventArgs(old, signature));
        }
    }
}
