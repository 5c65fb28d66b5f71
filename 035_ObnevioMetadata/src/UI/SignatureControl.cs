/*
 * Shows one digital signature as a WinForms user control: an image, the signer, the time it was
 * signed, the reason, and optional rows for signed version, countersigns, countersigned-by and
 * invalid status, plus an optional removal check box and a status overlay drawn near the image.
 * Setting SignatureInfo runs LoadValue, which needs Context to already supply an
 * IDigitalSignatureService. LoadValue fills the labels, sets the row flags and row Y positions,
 * picks the status image and resizes the control through GetMinimumSize. UpdateLayout and
 * OnBeforeRightToLeftAutoLayout then place the columns from those flags and positions, so the
 * signature must be loaded first. Link clicks go to the signature service or raise
 * ShowSignatureDetails, and the check box raises PendingDelete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Obnevio.Metadata.UI.Properties;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.ComponentModel;

namespace Obnevio.Metadata.UI
{
    public class SignatureControl : RtlUserControl
    {
        /// <summary>
        /// Horizontal gap used in place of the check box when it is hidden; GetMinimumSize also
        /// adds half of it (6 / 2 = 3 by integer division) to the height.
        /// </summary>
        const int BorderOffset = 6;
        /// <summary>
        /// Width reserved for the image column in size and title placement, whatever the loaded
        /// image's real width is.
        /// </summary>
        const int MaxImgWidth = 192;
        /// <summary>
        /// Height reserved for the image column; GetMinimumSize uses it as the lower bound of the
        /// control height.
        /// </summary>
        const int MaxImgHeight = 96;

        ITypeDescriptorContext context;
        ObnevioSignatureInfo signatureInfo;
        Bitmap statusImg;
        IDigitalSignatureService signatureService;
        /// <summary>
        /// Column boundary written by GetLongestTitleRightLeft: the right edge of the widest title
        /// when laying out left to right, or the left edge of the title column when right to left.
        /// Values are placed against it.
        /// </summary>
        int longestTitleRightLeft;
        /// <summary>
        /// Set by OnRightToLeftLayoutChanged and never cleared, so from then on UpdateLayout uses
        /// only its right-to-left branch.
        /// </summary>
        bool rightToLeftLayoutChanged;

        /// <summary>
        /// Row flags computed in LoadValue; each one decides whether its optional row is counted in
        /// size, boundary and placement and whether it is shown.
        /// </summary>
        bool hasSignedVersion;
        bool hasCounterSigns;
        bool hasCounterSigner;
        bool hasInvalid;

        /// <summary>
        /// Y positions of the optional rows, computed in LoadValue so a hidden row leaves no gap;
        /// only rows after a visible row move down.
        /// </summary>
        int counterSignsY;
        int counterSignerY;
        int invalidY;

        private IContainer components;
        private LfDrawingArea uxSignStatus;
        private Label uxInvalidValue;
        private CheckBox uxSelected;
        private EvsaTroLabel uxCounterSignerValue;
        private EvsaTroLabel uxCounterSignsValue;
        private PanelControl uxSignImage;
        private EvsaTroLabel uxSignedVersionValue;
        private Label uxSignedOnTitle;
        private Label uxReasonValue;
        private Label uxSignerTitle;
        private Label uxSignedOnValue;
        private Label uxInvalidTitle;
        private EvsaTroLabel uxSignerValue;
        private Label uxReasonTitle;
        private Label uxSignedVersionTitle;
        private Label uxCounterSignsTitle;
        private Label uxCounterSignerTitle;

        /// <summary>
        /// Resolved lazily from Context and cached after the first non-null result, so a later
        /// change of Context keeps the old service; while GetService returns null it is asked again
        /// on every access, and with no Context the result is null.
        /// </summary>
        private IDigitalSignatureService SignatureService
        {
            get
            {
                if (Context == null) { return null; }
                if (signatureService == null)
                {
                    signatureService = (IDigitalSignatureService)Context.GetService(typeof(IDigitalSignatureService));
                }

                return signatureService;
            }
        }

        [Browsable(false)]
        public ObnevioSignatureInfo SignatureInfo
        {
            get { return signatureInfo; }
            // Every assignment reloads the display; assigning null makes LoadValue return at once,
            // leaving the previous signature's labels on screen.
            set { signatureInfo = value; LoadValue(); }
        }

        [Browsable(false)]
        public ITypeDescriptorContext Context
        {
            get { return context; }
            set
            {
                // Only stores the new context; it does not reload, so a signature set before the
                // context stays unloaded until SignatureInfo is set again.
                if (context != value)
                {
                    context = value;
                }
            }
        }

        [Browsable(false)]
        public bool RemoveMode
        {
            // Write-only. LoadValue syncs the check box and the size and layout code reserve its
            // width only when it is visible, so set this before SignatureInfo and UpdateLayout.
            set
            {
                uxSelected.Visible = value;
            }
        }

        public SignatureControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// For isLeft false, takes the largest Left + Width + Margin.Right over the titles; for
        /// isLeft true, takes the smallest Right - Width - Margin.Left, which equals Left -
        /// Margin.Left. Signer, reason and signed-on titles always count, optional ones only when
        /// their flag is set. Example for false: signer Left 210, Width 40, margin 3 gives 253;
        /// reason Width 52 gives 265; the result 265 lets every value start after the widest title.
        /// </summary>
        private void GetLongestTitleRightLeft(bool isLeft)
        {
            if (isLeft)
            {
                longestTitleRightLeft = uxSignerTitle.Right - uxSignerTitle.Width - uxSignerTitle.Margin.Left;
                if (longestTitleRightLeft > uxReasonTitle.Right - uxReasonTitle.Width - uxReasonTitle.Margin.Left)
                {
                    longestTitleRightLeft = uxReasonTitle.Right - uxReasonTitle.Width - uxReasonTitle.Margin.Left;
                }
                if (longestTitleRightLeft > uxSignedOnTitle.Right - uxSignedOnTitle.Width - uxSignedOnTitle.Margin.Left)
                {
                    longestTitleRightLeft = uxSignedOnTitle.Right - uxSignedOnTitle.Width - uxSignedOnTitle.Margin.Left;
                }
                if (hasSignedVersion)
                {
                    if (longestTitleRightLeft > uxSignedVersionTitle.Right - uxSignedVersionTitle.Width - uxSignedVersionTitle.Margin.Left)
                    {
                        longestTitleRightLeft = uxSignedVersionTitle.Right - uxSignedVersionTitle.Width - uxSignedVersionTitle.Margin.Left;
                    }
                }
                if (hasCounterSigns)
                {
                    if (longestTitleRightLeft > uxCounterSignsTitle.Right - uxCounterSignsTitle.Width - uxCounterSignsTitle.Margin.Left)
                    {
                        longestTitleRightLeft = uxCounterSignsTitle.Right - uxCounterSignsTitle.Width - uxCounterSignsTitle.Margin.Left;
                    }
                }
                if (hasCounterSigner)
                {
                    if (longestTitleRightLeft > uxCounterSignerTitle.Right - uxCounterSignerTitle.Width - uxCounterSignerTitle.Margin.Left)
                    {
                        longestTitleRightLeft = uxCounterSignerTitle.Right - uxCounterSignerTitle.Width - uxCounterSignerTitle.Margin.Left;
                    }
                }
                if (hasInvalid)
                {
                    if (longestTitleRightLeft > uxInvalidTitle.Right - uxInvalidTitle.Width - uxInvalidTitle.Margin.Left)
                    {
                        longestTitleRightLeft = uxInvalidTitle.Right - uxInvalidTitle.Width - uxInvalidTitle.Margin.Left;
                    }
                }
            }
            else
            {
                longestTitleRightLeft = uxSignerTitle.Left + uxSignerTitle.Width + uxSignerTitle.Margin.Right;
                if (longestTitleRightLeft < uxReasonTitle.Left + uxReasonTitle.Width + uxReasonTitle.Margin.Right)
                {
                    longestTitleRightLeft = uxReasonTitle.Left + uxReasonTitle.Width + uxReasonTitle.Margin.Right;
                }
                if (longestTitleRightLeft < uxSignedOnTitle.Left + uxSignedOnTitle.Width + uxSignedOnTitle.Margin.Right)
                {
                    longestTitleRightLeft = uxSignedOnTitle.Left + uxSignedOnTitle.Width + uxSignedOnTitle.Margin.Right;
                }
                if (hasSignedVersion)
                {
                    if (longestTitleRightLeft < uxSignedVersionTitle.Left + uxSignedVersionTitle.Width + uxSignedVersionTitle.Margin.Right)
                    {
                        longestTitleRightLeft = uxSignedVersionTitle.Left + uxSignedVersionTitle.Width + uxSignedVersionTitle.Margin.Right;
                    }
                }
                if (hasCounterSigns)
                {
                    if (longestTitleRightLeft < uxCounterSignsTitle.Left + uxCounterSignsTitle.Width + uxCounterSignsTitle.Margin.Right)
                    {
                        longestTitleRightLeft = uxCounterSignsTitle.Left + uxCounterSignsTitle.Width + uxCounterSignsTitle.Margin.Right;
                    }
                }
                if (hasCounterSigner)
                {
                    if (longestTitleRightLeft < uxCounterSignerTitle.Left + uxCounterSignerTitle.Width + uxCounterSignerTitle.Margin.Right)
                    {
                        longestTitleRightLeft = uxCounterSignerTitle.Left + uxCounterSignerTitle.Width + uxCounterSignerTitle.Margin.Right;
                    }
                }
                if (hasInvalid)
                {
                    if (longestTitleRightLeft < uxInvalidTitle.Left + uxInvalidTitle.Width + uxInvalidTitle.Margin.Right)
                    {
                        longestTitleRightLeft = uxInvalidTitle.Left + uxInvalidTitle.Width + uxInvalidTitle.Margin.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the minimum size of the control given the current configuration, required to view the
        /// image and respective signature fields.
        /// </summary>
        /// <returns>The minimum size of the contol as a System.Drawing.Size.</returns>
        private Size GetMinimumSize()
        {
            // Image column: reserved image height plus its margins, and reserved width plus the
            // check box when shown.
            int heightTitle = MaxImgHeight + uxSignImage.Margin.Vertical;
            int widthTitle = (uxSelected.Visible ? uxSelected.Width + uxSelected.Margin.Horizontal : 0) + MaxImgWidth + uxSignImage.Margin.Horizontal;

            // Titles stack vertically, so their heights add up while the width is the largest
            // title width; values share rows with titles, so only their widest width counts.
            int heightValue = uxSignerTitle.Height + uxSignerTitle.Margin.Vertical;
            int widthValue = uxSignerTitle.Width + uxSignerTitle.Margin.Horizontal;
            heightValue += uxSignedOnTitle.Height + uxSignedOnTitle.Margin.Vertical;
            widthValue = widthValue < uxSignedOnTitle.Width + uxSignedOnTitle.Margin.Horizontal ? uxSignedOnTitle.Width + uxSignedOnTitle.Margin.Horizontal : widthValue;
            heightValue += uxReasonTitle.Height + uxReasonTitle.Margin.Vertical;
            widthValue = widthValue < uxReasonTitle.Width + uxReasonTitle.Margin.Horizontal ? uxReasonTitle.Width + uxReasonTitle.Margin.Horizontal : widthValue;

            if (hasSignedVersion)
            {
                heightValue += uxSignedVersionTitle.Height + uxSignedVersionTitle.Margin.Vertical;
                widthValue = widthValue < uxSignedVersionTitle.Width + uxSignedVersionTitle.Margin.Horizontal ? uxSignedVersionTitle.Width + uxSignedVersionTitle.Margin.Horizontal : widthValue;
            }

            if (hasCounterSigns)
            {
                heightValue += uxCounterSignsTitle.Height + uxCounterSignsTitle.Margin.Vertical;
                widthValue = widthValue < uxCounterSignsTitle.Width + uxCounterSignsTitle.Margin.Horizontal ? uxCounterSignsTitle.Width + uxCounterSignsTitle.Margin.Horizontal : widthValue;
            }

            if (hasCounterSigner)
            {
                heightValue += uxCounterSignerTitle.Height + uxCounterSignerTitle.Margin.Vertical;
                widthValue = widthValue < uxCounterSignerTitle.Width + uxCounterSignerTitle.Margin.Horizontal ? uxCounterSignerTitle.Width + uxCounterSignerTitle.Margin.Horizontal : widthValue;
            }

            if (hasInvalid)
            {
                heightValue += uxInvalidTitle.Height + uxInvalidTitle.Margin.Vertical;
                widthValue = widthValue < uxInvalidTitle.Width + uxInvalidTitle.Margin.Horizontal ? uxInvalidTitle.Width + uxInvalidTitle.Margin.Horizontal : widthValue;
            }

            int widthValueControls = uxSignerValue.Width + uxSignerValue.Margin.Horizontal;
            widthValueControls = widthValueControls < uxSignedOnValue.Width + uxSignedOnValue.Margin.Horizontal ? uxSignedOnValue.Width + uxSignedOnValue.Margin.Horizontal : widthValueControls;
            widthValueControls = widthValueControls < uxReasonValue.Width + uxReasonValue.Margin.Horizontal ? uxReasonValue.Width + uxReasonValue.Margin.Horizontal : widthValueControls;
            if (hasSignedVersion)
            {
                widthValueControls = widthValueControls < uxSignedVersionValue.Width + uxSignedVersionValue.Margin.Horizontal ? uxSignedVersionValue.Width + uxSignedVersionValue.Margin.Horizontal : widthValueControls;
            }

            if (hasCounterSigns)
            {
                widthValueControls = widthValueControls < uxCounterSignsValue.Width + uxCounterSignsValue.Margin.Horizontal ? uxCounterSignsValue.Width + uxCounterSignsValue.Margin.Horizontal : widthValueControls;
            }

            if (hasCounterSigner)
            {
                widthValueControls = widthValueControls < uxCounterSignerValue.Width + uxCounterSignerValue.Margin.Horizontal ? uxCounterSignerValue.Width + uxCounterSignerValue.Margin.Horizontal : widthValueControls;
            }

            if (hasInvalid)
            {
                widthValueControls = widthValueControls < uxInvalidValue.Width + uxInvalidValue.Margin.Horizontal ? uxInvalidValue.Width + uxInvalidValue.Margin.Horizontal : widthValueControls;
            }

            // Adds a quarter of the overlay width, the amount by which UpdateLayout lets the
            // overlay stick out below the image. Example: a 32-pixel-wide overlay adds 8.
            if (statusImg != null)
            {
                heightTitle += statusImg.Width >> 2;
            }

            // Total width is image column plus widest title plus widest value. Example height: 96
            // + 6 margin + 8 overlay = 110 beats three 19-pixel rows (57), so the result height is
            // 110 + 3 = 113.
            int width = widthTitle + widthValue + widthValueControls;
            if (heightTitle < heightValue)
            {
                heightTitle = heightValue;
            }

            return new Size(width, heightTitle + BorderOffset / 2);
        }

        /// <summary>
        /// Populates link labels to represent the signatures that have been countersigned
        /// </summary>
        private void PopulateCounterSigns(List<ObnevioSignatureInfo> sigs)
        {
            // Joins the names with ";" into one link label and adds a link over each name's span.
            // Example: names "A" and "Bob" give text "A;Bob" with links (0,1) and (2,3). Each link
            // carries the whole list and its own index for the details view; DisplayOption keeps
            // its default. An empty list leaves empty text with no links.
            LinkLabel.LinkCollection lbCS = uxCounterSignsValue.Links;
            lbCS.Clear();
            StringBuilder sb = new StringBuilder();
            for (int ii = 0; ii < sigs.Count; ii++)
            {
                ObnevioSignatureInfo sig = sigs[ii];
                if (sb.Length != 0) { sb.Append(";"); }

                LinkLabel.Link l = new LinkLabel.Link(sb.Length, sig.Name.Length);
                l.LinkData = new ObnevioSigDetails()
                {
                    SelectedIndex = ii,
                    Signatures = sigs
                };
                lbCS.Add(l);
                sb.Append(sig.Name);
            }
            uxCounterSignsValue.Text = sb.ToString();
        }

        /// <summary>
        /// Populates link labels to represent the signatures that have been countersigned (by these signatures)
        /// </summary>
        private void PopulateCounterSignedBy(List<ObnevioSignatureInfo> sigs)
        {
            // Same span building as PopulateCounterSigns, but each link's details ask for the
            // CountersignedBy display option.
            LinkLabel.LinkCollection lbCS = uxCounterSignerValue.Links;
            lbCS.Clear();
            StringBuilder sb = new StringBuilder();
            for (int ii = 0; ii < sigs.Count; ii++)
            {
                ObnevioSignatureInfo sig = sigs[ii];
                if (sb.Length != 0) { sb.Append(";"); }

                LinkLabel.Link l = new LinkLabel.Link(sb.Length, sig.Name.Length);
                l.LinkData = new ObnevioSigDetails()
                {
                    SelectedIndex = ii,
                    Signatures = sigs,
                    DisplayOption = SignatureDetailsDisplayOptions.CountersignedBy
                };
                lbCS.Add(l);
                sb.Append(sig.Name);
            }
            uxCounterSignerValue.Text = sb.ToString();
        }

        private void llbSignedBy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Does nothing when no handler is attached or no signature is loaded.
            if (ShowSignatureDetails != null && signatureInfo != null)
            {
                ShowSignatureDetails(new ShowSignatureEventArgs(signatureInfo));
            }
        }

        private void cbSelected_CheckedChanged(object sender, EventArgs e)
        {
            // With no PendingDelete handler nothing happens, so DeletePending is not updated
            // either; the flag is written before the event so handlers see the new state.
            if (PendingDelete != null)
            {
                if (signatureInfo != null)
                {
                    signatureInfo.DeletePending = uxSelected.Checked;
                }
                PendingDelete(EventArgs.Empty);
            }
        }

        private void panelStatus_OnDraw(object sender, PaintEventArgs e)
        {
            // Draws at the drawing area's origin; UpdateLayout sizes the area to the image, so the
            // whole image fits.
            if (statusImg != null)
            {
                e.Graphics.DrawImage(statusImg, new Point(0, 0));
            }
        }

        private void llbCountersigns_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (SignatureService != null)
            {
                // LinkData is the details object built in PopulateCounterSigns; the as-cast gives
                // null for any other link data, and that null is passed on as is.
                ObnevioSigDetails details = e.Link.LinkData as ObnevioSigDetails;
                SignatureService.ShowSignatureDetails(details);
            }
        }

        private void llbCountersignedBy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (SignatureService != null)
            {
                // Link data comes from PopulateCounterSignedBy, so the details carry the
                // CountersignedBy display option.
                ObnevioSigDetails details = e.Link.LinkData as ObnevioSigDetails;
                SignatureService.ShowSignatureDetails(details);
            }
        }

        private void llbVersion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the version number that LoadValue shows as link text.
            if (SignatureService != null && signatureInfo != null)
            {
                SignatureService.OpenVersion(signatureInfo.VersionNumber);
            }
        }

        private void LoadValue()
        {
            // Without a service or a signature nothing is refreshed, which is why Context must be
            // set before SignatureInfo.
            if (SignatureService == null) { return; }
            if (signatureInfo == null) { return; }

            if (uxSelected.Visible)
            {
                uxSelected.Enabled = signatureInfo.Deletable;
                // The handler is detached while Checked is synced so that loading neither raises
                // PendingDelete nor rewrites DeletePending; a non-deletable signature is forced
                // unchecked and disabled.
                uxSelected.CheckedChanged -= cbSelected_CheckedChanged;
                if (signatureInfo.Deletable)
                {
                    uxSelected.Checked = signatureInfo.DeletePending;
                }
                else
                {
                    uxSelected.Checked = false;
                }
                uxSelected.CheckedChanged += cbSelected_CheckedChanged;
            }

            Image img = signatureInfo.GetImage();
            // A null image keeps the previous image and panel size.
            if (img != null)
            {
                uxSignImage.Size = img.Size;
                uxSignImage.BackgroundImage = img;
            }

            // A version number of zero or less hides the version row.
            hasSignedVersion = signatureInfo.VersionNumber > 0;
            hasCounterSigns = signatureInfo.HasCountersigns();
            hasCounterSigner = signatureInfo.HasCountersigned();
            // Unknown status counts neither as valid nor invalid: it shows no invalid row and,
            // below, no status image.
            hasInvalid = signatureInfo.Status != ObnevioVerificationStatus.SIGNATURE_STATUS_VALID &&
                signatureInfo.Status != ObnevioVerificationStatus.SIGNATURE_STATUS_UNKNOWN;

            uxSignerValue.Text = signatureInfo.Name;
            uxSignedOnValue.Text = signatureInfo.GetTimeStampAsString();
            uxReasonValue.Text = signatureInfo.Reason;

            // All three positions restart from the version row on each load so repeated loads
            // don't keep adding offsets. Example: version row at Y 60, row height 13 plus vertical
            // margin 6, version shown: the countersigns row moves to 79.
            counterSignsY = counterSignerY = invalidY = uxSignedVersionTitle.Location.Y;

            if (hasSignedVersion)
            {
                int totalContentHeight;
                uxSignedVersionValue.Text = signatureInfo.VersionNumber.ToString();
                totalContentHeight = uxSignedVersionTitle.Height + uxSignedVersionTitle.Margin.Vertical;
                counterSignsY += totalContentHeight;
                counterSignerY += totalContentHeight;
                invalidY += totalContentHeight;
            }

            if (hasCounterSigns)
            {
                int totalContentHeight;
                // The service turns the stored countersign references into signature objects
                // before the links are built.
                PopulateCounterSigns(SignatureService.LoadSignatures(signatureInfo.Countersigns));

                totalContentHeight = uxCounterSignsTitle.Height + uxCounterSignsTitle.Margin.Vertical;
                counterSignerY += totalContentHeight;
                invalidY += totalContentHeight;
            }

            if (hasCounterSigner)
            {
                int totalContentHeight;
                PopulateCounterSignedBy(SignatureService.LoadSignatures(signatureInfo.Countersigned));

                totalContentHeight = uxCounterSignerTitle.Height + uxCounterSignerTitle.Margin.Vertical;
                invalidY += totalContentHeight;
            }

            if (hasInvalid)
            {
                uxInvalidValue.Text = signatureInfo.GetStatusString();
            }

            // Titles and values are shown or hidden together so a row never shows a title without
            // its value.
            uxSignedVersionTitle.Visible = uxSignedVersionValue.Visible = hasSignedVersion;
            uxCounterSignsTitle.Visible = uxCounterSignsValue.Visible = hasCounterSigns;
            uxCounterSignerTitle.Visible = uxCounterSignerValue.Visible = hasCounterSigner;
            uxInvalidTitle.Visible = uxInvalidValue.Visible = hasInvalid;

            // The status image must be chosen before GetMinimumSize, since its width adds to the
            // height.
            if (signatureInfo.Status == ObnevioVerificationStatus.SIGNATURE_STATUS_VALID)
            {
                statusImg = Resources.SigValid;
            }
            else if (signatureInfo.Status != ObnevioVerificationStatus.SIGNATURE_STATUS_UNKNOWN)
            {
                statusImg = Resources.SigInvalid;
            }
            else
            {
                statusImg = null;
            }

            // Only resizes; controls are positioned later by UpdateLayout.
            Size = GetMinimumSize();
        }

        /// <summary>
        /// Called just before right-to-left auto-layout is performed.
        /// </summary>
        protected override void OnBeforeRightToLeftAutoLayout()
        {
            // Places the value controls after the widest title and moves the optional titles and
            // values to their computed rows before the base right-to-left auto-layout runs.
            GetLongestTitleRightLeft(isLeft: false);

            uxSignerValue.Left = longestTitleRightLeft + uxSignerValue.Margin.Left;
            uxSignedOnValue.Left = longestTitleRightLeft + uxSignedOnValue.Margin.Left;
            uxReasonValue.Left = longestTitleRightLeft + uxReasonValue.Margin.Left;
            if (hasSignedVersion)
            {
                uxSignedVersionValue.Left = longestTitleRightLeft + uxSignedVersionValue.Margin.Left;
            }

            if (hasCounterSigns)
            {
                uxCounterSignsTitle.Top = counterSignsY;
                uxCounterSignsValue.Location = new Point(longestTitleRightLeft + uxCounterSignsValue.Margin.Left, counterSignsY);
            }

            if (hasCounterSigner)
            {
                uxCounterSignerTitle.Top = counterSignerY;
                uxCounterSignerValue.Location = new Point(longestTitleRightLeft + uxCounterSignerValue.Margin.Left, counterSignerY);
            }

            if (hasInvalid)
            {
                uxInvalidTitle.Top = invalidY;
                uxInvalidValue.Location = new Point(longestTitleRightLeft + uxInvalidValue.Margin.Left, invalidY);
            }

            base.OnBeforeRightToLeftAutoLayout();
        }

        /// <summary>
        /// Called when the value of the RightToLeftLayout property changes.
        /// </summary>
        protected override void OnRightToLeftLayoutChanged()
        {
            // The flag stays set for the life of the control, switching UpdateLayout permanently
            // to its right-to-left branch.
            rightToLeftLayoutChanged = true;

            base.OnRightToLeftLayoutChanged();
        }

        /// <summary>
        /// Lays out the signature fields for the current right-to-left settings.
        /// </summary>
        public void UpdateLayout()
        {
            // Left-to-right branch: measures from the left edge. Example: check box hidden, image
            // margins 3 and 3: image Left = 6 + 3 = 9 and titles start after 9 + 192 + 3 = 204,
            // plus each title's left margin.
            if (!rightToLeftLayoutChanged)
            {
                int widthToNextControl = uxSelected.Visible ? uxSelected.Width + uxSelected.Margin.Horizontal : BorderOffset;

                uxSignImage.Left = widthToNextControl + uxSignImage.Margin.Left;

                widthToNextControl = uxSignImage.Left + MaxImgWidth + uxSignImage.Margin.Right;

                uxSignerTitle.Left = widthToNextControl + uxSignerTitle.Margin.Left;
                uxSignedOnTitle.Left = widthToNextControl + uxSignedOnTitle.Margin.Left;
                uxReasonTitle.Left = widthToNextControl + uxReasonTitle.Margin.Left;
                if (hasSignedVersion)
                {
                    uxSignedVersionTitle.Left = widthToNextControl + uxSignedVersionTitle.Margin.Left;
                }
                if (hasCounterSigns)
                {
                    uxCounterSignsTitle.Location = new Point(widthToNextControl + uxCounterSignsTitle.Margin.Left, counterSignsY);
                }
                if (hasCounterSigner)
                {
                    uxCounterSignerTitle.Location = new Point(widthToNextControl + uxCounterSignerTitle.Margin.Left, counterSignerY);
                }
                if (hasInvalid)
                {
                    uxInvalidTitle.Location = new Point(widthToNextControl + uxInvalidTitle.Margin.Left, invalidY);
                }

                // Boundary is taken only after the titles have moved, since it reads their
                // positions.
                GetLongestTitleRightLeft(isLeft: false);

                uxSignerValue.Left = longestTitleRightLeft + uxSignerValue.Margin.Left;
                uxSignedOnValue.Left = longestTitleRightLeft + uxSignedOnValue.Margin.Left;
                uxReasonValue.Left = longestTitleRightLeft + uxReasonValue.Margin.Left;
                if (hasSignedVersion)
                {
                    uxSignedVersionValue.Left = longestTitleRightLeft + uxSignedVersionValue.Margin.Left;
                }

                if (hasCounterSigns)
                {
                    uxCounterSignsValue.Location = new Point(longestTitleRightLeft + uxCounterSignsValue.Margin.Left, counterSignsY);
                }

                if (hasCounterSigner)
                {
                    uxCounterSignerValue.Location = new Point(longestTitleRightLeft + uxCounterSignerValue.Margin.Left, counterSignerY);
                }

                if (hasInvalid)
                {
                    uxInvalidValue.Location = new Point(longestTitleRightLeft + uxInvalidValue.Margin.Left, invalidY);
                }

                if (statusImg != null)
                {
                    // Here x holds the image's bottom edge and y the overlay's left edge. The
                    // overlay sits a quarter of its width to the left of the image and that same
                    // amount below its bottom. Example: 32x32 overlay, image top 5 and height 96:
                    // bottom 101, overlay top 101 - 32 + 8 = 77, so it ends at 109.
                    int offset = statusImg.Width >> 2;
                    int x = uxSignImage.Top + uxSignImage.Size.Height;
                    int y = uxSignImage.Left - offset;
                    int h = x - statusImg.Height + offset;

                    uxSignStatus.Location = new Point(y, h);
                    uxSignStatus.Size = statusImg.Size;
                    uxSignStatus.Visible = true;
                    uxSignStatus.Invalidate();
                }
                else
                {
                    uxSignStatus.Visible = false;
                }
            }
            else
            {
                // Right-to-left branch: positions are measured from the right edge using Width;
                // when RightToLeft is not Yes this branch moves nothing.
                if (RightToLeft == RightToLeft.Yes)
                {
                    // get the width taken by the selection check box at the right edge
                    int selectedWidth = uxSelected.Visible ? uxSelected.Width + uxSelected.Margin.Horizontal : BorderOffset;
                    // The image is right-aligned using its actual width, while the titles below
                    // use the reserved MaxImgWidth.
                    int widthFromEdge = selectedWidth + uxSignImage.Width + uxSignImage.Margin.Right;
                    uxSignImage.Left = Width - widthFromEdge;

                    // get the total widths of all controls to the right of the titles
                    int titlesFromEdge = selectedWidth + MaxImgWidth + uxSignImage.Margin.Horizontal;
                    // Each title ends at the same distance from the right edge. Example: Width
                    // 600, check box hidden, image margins 3 and 3: offset 204; a title 40 wide
                    // with right margin 3 gets Left 600 - 247 = 353.
                    widthFromEdge = titlesFromEdge + uxSignerTitle.Width + uxSignerTitle.Margin.Right;
                    uxSignerTitle.Left = Width - widthFromEdge;
                    widthFromEdge = titlesFromEdge + uxSignedOnTitle.Width + uxSignedOnTitle.Margin.Right;
                    uxSignedOnTitle.Left = Width - widthFromEdge;
                    widthFromEdge = titlesFromEdge + uxReasonTitle.Width + uxReasonTitle.Margin.Right;
                    uxReasonTitle.Left = Width - widthFromEdge;
                    if (hasSignedVersion)
                    {
                        widthFromEdge = titlesFromEdge + uxSignedVersionTitle.Width + uxSignedVersionTitle.Margin.Right;
                        uxSignedVersionTitle.Left = Width - widthFromEdge;
                    }
                    if (hasCounterSigns)
                    {
                        widthFromEdge = titlesFromEdge + uxCounterSignsTitle.Width + uxCounterSignsTitle.Margin.Right;
                        uxCounterSignsTitle.Location = new Point(Width - widthFromEdge, counterSignsY);
                    }
                    if (hasCounterSigner)
                    {
                        widthFromEdge = titlesFromEdge + uxCounterSignerTitle.Width + uxCounterSignerTitle.Margin.Right;
                        uxCounterSignerTitle.Location = new Point(Width - widthFromEdge, counterSignerY);
                    }
                    if (hasInvalid)
                    {
                        widthFromEdge = titlesFromEdge + uxInvalidTitle.Width + uxInvalidTitle.Margin.Right;
                        uxInvalidTitle.Location = new Point(Width - widthFromEdge, invalidY);
                    }

                    // With isLeft true the boundary is the leftmost title edge minus its left
                    // margin, and each value is right-aligned to it by subtracting its own width
                    // and right margin.
                    GetLongestTitleRightLeft(true);

                    uxSignerValue.Left = longestTitleRightLeft - uxSignerValue.Width - uxSignerValue.Margin.Right;
                    uxSignedOnValue.Left = longestTitleRightLeft - uxSignedOnValue.Width - uxSignedOnValue.Margin.Right;
                    uxReasonValue.Left = longestTitleRightLeft - uxReasonValue.Width - uxReasonValue.Margin.Right;
                    if (hasSignedVersion)
                    {
                        uxSignedVersionValue.Left = longestTitleRightLeft - uxSignedVersionValue.Width - uxSignedVersionValue.Margin.Right;
                    }

                    if (hasCounterSigns)
                    {
                        uxCounterSignsValue.Location = new Point(longestTitleRightLeft - uxCounterSignsValue.Width - uxCounterSignsValue.Margin.Right, counterSignsY);
                    }

                    if (hasCounterSigner)
                    {
                        uxCounterSignerValue.Location = new Point(longestTitleRightLeft - uxCounterSignerValue.Width - uxCounterSignerValue.Margin.Right, counterSignerY);
                    }

                    if (hasInvalid)
                    {
                        uxInvalidValue.Location = new Point(longestTitleRightLeft - uxInvalidValue.Width - uxInvalidValue.Margin.Right, invalidY);
                    }

                    if (statusImg != null)
                    {
                        // Same overlay placement as the left-to-right branch, relative to the
                        // image's new left edge.
                        int offset = statusImg.Width >> 2;
                        int x = uxSignImage.Top + uxSignImage.Size.Height;
                        int y = uxSignImage.Left - offset;
                        int h = x - statusImg.Height + offset;

                        uxSignStatus.Location = new Point(y, h);
                        uxSignStatus.Size = statusImg.Size;
                        uxSignStatus.Visible = true;
                        uxSignStatus.Invalidate();
                    }
                    else
                    {
                        uxSignStatus.Visible = false;
                    }
                }
            }
        }

        #region signature events
        /// <summary>
        /// Raised when the signer link is clicked, carrying the loaded signature.
        /// </summary>
        public event ShowSignatureHandler ShowSignatureDetails;

        /// <summary>
        /// Raised after the check box changes and DeletePending has been written.
        /// </summary>
        public event PendingDeleteSignatureHandler PendingDelete;
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container only when it exists and disposal is explicit.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Creates the child controls, applies their position, size and text from the control's
        /// resources by name, wires the click, draw and check handlers and adds every control, all
        /// inside one suspended layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SignatureControl));
            uxSignStatus = new LfDrawingArea();
            uxInvalidValue = new Label();
            uxSelected = new CheckBox();
            uxCounterSignerValue = new EvsaTroLabel();
            uxCounterSignsValue = new EvsaTroLabel();
            uxSignImage = new PanelControl();
            uxSignedVersionValue = new EvsaTroLabel();
            uxSignedOnTitle = new Label();
            uxReasonValue = new Label();
            uxSignerTitle = new Label();
            uxSignedOnValue = new Label();
            uxInvalidTitle = new Label();
            uxSignerValue = new EvsaTroLabel();
            uxReasonTitle = new Label();
            uxSignedVersionTitle = new Label();
            uxCounterSignsTitle = new Label();
            uxCounterSignerTitle = new Label();
            SuspendLayout();
            //
            // uxSignStatus
            //
            resources.ApplyResources(uxSignStatus, "uxSignStatus");
            uxSignStatus.Name = "uxSignStatus";
            uxSignStatus.OnDraw += new PaintEventHandler(panelStatus_OnDraw);
            //
            // uxInvalidValue
            //
            resources.ApplyResources(uxInvalidValue, "uxInvalidValue");
            uxInvalidValue.ForeColor = Color.Salmon;
            uxInvalidValue.Name = "uxInvalidValue";
            //
            // uxSelected
            //
            resources.ApplyResources(uxSelected, "uxSelected");
            uxSelected.Name = "uxSelected";
            uxSelected.UseVisualStyleBackColor = true;
            uxSelected.CheckedChanged += new EventHandler(cbSelected_CheckedChanged);
            //
            // uxCounterSignerValue
            //
            resources.ApplyResources(uxCounterSignerValue, "uxCounterSignerValue");
            uxCounterSignerValue.Name = "uxCounterSignerValue";
            uxCounterSignerValue.SpaceClicksLink = false;
            uxCounterSignerValue.LinkClicked += new LinkLabelLinkClickedEventHandler(llbCountersignedBy_LinkClicked);
            //
            // uxCounterSignsValue
            //
            resources.ApplyResources(uxCounterSignsValue, "uxCounterSignsValue");
            uxCounterSignsValue.Name = "uxCounterSignsValue";
            uxCounterSignsValue.SpaceClicksLink = false;
            uxCounterSignsValue.LinkClicked += new LinkLabelLinkClickedEventHandler(llbCountersigns_LinkClicked);
            //
            // uxSignImage
            //
            resources.ApplyResources(uxSignImage, "uxSignImage");
            uxSignImage.BorderStyle = BorderStyle.FixedSingle;
            uxSignImage.Control = null;
            uxSignImage.Name = "uxSignImage";
            //
            // uxSignedVersionValue
            //
            resources.ApplyResources(uxSignedVersionValue, "uxSignedVersionValue");
            uxSignedVersionValue.Name = "uxSignedVersionValue";
            uxSignedVersionValue.SpaceClicksLink = false;
            uxSignedVersionValue.LinkClicked += new LinkLabelLinkClickedEventHandler(llbVersion_LinkClicked);
            //
            // uxSignedOnTitle
            //
            resources.ApplyResources(uxSignedOnTitle, "uxSignedOnTitle");
            uxSignedOnTitle.Name = "uxSignedOnTitle";
            //
            // uxReasonValue
            //
            resources.ApplyResources(uxReasonValue, "uxReasonValue");
            uxReasonValue.Name = "uxReasonValue";
            //
            // uxSignerTitle
            //
            resources.ApplyResources(uxSignerTitle, "uxSignerTitle");
            uxSignerTitle.Name = "uxSignerTitle";
            //
            // uxSignedOnValue
            //
            resources.ApplyResources(uxSignedOnValue, "uxSignedOnValue");
            uxSignedOnValue.Name = "uxSignedOnValue";
            //
            // uxInvalidTitle
            //
            resources.ApplyResources(uxInvalidTitle, "uxInvalidTitle");
            uxInvalidTitle.Name = "uxInvalidTitle";
            //
            // uxSignerValue
            //
            resources.ApplyResources(uxSignerValue, "uxSignerValue");
            uxSignerValue.Name = "uxSignerValue";
            uxSignerValue.SpaceClicksLink = false;
            uxSignerValue.LinkClicked += new LinkLabelLinkClickedEventHandler(llbSignedBy_LinkClicked);
            //
            // uxReasonTitle
            //
            resources.ApplyResources(uxReasonTitle, "uxReasonTitle");
            uxReasonTitle.Name = "uxReasonTitle";
            //
            // uxSignedVersionTitle
            //
            resources.ApplyResources(uxSignedVersionTitle, "uxSignedVersionTitle");
            uxSignedVersionTitle.Name = "uxSignedVersionTitle";
            //
            // uxCounterSignsTitle
            //
            resources.ApplyResources(uxCounterSignsTitle, "uxCounterSignsTitle");
            uxCounterSignsTitle.Name = "uxCounterSignsTitle";
            //
            // uxCounterSignerTitle
            //
            resources.ApplyResources(uxCounterSignerTitle, "uxCounterSignerTitle");
            uxCounterSignerTitle.Name = "uxCounterSignerTitle";
            //
            // SignatureControl
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(uxSignStatus);
            Controls.Add(uxInvalidValue);
            Controls.Add(uxSelected);
            Controls.Add(uxCounterSignerValue);
            Controls.Add(uxCounterSignsValue);
            Controls.Add(uxSignImage);
            Controls.Add(uxSignedVersionValue);
            Controls.Add(uxSignedOnTitle);
            Controls.Add(uxReasonValue);
            Controls.Add(uxSignerTitle);
            Controls.Add(uxSignedOnValue);
            Controls.Add(uxInvalidTitle);
            Controls.Add(uxSignerValue);
            Controls.Add(uxReasonTitle);
            Controls.Add(uxSignedVersionTitle);
            Controls.Add(uxCounterSignsTitle);
            Controls.Add(uxCounterSignerTitle);
            Name = "SignatureControl";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
