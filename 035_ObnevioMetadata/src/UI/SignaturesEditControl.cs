/*
 * Hosts the signatures category of a metadata edit panel: a scrollable list of digital signatures
 * with buttons to sign, validate and remove them. Signature work goes through an
 * IDigitalSignatureService fetched from Context. Each action handler sets opType, calls LoadValue,
 * then puts opType back to None. LoadValue hands opType and the remove-mode flag to the embedded
 * SignaturesControl, then reads its counts to show, hide or enable buttons, size the list panel
 * and update Category. Removal takes two steps: one button enters remove mode, where signatures
 * are marked, and another deletes the marked ones.
 */
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI.EditPanel;
using Obnevio.Metadata.UI.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    public class SignaturesEditControl : MetadataEditPanelControlBase, ICustomCategoryControl
    {
        /// <summary>
        /// Pixel gaps subtracted from the panel width when UpdateSignaturesLayout right-aligns
        /// uxSignaturesValue in right-to-left layout.
        /// </summary>
        private const int PanelOffset = 4;
        private const int VScrollbarWidth = 17;

        /// <summary>
        /// Passed to uxSignaturesValue.LoadValue to say which action caused the reload; the
        /// handlers hold it at a non-None value only for the length of that call.
        /// </summary>
        public enum OperationType
        {
            None,
            CancelRemove,
            Remove,
            RemoveAll,
            RemovePending,
            TriggerRemove,
            Sign,
            Validate
        }

        /// <summary>
        /// True during the mark-and-remove step; LoadValue reads it to swap the sign/validate
        /// buttons for the remove/cancel/select-all set.
        /// </summary>
        private bool removeMode = false;
        /// <summary>
        /// Set on the first right-to-left layout change and never cleared; until then
        /// UpdateSignaturesLayout leaves positions alone.
        /// </summary>
        private bool rightToLeftLayoutChanged = false;

        private IDigitalSignatureService signatureService = null;
        private OperationType opType = OperationType.None;
        private Point scrollPos;

        private IContainer components = null;
        private SharpButton uxSign;
        private SharpButton uxValidate;
        private SharpButton uxStartRemove;
        private CheckBox uxSelectAll;
        private SharpButton uxRemove;
        private SharpButton uxCancelRemove;
        private Panel uxSignatures;
        private Label uxValidationMessage;
        private SplitButton uxValidateVersion;
        private SignaturesControl uxSignaturesValue;

        public event EventHandler CategoryChanged;

        /// <summary>
        /// Title shown for the category; LoadValue swaps it for a form carrying the signature count
        /// once any signatures exist.
        /// </summary>
        private string category = Resources.Category_Signatures;
        /// <summary>
        /// True until the constructor finishes, so resize events raised inside InitializeComponent
        /// skip UpdateSignaturesLayout.
        /// </summary>
        private bool suspendLayout = true;
        private List<Control> rightToLeftAutoLayoutIgnoreList = new List<Control>();

        /// <summary>
        /// Resolved from Context on first use and cached. A null result is not cached, so the
        /// lookup repeats on the next access, and every caller returns early on null.
        /// </summary>
        private IDigitalSignatureService SignatureService
        {
            get
            {
                if (signatureService == null)
                {
                    signatureService = (IDigitalSignatureService)Context.GetService(typeof(IDigitalSignatureService));
                }
                return signatureService;
            }
        }

        private int VersionNumber
        {
            get
            {
                return uxSignaturesValue.VersionNumber;
            }
        }

        /// <summary>
        /// The constructor puts uxSignatures in this list; UpdateSignaturesLayout places its child
        /// by hand when right-to-left is on.
        /// </summary>
        protected override ICollection<Control> RightToLeftAutoLayoutIgnoreList
        {
            get { return rightToLeftAutoLayoutIgnoreList; }
        }

        [Browsable(false)]
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(ObnevioSignatures);
            }
        }

        public override object Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // A value that is not ObnevioSignatures is passed on as null. base.Value then
                // takes what uxSignaturesValue holds, not the raw argument.
                uxSignaturesValue.Signatures = value as ObnevioSignatures;
                base.Value = uxSignaturesValue.Signatures;
            }
        }

        [Browsable(false)]
        public string Category
        {
            get { return category; }
            // Raises CategoryChanged only when the text actually differs, so repeated LoadValue
            // calls with an unchanged count raise nothing.
            private set
            {
                if (!string.Equals(value, category))
                {
                    category = value;
                    if (CategoryChanged != null)
                    {
                        CategoryChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public SignaturesEditControl()
        {
            InitializeComponent();

            DoubleBuffered = true;
            rightToLeftAutoLayoutIgnoreList.Add(uxSignatures);
            // Subscribed after InitializeComponent, so each change in the child's
            // marked-for-removal count reloads the view with RemovePending.
            uxSignaturesValue.RemoveCountChanged += uxSignaturesValue_RemoveCountChanged;
            suspendLayout = false;
        }

        private void ChangeMode(bool remove)
        {
            removeMode = remove;
        }

        /// <summary>
        /// RemovePending makes LoadValue wrap its work in SuspendLayout/ResumeLayout, batching the
        /// button and label changes caused by one checkbox click.
        /// </summary>
        private void uxSignaturesValue_RemoveCountChanged(object sender, EventArgs e)
        {
            opType = OperationType.RemovePending;
            LoadValue();
            opType = OperationType.None;
        }

        /// <summary>
        /// Wired to the version-numbered menu item; it differs from the latest-version handler only
        /// in passing false to Validate.
        /// </summary>
        private void Verify_Signature_SpecVersion(object sender, EventArgs e)
        {
            if (SignatureService == null) { return; }
            List<ObnevioSignatureInfo> signatures = SignatureService.LoadSignatures(false, VersionNumber);
            uxValidateVersion.Enabled = false;
            SignatureService.Validate(signatures, false);
            opType = OperationType.Validate;
            LoadValue();
            opType = OperationType.None;
        }

        private void Verify_Signature_LatestVersion(object sender, EventArgs e)
        {
            if (SignatureService == null) { return; }
            List<ObnevioSignatureInfo> signatures = SignatureService.LoadSignatures(false, VersionNumber);
            uxValidateVersion.Enabled = false;
            SignatureService.Validate(signatures, true);
            opType = OperationType.Validate;
            LoadValue();
            opType = OperationType.None;
        }

        private void bnTriggerRemove_Click(object sender, EventArgs e)
        {
            ChangeMode(true);
            opType = OperationType.TriggerRemove;
            LoadValue();
            opType = OperationType.None;
        }

        /// <summary>
        /// Reloading rebuilds the list, so the scroll position is saved first and put back
        /// afterwards.
        /// </summary>
        private void bnCancelRemove_Click(object sender, EventArgs e)
        {
            ChangeMode(false);
            scrollPos = uxSignatures.AutoScrollPosition;

            opType = OperationType.CancelRemove;
            LoadValue();
            opType = OperationType.None;

            // AutoScrollPosition reads back negative offsets but must be set with positive ones.
            // For example, after scrolling down 120 pixels it reads (0, -120) and is set to (0,
            // 120).
            scrollPos.X *= -1;
            scrollPos.Y *= -1;
            uxSignatures.AutoScrollPosition = scrollPos;
        }

        private void bnSign_Click(object sender, EventArgs e)
        {
            if (SignatureService == null) { return; }
            List<ObnevioSignatureInfo> signatures = SignatureService.LoadSignatures(false, VersionNumber);
            // On failure nothing is reloaded and the view stays as it was.
            bool result = SignatureService.Sign(VersionNumber, signatures);
            if (result)
            {
                opType = OperationType.Sign;
                LoadValue();
                opType = OperationType.None;
                uxSignatures.AutoScrollPosition = new Point(0, 0);
                UpdateRelatedControls();
            }
        }

        private void bnValidate_Click(object sender, EventArgs e)
        {
            if (SignatureService == null) { return; }
            List<ObnevioSignatureInfo> signatures = SignatureService.LoadSignatures(false, VersionNumber);
            SignatureService.Validate(signatures, true);
            opType = OperationType.Validate;
            LoadValue();
            opType = OperationType.None;
            // Disabled after LoadValue, because LoadValue sets uxValidate.Enabled itself and would
            // otherwise turn it back on.
            uxValidate.Enabled = false;
        }

        private void bnRemoveSig_Click(object sender, EventArgs e)
        {
            if (SignatureService == null) { return; }
            List<ObnevioSignatureInfo> signatures = SignatureService.LoadSignatures(false, VersionNumber);
            // Remove mode is left only if the delete succeeds, but the view reloads and scrolls to
            // the top either way.
            bool result = SignatureService.DeleteSignatures(signatures);
            if (result)
            {
                ChangeMode(false);
            }
            opType = OperationType.Remove;
            LoadValue();
            opType = OperationType.None;
            uxSignatures.AutoScrollPosition = new Point(0, 0);
            UpdateRelatedControls();
        }

        /// <summary>
        /// Copies the checkbox state into DeletePending on every loaded signature, then reloads
        /// with RemoveAll so counts and the remove button update.
        /// </summary>
        private void cbMarkAllDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (SignatureService == null) { return; }
            List<ObnevioSignatureInfo> signatures = SignatureService.LoadSignatures(false, VersionNumber);
            if (signatures != null)
            {
                foreach (ObnevioSignatureInfo info in signatures)
                {
                    info.DeletePending = uxSelectAll.Checked;
                }
            }
            opType = OperationType.RemoveAll;
            LoadValue();
            opType = OperationType.None;
        }

        private void UpdateSignaturesLayout()
        {
            // Acts only after construction, once a right-to-left layout change has been seen, and
            // while RightToLeft is Yes.
            if (!suspendLayout && rightToLeftLayoutChanged && RightToLeft == RightToLeft.Yes)
            {
                // A child wider than the panel is pinned to the left edge so it can be scrolled.
                if (uxSignaturesValue.Width > uxSignatures.Width)
                {
                    uxSignaturesValue.Left = 0;
                }
                else
                {
                    int pad = PanelOffset;
                    pad += uxSignatures.VerticalScroll.Visible ? VScrollbarWidth : 0;
                    // Right-aligns the child inside the panel. For example, with a panel width of
                    // 300, the scrollbar visible (pad 4+17=21) and a child width of 200, Left is
                    // 300-21-200=79.
                    uxSignaturesValue.Left = uxSignatures.Width - pad - uxSignaturesValue.Width;
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateSignaturesLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateSignaturesLayout();
        }

        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            LoadValue();
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            uxSignaturesValue.Context = Context;
        }

        protected override void UpdateValue()
        {
            base.UpdateValue();
            LoadValue();
        }

        /// <summary>
        /// The flag is set before the base call so that layout passes the base triggers already see
        /// it.
        /// </summary>
        protected override void OnRightToLeftLayoutChanged()
        {
            rightToLeftLayoutChanged = true;
            base.OnRightToLeftLayoutChanged();
        }

        public override void EditValue()
        {
            EditProperty();
        }

        /// <summary>
        /// EditValue routes here too, so both just move focus into the signature list.
        /// </summary>
        public override void EditProperty()
        {
            uxSignaturesValue.Focus();
        }

        public override void SaveValue()
        {

        }

        /// <summary>
        /// Refreshes the child list first, since every later step reads its counts (SignatureCount,
        /// RemoveCount, validity totals).
        /// </summary>
        public override void LoadValue()
        {
            if (opType == OperationType.RemovePending)
            {
                SuspendLayout();
            }

            uxSignaturesValue.LoadValue(opType, removeMode);

            // The validity line appears only when every signature has been validated and at least
            // one exists.
            if (uxSignaturesValue.AllValidated && uxSignaturesValue.SignatureCount > 0)
            {
                uxValidationMessage.Visible = true;
                string validationMsg = string.Format(Resources.Signature_Validity_Status, uxSignaturesValue.ValidSignatureCount, uxSignaturesValue.InvalidSignatureCount, uxSignaturesValue.ValidateTime);
                uxValidationMessage.Text = validationMsg;
                // Shrinks the list to leave room for the message. For example, with Height 400,
                // Top 40, margins of 3 and 3 and a message height of 20, the list gets
                // 400-40-3-3-20=334.
                uxSignatures.Height = Height - uxSignatures.Top
                    - uxSignatures.Margin.Bottom - uxValidationMessage.Margin.Top - uxValidationMessage.Height;
            }
            else
            {
                uxValidationMessage.Visible = false;
                uxSignatures.Height = Height - uxSignatures.Top; // set it to maximum
            }

            // A positive VersionNumber swaps the single validate button for the split button that
            // offers latest-version and numbered-version checks.
            if (VersionNumber > 0) /* show validate spec version and validate latest */
            {
                uxValidate.Visible = false;
                // The menu is built once; its numbered label keeps the VersionNumber from the
                // first call.
                if (uxValidateVersion.ContextMenu == null)
                {
                    MenuItem[] items = new MenuItem[2];
                    items[0] = new MenuItem(Resources.Signature_Verify_LatestVersion);
                    items[0].Click += new EventHandler(Verify_Signature_LatestVersion);

                    items[1] = new MenuItem(string.Format(Resources.Signature_Verify_VersionXX, VersionNumber));
                    items[1].Click += new EventHandler(Verify_Signature_SpecVersion);
                    uxValidateVersion.ContextMenu = new ContextMenu(items);
                    uxValidateVersion.ContextMenu.RightToLeft = this.RightToLeft;
                }
            }
            else
            {
                uxValidateVersion.Visible = false;
            }
            if (removeMode)
            {
                uxSelectAll.Visible = true;
                uxCancelRemove.Visible = uxRemove.Visible = true;
                uxSign.Visible = uxStartRemove.Visible = false;
                if (VersionNumber > 0)
                {
                    uxValidateVersion.Visible = false;
                }
                else
                {
                    uxValidate.Visible = false;
                }

                // The remove button shows how many signatures are marked and is enabled only when
                // that count is nonzero.
                uxRemove.Text = string.Format(Resources.Signature_Remove_WithCount, uxSignaturesValue.RemoveCount);
                uxRemove.Enabled = uxSignaturesValue.RemoveCount != 0;

                // Detached while Checked is set from the counts, so the assignment does not run
                // cbMarkAllDelete_CheckedChanged and overwrite every signature's mark.
                uxSelectAll.CheckedChanged -= cbMarkAllDelete_CheckedChanged;
                uxSelectAll.Checked = uxSignaturesValue.RemoveCount == uxSignaturesValue.SignatureCount;
                uxSelectAll.CheckedChanged += cbMarkAllDelete_CheckedChanged;
            }
            else
            {
                uxSelectAll.Visible = false;
                uxSelectAll.Checked = false;
                uxCancelRemove.Visible = uxRemove.Visible = false;
                uxSign.Visible = uxStartRemove.Visible = true;
                if (VersionNumber > 0)
                {
                    uxValidateVersion.Visible = true;
                }
                else
                {
                    uxValidate.Visible = true;
                }
            }
            // Each button needs a resolved service that allows its operation; removal also needs
            // at least one removable signature, and validation needs at least one signature.
            IDigitalSignatureService service = SignatureService;
            uxStartRemove.Enabled = service != null && service.IsOperationEnabled(SignatureOperation.Delete) && 
                uxSignaturesValue.AnyRemovable && uxSignaturesValue.SignatureCount > 0;
            uxValidate.Enabled = service != null && service.IsOperationEnabled(SignatureOperation.Validate) && 
                uxSignaturesValue.SignatureCount > 0;
            uxValidateVersion.Enabled = service != null && service.IsOperationEnabled(SignatureOperation.Validate) &&
                uxSignaturesValue.SignatureCount > 0;
            uxSign.Enabled = service != null && service.IsOperationEnabled(SignatureOperation.Sign);

            if (uxSignaturesValue.SignatureCount > 0)
            {
                Category = string.Format(Resources.Category_Signatures_UpdateFormat, uxSignaturesValue.SignatureCount);
            }
            else
            {
                Category = Resources.Category_Signatures;
            }

            // Pairs with the SuspendLayout at the top; false defers the layout pass instead of
            // forcing one at once.
            if (opType == OperationType.RemovePending)
            {
                ResumeLayout(false);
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

        /// <summary>
        /// Creates the child controls, applies localized resources by name and wires each button or
        /// checkbox to its handler. Layout stays suspended on the panel and on this control until
        /// all children are added.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SignaturesEditControl));
            uxSign = new SharpButton();
            uxValidate = new SharpButton();
            uxStartRemove = new SharpButton();
            uxSelectAll = new CheckBox();
            uxRemove = new SharpButton();
            uxCancelRemove = new SharpButton();
            uxSignatures = new Panel();
            uxSignaturesValue = new SignaturesControl();
            uxValidationMessage = new Label();
            uxValidateVersion = new SplitButton();
            uxSignatures.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(uxSign, "uxSign");
            uxSign.Name = "uxSign";
            uxSign.UseVisualStyleBackColor = true;
            uxSign.Click += new EventHandler(bnSign_Click);

            resources.ApplyResources(uxValidate, "uxValidate");
            uxValidate.Name = "uxValidate";
            uxValidate.UseVisualStyleBackColor = true;
            uxValidate.Click += new EventHandler(bnValidate_Click);

            resources.ApplyResources(uxStartRemove, "uxStartRemove");
            uxStartRemove.Name = "uxStartRemove";
            uxStartRemove.UseVisualStyleBackColor = true;
            uxStartRemove.Click += new EventHandler(bnTriggerRemove_Click);

            resources.ApplyResources(uxSelectAll, "uxSelectAll");
            uxSelectAll.Name = "uxSelectAll";
            uxSelectAll.UseVisualStyleBackColor = true;
            uxSelectAll.CheckedChanged += new EventHandler(cbMarkAllDelete_CheckedChanged);

            resources.ApplyResources(uxRemove, "uxRemove");
            uxRemove.Name = "uxRemove";
            uxRemove.UseVisualStyleBackColor = true;
            uxRemove.Click += new EventHandler(bnRemoveSig_Click);

            resources.ApplyResources(uxCancelRemove, "uxCancelRemove");
            uxCancelRemove.Name = "uxCancelRemove";
            uxCancelRemove.UseVisualStyleBackColor = true;
            uxCancelRemove.Click += new EventHandler(bnCancelRemove_Click);

            resources.ApplyResources(uxSignatures, "uxSignatures");
            uxSignatures.BackColor = SystemColors.Window;
            uxSignatures.BorderStyle = BorderStyle.Fixed3D;
            uxSignatures.Controls.Add(uxSignaturesValue);
            uxSignatures.Name = "uxSignatures";

            resources.ApplyResources(uxSignaturesValue, "uxSignaturesValue");
            uxSignaturesValue.Name = "uxSignaturesValue";
            uxSignaturesValue.RightToLeftLayout = false;

            resources.ApplyResources(uxValidationMessage, "uxValidationMessage");
            uxValidationMessage.Name = "uxValidationMessage";

            resources.ApplyResources(uxValidateVersion, "uxValidateVersion");
            uxValidateVersion.Name = "uxValidateVersion";

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(uxValidateVersion);
            Controls.Add(uxValidationMessage);
            Controls.Add(uxSignatures);
            Controls.Add(uxCancelRemove);
            Controls.Add(uxRemove);
            Controls.Add(uxSelectAll);
            Controls.Add(uxStartRemove);
            Controls.Add(uxValidate);
            Controls.Add(uxSign);
            Name = "SignaturesEditControl";
            uxSignatures.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
