/*
 * Shows one digital signature from a list held in an ObnevioSigDetails value, in a status strip, a
 * signer area, a General tab (signing image, reason, signed version, counter-signature links) and
 * a Certificate tab. Setting Value runs OnValueChanged, which calls LoadValue. LoadValue reads the
 * selected signature, with help from the IDigitalSignatureService fetched from Context, and fills
 * every label. The Validate, Previous, Next and link handlers change that value or hand it off,
 * then reload. Column widths are measured once in the constructor from the designer layout. They
 * are used to place each value next to its title, in left-to-right order before the framework's
 * right-to-left auto layout and mirrored after each load once the right-to-left layout flag is
 * set.
 */
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI.EditPanel;
using Obnevio.Metadata.UI.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Displays the details of a digital signature.
    /// </summary>
    public class SignatureDetailsControl : MetadataEditPanelControlBase
    {
        #region Private Members

        /// <summary>
        /// Filled from Context the first time SignatureService is read, and kept. While the context
        /// offers no such service it stays null and is asked for again on the next read.
        /// </summary>
        private IDigitalSignatureService signatureService;
        /// <summary>
        /// Set to true by OnRightToLeftLayoutChanged and never assigned false in this class.
        /// UpdateRTLLayout mirrors positions only once it is set.
        /// </summary>
        private bool rightToLeftLayoutChanged;
        /// <summary>
        /// True when the selected signature has a neighbor on either side. LoadValue shows or hides
        /// both navigation buttons together from it.
        /// </summary>
        private bool iteratorVisible;
        /// <summary>
        /// Distance from the control's left edge to the right margin of the status image panel,
        /// measured once in the constructor. The status description and validation time are placed
        /// just past it.
        /// </summary>
        private int statusWidth;
        /// <summary>
        /// Widest right edge, margin included, of the two titles in the signer area. The signer
        /// name and signing time values start past it.
        /// </summary>
        private int longestTitleWidth;
        /// <summary>
        /// Widest right edge of the General tab titles including the signed-version title. It is
        /// the first column while that title is visible.
        /// </summary>
        private int longestGenTabWithVersionWidth;
        /// <summary>
        /// Widest right edge of the General tab titles without the signed-version title. It is the
        /// first column while that title is hidden.
        /// </summary>
        private int longestGenTabWithoutVersionWidth;
        /// <summary>
        /// Widest right edge of all Certificate tab titles. Every certificate value is offset by it
        /// inside its own group box.
        /// </summary>
        private int longestCertTabWidth;

        #endregion

        #region Layout Mgmt

        /// <summary>
        /// Member variables for the layout mgmt routine
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Time signature was signed Value lable
        /// </summary>
        private System.Windows.Forms.Label lbValueSignedTime;
        /// <summary>
        /// Signed by value label
        /// </summary>
        private System.Windows.Forms.Label lbValueSignedBy;
        /// <summary>
        /// Time signature was signed title label
        /// </summary>
        private System.Windows.Forms.Label lbTitleSignedTime;
        /// <summary>
        /// Signed by Title label
        /// </summary>
        private System.Windows.Forms.Label lbTitleSignedby;
        /// <summary>
        /// Valid time label
        /// </summary>
        private System.Windows.Forms.Label lbValidTime;
        /// <summary>
        /// Signature Status description
        /// </summary>
        private System.Windows.Forms.Label lbStatusDescription;
        /// <summary>
        /// Status image control
        /// </summary>
        private System.Windows.Forms.Panel panelStatus;
        /// <summary>
        /// Validate control
        /// </summary>
        private System.Windows.Forms.Button bnValidate;
        /// <summary>
        /// TabPageControl
        /// </summary>
        private System.Windows.Forms.TabControl tcMain;
        /// <summary>
        /// General tab page
        /// </summary>
        private System.Windows.Forms.TabPage tabPageGeneral;
        /// <summary>
        /// Certificate tab
        /// </summary>
        private System.Windows.Forms.TabPage tabPageCertificate;
        /// <summary>
        /// Issued To group box label
        /// </summary>
        private System.Windows.Forms.Label lbIssuedTo;
        /// <summary>
        /// Issued By group box label
        /// </summary>
        private System.Windows.Forms.Label lbIssuedBy;
        /// <summary>
        /// Thumbprint value
        /// </summary>
        private System.Windows.Forms.Label lbThumbprintValue;
        /// <summary>
        /// Algorith value
        /// </summary>
        private System.Windows.Forms.Label lbAlgoValue;
        /// <summary>
        /// Key size value
        /// </summary>
        private System.Windows.Forms.Label lbKeySizeValue;
        /// <summary>
        /// issue on value
        /// </summary>
        private System.Windows.Forms.Label lbIssuedOnValue;
        /// <summary>
        /// Expire on value
        /// </summary>
        private System.Windows.Forms.Label lbExpiredOnvalue;
        /// <summary>
        /// Keysize title
        /// </summary>
        private System.Windows.Forms.Label lbKeysize;
        /// <summary>
        /// Thumbprint title
        /// </summary>
        private System.Windows.Forms.Label lbThumbprint;
        /// <summary>
        /// Algorithim title
        /// </summary>
        private System.Windows.Forms.Label lbAlgorithm;
        /// <summary>
        /// Expire on title
        /// </summary>
        private System.Windows.Forms.Label lbExpiredOn;
        /// <summary>
        /// Issued On value
        /// </summary>
        private System.Windows.Forms.Label lbIssuedOn;
        /// <summary>
        /// Issued by value
        /// </summary>
        private System.Windows.Forms.Label lbIssuedByValue;
        /// <summary>
        /// Issued to value
        /// </summary>
        private System.Windows.Forms.Label lbIssuedToValue;
        /// <summary>
        /// Signed version value
        /// </summary>
        private System.Windows.Forms.Label lbSignedVersionValue;
        /// <summary>
        /// Reason value
        /// </summary>
        private System.Windows.Forms.Label lbReasonValue;
        /// <summary>
        /// Counter-signed by title
        /// </summary>
        private System.Windows.Forms.Label lbCounterSignedby;
        /// <summary>
        /// Counter-signs title
        /// </summary>
        private System.Windows.Forms.Label lbCountersigns;
        /// <summary>
        /// Reason title
        /// </summary>
        private System.Windows.Forms.Label lbReason;
        /// <summary>
        /// Signed version title
        /// </summary>
        private System.Windows.Forms.Label lbSignedVersion;
        /// <summary>
        /// Signing image title
        /// </summary>
        private System.Windows.Forms.Label lbSigningImage;
        /// <summary>
        /// Signing image panel
        /// </summary>
        private System.Windows.Forms.Panel panelImage;
        /// <summary>
        /// Previous siganture button
        /// </summary>
        private SharpButton bnPrev;
        /// <summary>
        /// Next siganture button
        /// </summary>
        private SharpButton bnNext;
        /// <summary>
        /// Countersigned by link label
        /// </summary>
        private EvsaTroLabel llbCounterSignedBy;
        /// <summary>
        /// Countersigns link label
        /// </summary>
        private EvsaTroLabel llbCounterSigns;
        /// <summary>
        /// Opens the document version which the signature applies for
        /// </summary>
        private SharpButton bnOpenVersion;

        /// <summary>
        /// Holds the validity, algorithm, key size and thumbprint titles and values. Its Width is
        /// the container width used to place those five values.
        /// </summary>
        private RtlGroupBox gbValidity;
        /// <summary>
        /// Holds the issuer title and value. Its Width is used to place the issuer value.
        /// </summary>
        private RtlGroupBox gbCertIssuedBy;
        /// <summary>
        /// Holds the subject title and value. Its Width is used to place the subject value.
        /// </summary>
        private RtlGroupBox gbCertIssuedTo;
        /// <summary>
        /// Not use
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override Type ExpectedValueType
        {
            // The panel handles only ObnevioSigDetails values. Any other value is ignored by
            // LoadValue and the click handlers.
            get { return typeof(ObnevioSigDetails); }
        }

        /// <summary>
        /// Digital Signature Service
        /// </summary>
        private IDigitalSignatureService SignatureService
        {
            get
            {
                // The lookup happens only while the cache is empty, so one successful lookup
                // serves every later call.
                if (signatureService == null)
                {
                    // GetService returns object, so the result is cast to the interface. A null
                    // result is stored as null, and the lookup repeats on the next read.
                    signatureService = (IDigitalSignatureService)this.Context.GetService(typeof(IDigitalSignatureService));
                }
                return signatureService;
            }
        }
        /// <summary>
        /// Construtor of signature details
        /// </summary>
        public SignatureDetailsControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The width of the status indicator image including its margins is spreading from the beginning of the control to the left edge of the.
            statusWidth = this.panelStatus.Left + this.panelStatus.Width + this.panelStatus.Margin.Right;
            // The longest title in the "Signed By" group box is "Signed Time"
            longestTitleWidth = this.lbTitleSignedby.Left + this.lbTitleSignedby.Width + this.lbTitleSignedby.Margin.Right;
            // Each column width is a title's right edge (Left + Width) plus its right margin, and
            // the larger candidate wins. Example: a title at Left 10, Width 60, right margin 3
            // gives 73; a second at Left 10, Width 80, right margin 3 gives 93, so 93 is kept.
            if (longestTitleWidth < this.lbTitleSignedTime.Left + this.lbTitleSignedTime.Width + this.lbTitleSignedTime.Margin.Right)
            {
                longestTitleWidth = this.lbTitleSignedTime.Left + this.lbTitleSignedTime.Width + this.lbTitleSignedTime.Margin.Right;
            }

            // In General tab the longest title is "Counter-signed by:"
            longestGenTabWithoutVersionWidth = this.lbSigningImage.Left + this.lbSigningImage.Width + this.lbSigningImage.Margin.Right;
            // The General tab column starts from the signing-image title and grows to the widest
            // of the reason title and both counter-signature titles. All values are read after
            // InitializeComponent has applied the designer resources, so they reflect the loaded
            // left-to-right layout.
            if (longestGenTabWithoutVersionWidth < this.lbReason.Left + this.lbReason.Width + this.lbReason.Margin.Right)
            {
                longestGenTabWithoutVersionWidth = this.lbReason.Left + this.lbReason.Width + this.lbReason.Margin.Right;
            }
            if (longestGenTabWithoutVersionWidth < this.lbCountersigns.Left + this.lbCountersigns.Width + this.lbCountersigns.Margin.Right)
            {
                longestGenTabWithoutVersionWidth = this.lbCountersigns.Left + this.lbCountersigns.Width + this.lbCountersigns.Margin.Right;
            }
            if (longestGenTabWithoutVersionWidth < this.lbCounterSignedby.Left + this.lbCounterSignedby.Width + this.lbCounterSignedby.Margin.Right)
            {
                longestGenTabWithoutVersionWidth = this.lbCounterSignedby.Left + this.lbCounterSignedby.Width + this.lbCounterSignedby.Margin.Right;
            }
            // The longest title in General tab is either "Counter-signed by:" or "Signing version:"
            longestGenTabWithVersionWidth = this.longestGenTabWithoutVersionWidth;
            // The version variant starts from the other width and checks only the signed-version
            // title, so it is never smaller than longestGenTabWithoutVersionWidth.
            if (longestGenTabWithVersionWidth < this.lbSignedVersion.Left + this.lbSignedVersion.Width + this.lbSignedVersion.Margin.Right)
            {
                longestGenTabWithVersionWidth = this.lbSignedVersion.Left + this.lbSignedVersion.Width + this.lbSignedVersion.Margin.Right;
            }

            // In Certificate tab the longest title is "Certificate Issued On:"
            longestCertTabWidth = this.lbIssuedTo.Left + this.lbIssuedTo.Width + this.lbIssuedTo.Margin.Right;
            // The Certificate tab column takes the widest of all seven titles across the three
            // group boxes. This lets the values in separate boxes line up on one column.
            if (longestCertTabWidth < this.lbIssuedBy.Left + this.lbIssuedBy.Width + this.lbIssuedBy.Margin.Right)
            {
                longestCertTabWidth = this.lbIssuedBy.Left + this.lbIssuedBy.Width + this.lbIssuedBy.Margin.Right;
            }
            if (longestCertTabWidth < this.lbIssuedOn.Left + this.lbIssuedOn.Width + this.lbIssuedOn.Margin.Right)
            {
                longestCertTabWidth = this.lbIssuedOn.Left + this.lbIssuedOn.Width + this.lbIssuedOn.Margin.Right;
            }
            if (longestCertTabWidth < this.lbExpiredOn.Left + this.lbExpiredOn.Width + this.lbExpiredOn.Margin.Right)
            {
                longestCertTabWidth = this.lbExpiredOn.Left + this.lbExpiredOn.Width + this.lbExpiredOn.Margin.Right;
            }
            if (longestCertTabWidth < this.lbAlgorithm.Left + this.lbAlgorithm.Width + this.lbAlgorithm.Margin.Right)
            {
                longestCertTabWidth = this.lbAlgorithm.Left + this.lbAlgorithm.Width + this.lbAlgorithm.Margin.Right;
            }
            if (longestCertTabWidth < this.lbKeysize.Left + this.lbKeysize.Width + this.lbKeysize.Margin.Right)
            {
                longestCertTabWidth = this.lbKeysize.Left + this.lbKeysize.Width + this.lbKeysize.Margin.Right;
            }
            if (longestCertTabWidth < this.lbThumbprint.Left + this.lbThumbprint.Width + this.lbThumbprint.Margin.Right)
            {
                longestCertTabWidth = this.lbThumbprint.Left + this.lbThumbprint.Width + this.lbThumbprint.Margin.Right;
            }
        }

        /// <summary>
        /// If right-to-left layout is applied, then recalculates all styling positions
        /// </summary>
        private void UpdateRTLLayout()
        {
            // Mirroring runs only after a right-to-left layout change has been recorded, and only
            // while RightToLeft is Yes. Otherwise the positions set in
            // OnBeforeRightToLeftAutoLayout stay as they are.
            if (this.rightToLeftLayoutChanged && this.RightToLeft == RightToLeft.Yes)
            {

                // Each value is placed so that its right edge plus right margin ends where the
                // title column begins, counted from the right. Example: control Width 400,
                // statusWidth 40, label Width 100, right margin 3 give Left 400 - 40 - 100 - 3 =
                // 257.
                this.lbStatusDescription.Left = this.Width - this.statusWidth
                    - this.lbStatusDescription.Width - this.lbStatusDescription.Margin.Right;
                this.lbValidTime.Left = this.Width - this.statusWidth
                    - this.lbValidTime.Width - this.lbValidTime.Margin.Right;
                // The signer values use the title column width instead of the status width, so
                // they sit to the left of the mirrored signer titles.
                this.lbValueSignedBy.Left = this.Width - this.longestTitleWidth
                    - this.lbValueSignedBy.Width - this.lbValueSignedBy.Margin.Right;
                this.lbValueSignedTime.Left = this.Width - this.longestTitleWidth
                    - this.lbValueSignedTime.Width - this.lbValueSignedTime.Margin.Right;
                // The wider column applies only while the signed-version title is shown. Hiding it
                // in LoadValue therefore lets the General tab values use the narrower column.
                int firstColumnWidth = this.longestGenTabWithoutVersionWidth;
                if (this.lbSignedVersion.Visible && firstColumnWidth < this.longestGenTabWithVersionWidth)
                {
                    firstColumnWidth = this.longestGenTabWithVersionWidth;
                }
                // General tab values are measured against the tab page width, not the control
                // width, because they are children of tabPageGeneral.
                this.panelImage.Left = this.tabPageGeneral.Width - firstColumnWidth
                    - this.panelImage.Width - this.panelImage.Margin.Right;
                this.lbReasonValue.Left = this.tabPageGeneral.Width - firstColumnWidth
                    - this.lbReasonValue.Width - this.lbReasonValue.Margin.Right;
                this.llbCounterSigns.Left = this.tabPageGeneral.Width - firstColumnWidth
                    - this.llbCounterSigns.Width - this.llbCounterSigns.Margin.Right;
                this.llbCounterSignedBy.Left = this.tabPageGeneral.Width - firstColumnWidth
                    - this.llbCounterSignedBy.Width - this.llbCounterSignedBy.Margin.Right;
                // The version value is moved only while its title is visible. When hidden it keeps
                // its last Left.
                if (this.lbSignedVersion.Visible)
                {
                    this.lbSignedVersionValue.Left = this.tabPageGeneral.Width - firstColumnWidth
                        - this.lbSignedVersionValue.Width - this.lbSignedVersionValue.Margin.Right;
                }

                // Certificate values use the width of their own group box as the container width,
                // because each one lives inside one of the three boxes.
                this.lbIssuedToValue.Left = this.gbCertIssuedTo.Width - this.longestCertTabWidth
                    - this.lbIssuedToValue.Width - this.lbIssuedToValue.Margin.Right;
                this.lbIssuedByValue.Left = this.gbCertIssuedBy.Width - this.longestCertTabWidth
                    - this.lbIssuedByValue.Width - this.lbIssuedByValue.Margin.Right;
                this.lbIssuedOnValue.Left = this.gbValidity.Width - this.longestCertTabWidth
                    - this.lbIssuedOnValue.Width - this.lbIssuedOnValue.Margin.Right;
                this.lbExpiredOnvalue.Left = this.gbValidity.Width - this.longestCertTabWidth
                    - this.lbExpiredOnvalue.Width - this.lbExpiredOnvalue.Margin.Right;
                this.lbAlgoValue.Left = this.gbValidity.Width - this.longestCertTabWidth
                    - this.lbAlgoValue.Width - this.lbAlgoValue.Margin.Right;
                this.lbKeySizeValue.Left = this.gbValidity.Width - this.longestCertTabWidth
                    - this.lbKeySizeValue.Width - this.lbKeySizeValue.Margin.Right;
                this.lbThumbprintValue.Left = this.gbValidity.Width - this.longestCertTabWidth
                    - this.lbThumbprintValue.Width - this.lbThumbprintValue.Margin.Right;
            }
        }

        /// <summary>
        /// Populates the counter-signs links in General tab
        /// </summary>
        /// <param name="signatures"></param>
        private void PopulateCounterSignsLinks(List<ObnevioSignatureInfo> signatures)
        {
            // Old links are cleared first, so a reload for another signature never keeps ranges
            // that point into the previous text.
            LinkLabel.LinkCollection links = this.llbCounterSigns.Links;
            links.Clear();
            // A null or empty list shows the no-value resource text, with no links.
            if (signatures == null || signatures.Count == 0)
            {
                this.llbCounterSigns.Text = Resources.Version_Details_NoValue;
                return;
            }
            // Names are joined with ';' and each link covers exactly one name. Example: for "AB"
            // and "CDE" the first link is (0, 2); after "AB;" the length is 3, so the second link
            // is (3, 3) and the text becomes "AB;CDE".
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < signatures.Count; i++)
            {
                var sig = signatures[i];
                // The separator is appended before the link start is read, so it never falls
                // inside a link range.
                if (sb.Length != 0) sb.Append(";");
                LinkLabel.Link link = new LinkLabel.Link(sb.Length, sig.Name.Length);
                // Each link gets its own ObnevioSigDetails that shares the same list and selects
                // entry i. The view opened from it can then step through the other entries with
                // Previous and Next.
                link.LinkData = new ObnevioSigDetails()
                {
                    SelectedIndex = i,
                    Signatures = signatures
                };
                links.Add(link);
                sb.Append(sig.Name);
            }
            // The text is set only after all links are built, and the link ranges assume exactly
            // this joined string.
            this.llbCounterSigns.Text = sb.ToString();
        }

        /// <summary>
        /// Populates the countersigned by links in General tab
        /// </summary>
        /// <param name="signatures"></param>
        private void PopulateCounterSignedByLinks(List<ObnevioSignatureInfo> signatures)
        {
            // Follows the same steps as PopulateCounterSignsLinks; only the LinkData differs.
            LinkLabel.LinkCollection links = this.llbCounterSignedBy.Links;
            links.Clear();
            if (signatures == null || signatures.Count == 0)
            {
                this.llbCounterSignedBy.Text = Resources.Version_Details_NoValue;
                return;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < signatures.Count; i++)
            {
                var sig = signatures[i];
                if (sb.Length != 0) sb.Append(";");
                LinkLabel.Link link = new LinkLabel.Link(sb.Length, sig.Name.Length);
                // The CounterSignatures option makes LoadValue in the opened view pick the
                // counter-signature window titles.
                link.LinkData = new ObnevioSigDetails()
                {
                    SelectedIndex = i,
                    Signatures = signatures,
                    DisplayOption = SignatureDetailsDisplayOptions.CounterSignatures
                };
                links.Add(link);
                sb.Append(sig.Name);
            }
            this.llbCounterSignedBy.Text = sb.ToString();
        }

        #endregion

        #region Control Event Handler

        /// <summary>
        /// Revalidates the selected signature
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnValidate_Click(object sender, EventArgs e)
        {
            // Revalidation needs both the service and a ObnevioSigDetails value, and silently
            // does nothing without either.
            if (this.SignatureService == null) return;
            // Without a ObnevioSigDetails value there is nothing to revalidate.
            ObnevioSigDetails details = this.Value as ObnevioSigDetails;
            if (details == null) return;
            // The whole list is passed to Validate, not just the selected entry.
            this.SignatureService.Validate(details.Signatures, true);
            // Value is not reassigned here, so the panel is reloaded directly to show the new
            // status, image and buttons.
            this.LoadValue();
        }

        /// <summary>
        /// Navigtes to the previous signature.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnPrev_Click(object sender, EventArgs e)
        {
            ObnevioSigDetails details = this.Value as ObnevioSigDetails;
            if (details == null) return;
            // Checking HasPrevious first keeps the selection inside the list.
            if (details.HasPrevious())
            {
                // Previous moves the selection inside the same ObnevioSigDetails object. LoadValue
                // then recomputes both buttons for the new position.
                details.Previous();
                this.LoadValue();
            }
        }

        /// <summary>
        /// Navigtes to the next signature.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnNext_Click(object sender, EventArgs e)
        {
            ObnevioSigDetails details = this.Value as ObnevioSigDetails;
            if (details == null) return;
            // Same as the previous-button handler, in the other direction.
            if (details.HasNext())
            {
                details.Next();
                this.LoadValue();
            }
        }

        /// <summary>
        /// Countersigns link label clicked handler, navigates to the counter signature previews.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void llbCounterSigns_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Clicks are ignored while no service is available.
            if(this.SignatureService != null)
            {
                // LinkData is a ObnevioSigDetails built in PopulateCounterSignsLinks.
                ObnevioSigDetails details = e.Link.LinkData as ObnevioSigDetails;
                // The as cast yields null when LinkData is not a ObnevioSigDetails, and that null
                // is passed on unchanged.
                this.SignatureService.ShowSignatureDetails(details);
            }
        }

        /// <summary>
        /// Countersigned by link label clicked handler, navigates to the counter signature previews.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void llbCounterSignedBy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same as the counter-signs handler, except that the LinkData carries the
            // CounterSignatures option.
            if (this.SignatureService != null)
            {
                // LinkData is a ObnevioSigDetails built in PopulateCounterSignedByLinks, with the
                // CounterSignatures option set.
                ObnevioSigDetails details = e.Link.LinkData as ObnevioSigDetails;
                this.SignatureService.ShowSignatureDetails(details);
            }
        }

        /// <summary>
        /// Opens the document version associated with the current signature.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnOpenVersion_Click(object sender, EventArgs e)
        {
            // Opening a version needs a value, a selected signature and the service. A missing one
            // ends the click without action.
            ObnevioSigDetails details = this.Value as ObnevioSigDetails;
            if (details == null) return;
            var signature = details.GetSelectedItem();
            if (signature == null) return;
            if (this.SignatureService != null)
            {
                // LoadValue shows this button only when VersionNumber is above zero, so a click
                // from the visible button passes a positive number.
                this.SignatureService.OpenVersion(signature.VersionNumber);
            }
        }
        #endregion

        #region MetadataEditPanelControlBase Members

        /// <summary>
        /// When value changes, display the value.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            // The base handler runs first, then the panel is filled from the new value.
            base.OnValueChanged(e);

            this.LoadValue();
        }

        /// <summary>
        /// When RTL layout changes, adjust the left positions.
        /// </summary>
        protected override void OnBeforeRightToLeftAutoLayout()
        {
            // Before the framework's right-to-left auto layout, the status, signer and General tab
            // values are put back at their left-to-right positions: the column width plus the
            // control's left margin. Example: statusWidth 40 and a left margin of 3 give Left 43.
            this.lbStatusDescription.Left = this.statusWidth
                + this.lbStatusDescription.Margin.Left;
            this.lbValidTime.Left = this.statusWidth
                + this.lbValidTime.Margin.Left;

            this.lbValueSignedBy.Left = this.longestTitleWidth
                + this.lbValueSignedBy.Margin.Left;
            this.lbValueSignedTime.Left = this.longestTitleWidth
                + this.lbValueSignedTime.Margin.Left;

            // The column is chosen the same way as in UpdateRTLLayout: the wider width is used
            // only while the signed-version title is visible.
            int firstColumnWidth = this.longestGenTabWithoutVersionWidth;
            if (this.lbSignedVersion.Visible && firstColumnWidth < this.longestGenTabWithVersionWidth)
            {
                firstColumnWidth = this.longestGenTabWithVersionWidth;
            }
            this.panelImage.Left = firstColumnWidth
                + this.panelImage.Margin.Left;
            this.lbReasonValue.Left = firstColumnWidth
                + this.lbReasonValue.Margin.Left;
            this.llbCounterSigns.Left = firstColumnWidth
                + this.llbCounterSigns.Margin.Left;
            this.llbCounterSignedBy.Left = firstColumnWidth
                + this.llbCounterSignedBy.Margin.Left;
            if (this.lbSignedVersion.Visible)
            {
                this.lbSignedVersionValue.Left = firstColumnWidth
                    + this.lbSignedVersionValue.Margin.Left;
            }

            // Certificate values are placed with the mirrored formula (group box width minus
            // column width minus control width minus right margin), as in UpdateRTLLayout.
            // InitializeComponent turns RightToLeftLayout off on the three group boxes.
            this.lbIssuedToValue.Left = this.gbCertIssuedTo.Width - this.longestCertTabWidth
                - this.lbIssuedToValue.Width - this.lbIssuedToValue.Margin.Right;
            this.lbIssuedByValue.Left = this.gbCertIssuedBy.Width - this.longestCertTabWidth
                - this.lbIssuedByValue.Width - this.lbIssuedByValue.Margin.Right;
            this.lbIssuedOnValue.Left = this.gbValidity.Width - this.longestCertTabWidth
                - this.lbIssuedOnValue.Width - this.lbIssuedOnValue.Margin.Right;
            this.lbExpiredOnvalue.Left = this.gbValidity.Width - this.longestCertTabWidth
                - this.lbExpiredOnvalue.Width - this.lbExpiredOnvalue.Margin.Right;
            this.lbAlgoValue.Left = this.gbValidity.Width - this.longestCertTabWidth
                - this.lbAlgoValue.Width - this.lbAlgoValue.Margin.Right;
            this.lbKeySizeValue.Left = this.gbValidity.Width - this.longestCertTabWidth
                - this.lbKeySizeValue.Width - this.lbKeySizeValue.Margin.Right;
            this.lbThumbprintValue.Left = this.gbValidity.Width - this.longestCertTabWidth
                - this.lbThumbprintValue.Width - this.lbThumbprintValue.Margin.Right;

            // During RTL layout, autoresizing the tab control will cause height issue
            // So we change again
            this.tcMain.Height = this.Height - this.tcMain.Top - this.tcMain.Margin.Vertical;

            // The base auto layout runs only after every position above is set.
            base.OnBeforeRightToLeftAutoLayout();
        }

        /// <summary>
        /// Since OnRightToLeftChanged is being been called when right-to-left layout has been changed,
        /// we need the boolean rightToLeftLayoutChanged to indicate whether right-to-left layout has been
        /// triggered.  If yes, we need to readjust the left position of some of the controls since we
        /// cannot trust the Left property of each control after the customized right-to-left adjustment.
        /// </summary>
        protected override void OnRightToLeftLayoutChanged()
        {
            // Only records the change. The mirrored positions are applied the next time
            // UpdateRTLLayout runs, which LoadValue calls after showing a signature.
            this.rightToLeftLayoutChanged = true;

            base.OnRightToLeftLayoutChanged();
        }
        #endregion

        #region IContentEditPanel Members
        /// <summary>
        /// Moves focus to the validate button when the tab control has focus,
        /// otherwise moves focus to the tab control.
        /// </summary>
        public override void EditValue()
        {
            // Repeated calls move focus between the tab control and the validate button.
            // bnValidate is outside tcMain, so once it has focus the next call takes the else
            // branch and focuses the tab control again.
            if (this.tcMain.ContainsFocus)
            {
                // When the status is known the validate button is hidden, and focus stays where it
                // is.
                if (this.bnValidate.Visible)
                {
                    this.bnValidate.Focus();
                }
            }
            else
            {
                this.EditProperty();
            }
        }

        /// <summary>
        /// Moves focus to the first available tab page
        /// </summary>
        public override void EditProperty()
        {
            // Focus on the tab control
            this.tcMain.Focus();
        }

        /// <summary>
        /// No need to save anything
        /// </summary>
        public override void SaveValue()
        {

        }

        /// <summary>
        /// Loads value to the UI.
        /// </summary>
        public override void LoadValue()
        {
            // Without the service or a ObnevioSigDetails value nothing is loaded, and the fields
            // keep their current text.
            if(this.SignatureService == null) return;
            // Without a ObnevioSigDetails value nothing is shown.
            ObnevioSigDetails details = this.Value as ObnevioSigDetails;
            if (details == null) return;

            // Enabled and Visible are recomputed on every load, so the navigation buttons always
            // match the current selection.
            this.bnNext.Enabled = details.HasNext();
            this.bnPrev.Enabled = details.HasPrevious();
            // Both buttons are hidden only when the selection has no neighbor on either side, for
            // example a single signature.
            this.iteratorVisible = details.HasNext() || details.HasPrevious();
            this.bnNext.Visible = this.bnPrev.Visible = iteratorVisible;
            // The window title is set only when the panel is hosted in a form.
            if (this.ParentForm != null)
            {
                // Counter-signature views get their own title texts. DisplayOption, set by
                // PopulateCounterSignedByLinks, decides which pair is used.
                if (details.DisplayOption == SignatureDetailsDisplayOptions.CounterSignatures)
                {
                    // With more than one signature the title shows a 1-based position and the
                    // total. Example: SelectedIndex 1 in a list of 3 passes 2 and 3 to the format
                    // string.
                    if (details.Signatures.Count > 1)
                    {
                        this.ParentForm.Text = string.Format(Resources.CounterSignature_Details_Multi,
                            (details.SelectedIndex + 1), details.Signatures.Count);
                    }
                    else
                    {
                        this.ParentForm.Text = Resources.CounterSignature_Details_Title;
                    }
                }
                else
                {
                    if (details.Signatures.Count > 1)
                    {
                        this.ParentForm.Text = string.Format(Resources.Signature_Details_Title_Multiple,
                            (details.SelectedIndex + 1), details.Signatures.Count);
                    }
                    else
                    {
                        this.ParentForm.Text = Resources.Signature_Details_Title;
                    }
                }
            }

            // With no selected item the fields keep their old text and no layout is redone, but
            // base.LoadValue still runs.
            ObnevioSignatureInfo signature = details.GetSelectedItem();
            if (signature != null)
            {
                // Dates, key size and status come from helper methods on the signature and its
                // certificate that return display strings.
                this.lbValidTime.Text = signature.GetValidationTimeAsString();
                this.lbValueSignedBy.Text = signature.Certificate.Subject;
                this.lbIssuedByValue.Text = signature.Certificate.IssuedBy;
                this.lbIssuedToValue.Text = signature.Certificate.Subject;
                this.lbThumbprintValue.Text = signature.Certificate.Thumbprint;
                this.lbAlgoValue.Text = signature.Certificate.Algorithm;
                this.lbKeySizeValue.Text = signature.Certificate.GetKeySizeAsString();
                this.lbIssuedOnValue.Text = signature.Certificate.GetIssueDateTime();
                this.lbExpiredOnvalue.Text = signature.Certificate.GetExpirationDateTime();

                this.lbIssuedByValue.Text = signature.Certificate.IssuedBy;
                this.lbIssuedToValue.Text = signature.Certificate.Subject;
                this.lbValueSignedBy.Text = signature.Certificate.Subject;
                this.lbValueSignedTime.Text = signature.GetTimeStampAsString();
                this.lbStatusDescription.Text = signature.GetStatusString();

                // The image panel takes the image's size only when there is an image.
                // BackgroundImage is assigned even when null, so a previous signature's image does
                // not remain.
                Image signatureImage = signature.GetImage();
                if (signatureImage != null)
                {
                    this.panelImage.Size = signatureImage.Size;
                }
                this.panelImage.BackgroundImage = signatureImage;
                this.lbReasonValue.Text = signature.Reason;
                this.lbSignedVersionValue.Text = signature.VersionNumber.ToString();
                this.lbIssuedToValue.Text = signature.Certificate.Subject;
                this.lbIssuedByValue.Text = signature.Certificate.IssuedBy;
                // The service turns the counter-signature references into signature lists before
                // the links are built. A null or empty list shows the no-value text.
                this.PopulateCounterSignsLinks(this.SignatureService.LoadSignatures(signature.Countersigns));
                this.PopulateCounterSignedByLinks(this.SignatureService.LoadSignatures(signature.Countersigned));

                #region Set validation action visilibity 
                Image statusImage = null;
                // Unknown gives no image, Valid uses the valid image, and every other status uses
                // the invalid image.
                switch (signature.Status)
                {
                    case ObnevioVerificationStatus.Unknown:
                        statusImage = null;
                        break;
                    case ObnevioVerificationStatus.Valid:
                        statusImage = Resources.SigValid;
                        break;
                    default:
                        statusImage = Resources.SigInvalid;
                        break;
                }
                // The status panel resizes only to a non-null image; a null image still clears the
                // background.
                if (statusImage != null)
                {
                    this.panelStatus.Size = statusImage.Size;
                }
                this.panelStatus.BackgroundImage = statusImage;
                // Only an Unknown status offers the validate button. Once a status is known the
                // button is hidden, and the status image, description and validation time are
                // shown instead.
                bool invalid = signature.Status == ObnevioVerificationStatus.Unknown;
                this.bnValidate.Visible = invalid;
                this.lbStatusDescription.Visible = !invalid;
                this.lbValidTime.Visible = !invalid;
                this.panelStatus.Visible = !invalid;
                #endregion

                #region Set version action visibility
                // A VersionNumber of zero or below hides the version title, its value and the open
                // button. The title's visibility also decides which General tab column width the
                // layout uses.
                bool hasVersion = signature.VersionNumber > 0;
                this.lbSignedVersion.Visible = hasVersion;
                this.lbSignedVersionValue.Visible = hasVersion;
                this.bnOpenVersion.Visible = hasVersion;
                #endregion

                // Layout is redone last because the mirrored positions read the widths and
                // visibility set above.
                this.UpdateRTLLayout();
            }
            // Runs whether or not a signature was selected.
            base.LoadValue();
        }
        #endregion

        #region Layout Mgmt
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here, and only when disposing is true.
            // Child controls are left to base.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignatureDetailsControl));
            this.lbValueSignedTime = new System.Windows.Forms.Label();
            this.lbValueSignedBy = new System.Windows.Forms.Label();
            this.lbTitleSignedTime = new System.Windows.Forms.Label();
            this.lbTitleSignedby = new System.Windows.Forms.Label();
            this.lbValidTime = new System.Windows.Forms.Label();
            this.lbStatusDescription = new System.Windows.Forms.Label();
            this.panelStatus = new System.Windows.Forms.Panel();
            this.bnValidate = new System.Windows.Forms.Button();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.bnOpenVersion = new SharpButton();
            this.panelImage = new System.Windows.Forms.Panel();
            this.lbSignedVersionValue = new System.Windows.Forms.Label();
            this.lbReasonValue = new System.Windows.Forms.Label();
            this.lbCounterSignedby = new System.Windows.Forms.Label();
            this.lbCountersigns = new System.Windows.Forms.Label();
            this.lbReason = new System.Windows.Forms.Label();
            this.lbSignedVersion = new System.Windows.Forms.Label();
            this.lbSigningImage = new System.Windows.Forms.Label();
            this.llbCounterSigns = new Obnevio.Metadata.UI.EvsaTroLabel();
            this.llbCounterSignedBy = new Obnevio.Metadata.UI.EvsaTroLabel();
            this.tabPageCertificate = new System.Windows.Forms.TabPage();
            this.gbValidity = new RtlGroupBox();
            this.lbThumbprintValue = new System.Windows.Forms.Label();
            this.lbAlgoValue = new System.Windows.Forms.Label();
            this.lbKeySizeValue = new System.Windows.Forms.Label();
            this.lbIssuedOnValue = new System.Windows.Forms.Label();
            this.lbExpiredOnvalue = new System.Windows.Forms.Label();
            this.lbKeysize = new System.Windows.Forms.Label();
            this.lbThumbprint = new System.Windows.Forms.Label();
            this.lbAlgorithm = new System.Windows.Forms.Label();
            this.lbExpiredOn = new System.Windows.Forms.Label();
            this.lbIssuedOn = new System.Windows.Forms.Label();
            this.gbCertIssuedBy = new RtlGroupBox();
            this.lbIssuedByValue = new System.Windows.Forms.Label();
            this.lbIssuedBy = new System.Windows.Forms.Label();
            this.gbCertIssuedTo = new RtlGroupBox();
            this.lbIssuedToValue = new System.Windows.Forms.Label();
            this.lbIssuedTo = new System.Windows.Forms.Label();
            this.bnPrev = new SharpButton();
            this.bnNext = new SharpButton();
            this.tcMain.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabPageCertificate.SuspendLayout();
            this.gbValidity.SuspendLayout();
            this.gbCertIssuedBy.SuspendLayout();
            this.gbCertIssuedTo.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbValueSignedTime
            // 
            resources.ApplyResources(this.lbValueSignedTime, "lbValueSignedTime");
            this.lbValueSignedTime.Name = "lbValueSignedTime";
            // 
            // lbValueSignedBy
            // 
            resources.ApplyResources(this.lbValueSignedBy, "lbValueSignedBy");
            this.lbValueSignedBy.Name = "lbValueSignedBy";
            // 
            // lbTitleSignedTime
            // 
            resources.ApplyResources(this.lbTitleSignedTime, "lbTitleSignedTime");
            this.lbTitleSignedTime.Name = "lbTitleSignedTime";
            // 
            // lbTitleSignedby
            // 
            resources.ApplyResources(this.lbTitleSignedby, "lbTitleSignedby");
            this.lbTitleSignedby.Name = "lbTitleSignedby";
            // 
            // lbValidTime
            // 
            resources.ApplyResources(this.lbValidTime, "lbValidTime");
            this.lbValidTime.Name = "lbValidTime";
            // 
            // lbStatusDescription
            // 
            resources.ApplyResources(this.lbStatusDescription, "lbStatusDescription");
            this.lbStatusDescription.Name = "lbStatusDescription";
            // 
            // panelStatus
            // 
            resources.ApplyResources(this.panelStatus, "panelStatus");
            this.panelStatus.Name = "panelStatus";
            // 
            // bnValidate
            // 
            resources.ApplyResources(this.bnValidate, "bnValidate");
            this.bnValidate.Name = "bnValidate";
            this.bnValidate.UseVisualStyleBackColor = true;
            this.bnValidate.Click += new System.EventHandler(this.bnValidate_Click);
            // 
            // tcMain
            // 
            resources.ApplyResources(this.tcMain, "tcMain");
            this.tcMain.Controls.Add(this.tabPageGeneral);
            this.tcMain.Controls.Add(this.tabPageCertificate);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            // 
            // tabPageGeneral
            // 
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Controls.Add(this.bnOpenVersion);
            this.tabPageGeneral.Controls.Add(this.panelImage);
            this.tabPageGeneral.Controls.Add(this.lbSignedVersionValue);
            this.tabPageGeneral.Controls.Add(this.lbReasonValue);
            this.tabPageGeneral.Controls.Add(this.lbCounterSignedby);
            this.tabPageGeneral.Controls.Add(this.lbCountersigns);
            this.tabPageGeneral.Controls.Add(this.lbReason);
            this.tabPageGeneral.Controls.Add(this.lbSignedVersion);
            this.tabPageGeneral.Controls.Add(this.lbSigningImage);
            this.tabPageGeneral.Controls.Add(this.llbCounterSigns);
            this.tabPageGeneral.Controls.Add(this.llbCounterSignedBy);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // bnOpenVersion
            // 
            resources.ApplyResources(this.bnOpenVersion, "bnOpenVersion");
            this.bnOpenVersion.Name = "bnOpenVersion";
            this.bnOpenVersion.UseVisualStyleBackColor = true;
            this.bnOpenVersion.Click += new System.EventHandler(this.bnOpenVersion_Click);
            // 
            // panelImage
            // 
            resources.ApplyResources(this.panelImage, "panelImage");
            this.panelImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelImage.Name = "panelImage";
            // 
            // lbSignedVersionValue
            // 
            resources.ApplyResources(this.lbSignedVersionValue, "lbSignedVersionValue");
            this.lbSignedVersionValue.Name = "lbSignedVersionValue";
            // 
            // lbReasonValue
            // 
            resources.ApplyResources(this.lbReasonValue, "lbReasonValue");
            this.lbReasonValue.Name = "lbReasonValue";
            // 
            // lbCounterSignedby
            // 
            resources.ApplyResources(this.lbCounterSignedby, "lbCounterSignedby");
            this.lbCounterSignedby.Name = "lbCounterSignedby";
            // 
            // lbCountersigns
            // 
            resources.ApplyResources(this.lbCountersigns, "lbCountersigns");
            this.lbCountersigns.Name = "lbCountersigns";
            // 
            // lbReason
            // 
            resources.ApplyResources(this.lbReason, "lbReason");
            this.lbReason.Name = "lbReason";
            // 
            // lbSignedVersion
            // 
            resources.ApplyResources(this.lbSignedVersion, "lbSignedVersion");
            this.lbSignedVersion.Name = "lbSignedVersion";
            // 
            // lbSigningImage
            // 
            resources.ApplyResources(this.lbSigningImage, "lbSigningImage");
            this.lbSigningImage.Name = "lbSigningImage";
            // 
            // llbCounterSigns
            // 
            resources.ApplyResources(this.llbCounterSigns, "llbCounterSigns");
            this.llbCounterSigns.Name = "llbCounterSigns";
            this.llbCounterSigns.SpaceClicksLink = false;
            this.llbCounterSigns.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbCounterSigns_LinkClicked);
            // 
            // llbCounterSignedBy
            // 
            resources.ApplyResources(this.llbCounterSignedBy, "llbCounterSignedBy");
            this.llbCounterSignedBy.Name = "llbCounterSignedBy";
            this.llbCounterSignedBy.SpaceClicksLink = false;
            this.llbCounterSignedBy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbCounterSignedBy_LinkClicked);
            // 
            // tabPageCertificate
            // 
            this.tabPageCertificate.Controls.Add(this.gbValidity);
            this.tabPageCertificate.Controls.Add(this.gbCertIssuedBy);
            this.tabPageCertificate.Controls.Add(this.gbCertIssuedTo);
            resources.ApplyResources(this.tabPageCertificate, "tabPageCertificate");
            this.tabPageCertificate.Name = "tabPageCertificate";
            this.tabPageCertificate.UseVisualStyleBackColor = true;
            // 
            // gbValidity
            // 
            resources.ApplyResources(this.gbValidity, "gbValidity");
            this.gbValidity.Controls.Add(this.lbThumbprintValue);
            this.gbValidity.Controls.Add(this.lbAlgoValue);
            this.gbValidity.Controls.Add(this.lbKeySizeValue);
            this.gbValidity.Controls.Add(this.lbIssuedOnValue);
            this.gbValidity.Controls.Add(this.lbExpiredOnvalue);
            this.gbValidity.Controls.Add(this.lbKeysize);
            this.gbValidity.Controls.Add(this.lbThumbprint);
            this.gbValidity.Controls.Add(this.lbAlgorithm);
            this.gbValidity.Controls.Add(this.lbExpiredOn);
            this.gbValidity.Controls.Add(this.lbIssuedOn);
            this.gbValidity.Name = "gbValidity";
            this.gbValidity.RightToLeftLayout = false;
            this.gbValidity.TabStop = false;
            // 
            // lbThumbprintValue
            // 
            resources.ApplyResources(this.lbThumbprintValue, "lbThumbprintValue");
            this.lbThumbprintValue.Name = "lbThumbprintValue";
            // 
            // lbAlgoValue
            // 
            resources.ApplyResources(this.lbAlgoValue, "lbAlgoValue");
            this.lbAlgoValue.Name = "lbAlgoValue";
            // 
            // lbKeySizeValue
            // 
            resources.ApplyResources(this.lbKeySizeValue, "lbKeySizeValue");
            this.lbKeySizeValue.Name = "lbKeySizeValue";
            // 
            // lbIssuedOnValue
            // 
            resources.ApplyResources(this.lbIssuedOnValue, "lbIssuedOnValue");
            this.lbIssuedOnValue.Name = "lbIssuedOnValue";
            // 
            // lbExpiredOnvalue
            // 
            resources.ApplyResources(this.lbExpiredOnvalue, "lbExpiredOnvalue");
            this.lbExpiredOnvalue.Name = "lbExpiredOnvalue";
            // 
            // lbKeysize
            // 
            resources.ApplyResources(this.lbKeysize, "lbKeysize");
            this.lbKeysize.Name = "lbKeysize";
            // 
            // lbThumbprint
            // 
            resources.ApplyResources(this.lbThumbprint, "lbThumbprint");
            this.lbThumbprint.Name = "lbThumbprint";
            // 
            // lbAlgorithm
            // 
            resources.ApplyResources(this.lbAlgorithm, "lbAlgorithm");
            this.lbAlgorithm.Name = "lbAlgorithm";
            // 
            // lbExpiredOn
            // 
            resources.ApplyResources(this.lbExpiredOn, "lbExpiredOn");
            this.lbExpiredOn.Name = "lbExpiredOn";
            // 
            // lbIssuedOn
            // 
            resources.ApplyResources(this.lbIssuedOn, "lbIssuedOn");
            this.lbIssuedOn.Name = "lbIssuedOn";
            // 
            // gbCertIssuedBy
            // 
            resources.ApplyResources(this.gbCertIssuedBy, "gbCertIssuedBy");
            this.gbCertIssuedBy.Controls.Add(this.lbIssuedByValue);
            this.gbCertIssuedBy.Controls.Add(this.lbIssuedBy);
            this.gbCertIssuedBy.Name = "gbCertIssuedBy";
            this.gbCertIssuedBy.RightToLeftLayout = false;
            this.gbCertIssuedBy.TabStop = false;
            // 
            // lbIssuedByValue
            // 
            resources.ApplyResources(this.lbIssuedByValue, "lbIssuedByValue");
            this.lbIssuedByValue.Name = "lbIssuedByValue";
            // 
            // lbIssuedBy
            // 
            resources.ApplyResources(this.lbIssuedBy, "lbIssuedBy");
            this.lbIssuedBy.Name = "lbIssuedBy";
            // 
            // gbCertIssuedTo
            // 
            resources.ApplyResources(this.gbCertIssuedTo, "gbCertIssuedTo");
            this.gbCertIssuedTo.Controls.Add(this.lbIssuedToValue);
            this.gbCertIssuedTo.Controls.Add(this.lbIssuedTo);
            this.gbCertIssuedTo.Name = "gbCertIssuedTo";
            this.gbCertIssuedTo.RightToLeftLayout = false;
            this.gbCertIssuedTo.TabStop = false;
            // 
            // lbIssuedToValue
            // 
            resources.ApplyResources(this.lbIssuedToValue, "lbIssuedToValue");
            this.lbIssuedToValue.Name = "lbIssuedToValue";
            // 
            // lbIssuedTo
            // 
            resources.ApplyResources(this.lbIssuedTo, "lbIssuedTo");
            this.lbIssuedTo.Name = "lbIssuedTo";
            // 
            // bnPrev
            // 
            resources.ApplyResources(this.bnPrev, "bnPrev");
            this.bnPrev.Name = "bnPrev";
            this.bnPrev.UseVisualStyleBackColor = true;
            this.bnPrev.Click += new System.EventHandler(this.bnPrev_Click);
            // 
            // bnNext
            // 
            resources.ApplyResources(this.bnNext, "bnNext");
            this.bnNext.Name = "bnNext";
            this.bnNext.UseVisualStyleBackColor = true;
            this.bnNext.Click += new System.EventHandler(this.bnNext_Click);
            // 
            // SignatureDetailsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bnNext);
            this.Controls.Add(this.bnPrev);
            this.Controls.Add(this.lbValueSignedTime);
            this.Controls.Add(this.lbValueSignedBy);
            this.Controls.Add(this.lbTitleSignedTime);
            this.Controls.Add(this.lbTitleSignedby);
            this.Controls.Add(this.lbValidTime);
            this.Controls.Add(this.lbStatusDescription);
            this.Controls.Add(this.panelStatus);
            this.Controls.Add(this.bnValidate);
            this.Controls.Add(this.tcMain);
            this.Name = "SignatureDetailsControl";
            this.tcMain.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            this.tabPageCertificate.ResumeLayout(false);
            this.gbValidity.ResumeLayout(false);
            this.gbValidity.PerformLayout();
            this.gbCertIssuedBy.ResumeLayout(false);
            this.gbCertIssuedBy.PerformLayout();
            this.gbCertIssuedTo.ResumeLayout(false);
            this.gbCertIssuedTo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
