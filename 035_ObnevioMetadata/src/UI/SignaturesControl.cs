using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Represents a Windows control that displays the signatures associated with a obnevio item.
    /// </summary>
    public partial class SignaturesControl : RtlUserControl
    {
        private ObnevioSignatures lfSignatures;
        private bool rightToLeftLayoutChanged;
        private ITypeDescriptorContext context;
        private IDigitalSignatureService signatureService;
        private bool anyRemovable;
        private int sigCount;
        private int removeCount;
        private int validSigs;
        private int invalidSigs;

        public event EventHandler RemoveCountChanged;

        private IDigitalSignatureService SignatureService
        {
            get
            {
                // Resolved from Context on first use and kept until Context changes. Context must be set before
                // anything reads this property.
                if (signatureService == null)
                {
                    signatureService = (IDigitalSignatureService) Context.GetService(typeof(IDigitalSignatureService));
                }
                return signatureService;
            }
        }

        /// <summary>
        /// Gets the corresponding version number associated with the signature. Returns -1 if not applicable
        /// </summary>
        public int VersionNumber
        {
            get
            {
                if (lfSignatures != null)
                {
                    return lfSignatures.VersionNumber;
                }

                // -1 means no ObnevioSignatures has been assigned yet.
                return -1;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="ObnevioSignatures"/> object to use in loading the signatures.
        /// </summary>
        [Browsable(false)]
        public ObnevioSignatures Signatures
        {
            get
            {
                return lfSignatures;
            }
            set
            {
                lfSignatures = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ITypeDescriptorContext"/> instance for this control.
        /// </summary>
        [Browsable(false)]
        public ITypeDescriptorContext Context
        {
            get
            {
                return context;
            }
            set
            {
                if (context != value)
                {
                    this.context = value;
                    this.signatureService = null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether all the signatures have finished validating.
        /// </summary>
        [Browsable(false)]
        public bool AllValidated
        {
            get
            {
                return allValidated;
            }
        }

        /// <summary>
        /// Gets the number of signatures shown on the control.
        /// </summary>
        [Browsable(false)]
        public int SignatureCount
        {
            get
            {
                return sigCount;
            }
        }

        /// <summary>
        /// Gets the number of valid signatures shown on the control.
        /// </summary>
        [Browsable(false)]
        public int ValidSignatureCount
        {
            get
            {
                return validSigs;
            }
        }

        /// <summary>
        /// Gets the number of invalid signatures shown on the control.
        /// </summary>
        [Browsable(false)]
        public int InvalidSignatureCount
        {
            get
            {
                return invalidSigs;
            }
        }

        /// <summary>
        /// Gets a value indicating whether any signatures shown on the control can be removed. 
        /// </summary>
        [Browsable(false)]
        public bool AnyRemovable
        {
            get
            {
                return anyRemovable;
            }
        }

        /// <summary>
        /// Gets the count of signatures set to be deleted. 
        /// </summary>
        [Browsable(false)]
        public int RemoveCount
        {
            get
            {
                return removeCount;
            }
        }

        /// <summary>
        /// Gets a string describing approximately when the signatures were validated.
        /// </summary>
        [Browsable(false)]
        public string ValidateTime
        {
            get
            {
                return validateTimeString;
            }
        }

        /// <summary>
        /// Contains associated signature controls and signature information.
        /// </summary>
        protected class Signature : IDisposable
        {
            private bool isRtl;
            private SignatureControl signControl;
            private SignaturesControl host;

            public SignatureControl SignControl
            {
                get
                {
                    return signControl;
                }
            }

            /// <summary>
            /// isRtl is fixed at construction, so a cached entry keeps the anchor side it was first
            /// created with.
            /// </summary>
            public Signature(SignaturesControl host, bool isRtl)
            {
                this.host = host;
                this.isRtl = isRtl;
            }

            public void SetupSignatureControl(ObnevioSignatureInfo signature, bool removeMode)
            {
                // The control is created once per entry and named after the signature id. Later
                // calls only push the new context, mode and info into it.
                if (this.signControl == null)
                {
                    this.signControl = new SignatureControl();
                    // Anchoring to the right in RTL keeps the entry on the right edge when the
                    // panel resizes.
                    this.signControl.Anchor = AnchorStyles.Top | (this.isRtl ? AnchorStyles.Right : AnchorStyles.Left);
                    this.signControl.BorderStyle = BorderStyle.None;
                    this.signControl.Margin = new Padding(3);
                    this.signControl.Name = string.Format("uxSignature{0}", signature.Id.ToString());
                }

                this.signControl.Context = this.host.Context;
                this.signControl.RemoveMode = removeMode;
                this.signControl.SignatureInfo = signature;
            }

            public void Dispose()
            {
                if (signControl != null)
                {
                    signControl.Dispose();
                    signControl = null;
                }
            }
        }

        /// <summary>
        /// Holds all the signatures associated with the <see cref="ObnevioItem"/> that has been assigned to this control.
        /// </summary>
        private List<Signature> signatures = new List<Signature>();

        /// <summary>
        /// Holds a list of all the signature controls that have this control as their event handler.
        /// </summary>
        private List<SignatureControl> registeredSignatureControls = new List<SignatureControl>();

        /// <summary>
        /// Contains all the signature objects from previous runs. Uses the signature id as the key.
        /// </summary>
        private Dictionary<int, Signature> cachedSignatures = new Dictionary<int, Signature>();

        private bool allValidated = true;
        private string validateTimeString = string.Empty;

        public SignaturesControl()
        {
            this.InitializeComponent();
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Subscribes or unsubscribes the specified signature control to signature event handlers.
        /// </summary>
        private void RegisterSignatureControl(SignatureControl signControl, bool subscribe)
        {
            // The Contains checks keep each handler attached at most once, so a control registered
            // twice still raises one event.
            if (subscribe && !registeredSignatureControls.Contains(signControl))
            {
                this.registeredSignatureControls.Add(signControl);
                signControl.ShowSignatureDetails += uxSignature_ShowSignatureDetails;
                signControl.PendingDelete += uxSignature_PendingDelete;
            }
            else if (!subscribe && registeredSignatureControls.Contains(signControl))
            {
                this.registeredSignatureControls.Remove(signControl);
                signControl.ShowSignatureDetails -= uxSignature_ShowSignatureDetails;
                signControl.PendingDelete -= uxSignature_PendingDelete;
            }
        }

        private void uxSignature_PendingDelete(EventArgs args)
        {
            if (SignatureService == null)
            {
                return;
            }

            // Recounts from the service instead of adjusting by one, so RemoveCount always matches
            // the service's pending state.
            List<ObnevioSignatureInfo> signatures = SignatureService.LoadSignatures(false, VersionNumber);
            this.removeCount = 0;
            if (signatures != null)
            {
                foreach (ObnevioSignatureInfo sig in signatures)
                {
                    if (sig.DeletePending)
                    {
                        this.removeCount++;
                    }
                }
            }

            if (RemoveCountChanged != null)
            {
                // Raised with a null sender, so handlers cannot rely on the sender argument.
                RemoveCountChanged(null, EventArgs.Empty);
            }
        }

        private void uxSignature_ShowSignatureDetails(ShowSignatureEventArgs args)
        {
            if (SignatureService == null)
            {
                return;
            }

            List<ObnevioSignatureInfo> signatures = SignatureService.LoadSignatures(false, VersionNumber);
            if (signatures == null || signatures.Count == 0)
            {
                return;
            }

            // If no id matches, the loop runs to the end and the last signature is selected. With
            // three signatures and no match, the index is 2.
            int selectedIndex = -1;
            foreach (ObnevioSignatureInfo sig in signatures)
            {
                selectedIndex++;
                if (sig.Id == args.Signature.Id)
                {
                    break;
                }
            }
            ObnevioSigDetails sigDetails = new ObnevioSigDetails() { SelectedIndex = selectedIndex, Signatures = signatures };
            // The field is already filled at this point, because the SignatureService getter ran
            // in the null check above.
            signatureService.ShowSignatureDetails(sigDetails);
        }

        protected override void OnRightToLeftLayoutChanged()
        {
            // Records that RTL layout changed so that LoadValue right-aligns entries on its next
            // run.
            this.rightToLeftLayoutChanged = true;
            base.OnRightToLeftLayoutChanged();
        }

        /// <summary>
        /// Loads signature information from the associated object and displays them on the UI.
        /// </summary>
        /// <param name="opType">Indicates whether to refresh all the signatures.</param>
        /// <param name="removeMode">Indicates whether or not to show the removal checkboxes.</param>
        public void LoadValue(SignaturesEditControl.OperationType opType, bool removeMode)
        {
            // There is nothing to show without the service or a signature list, so the panel is
            // hidden.
            if (SignatureService == null)
            {
                this.Visible = false;
                return;
            }

            List<ObnevioSignatureInfo> signatures = this.SignatureService.LoadSignatures(false, VersionNumber);
            if (signatures == null)
            {
                this.Visible = false;
                return;
            }

            bool loadAll = false;

            // Only None, Remove and Sign rebuild the displayed list. Any other value just
            // refreshes the existing controls and the counters, so signatures not already shown
            // are not added.
            switch (opType)
            {
                case SignaturesEditControl.OperationType.None:
                case SignaturesEditControl.OperationType.Remove:
                case SignaturesEditControl.OperationType.Sign:
                    loadAll = true;
                    break;
            }

            //refresh the master list only when necessary
            if (loadAll)
            {
                // Suspending layout while removing old controls avoids a relayout for every
                // removal.
                this.SuspendLayout();
                
                if (this.signatures.Count > 0)
                {
                    // Old controls are unsubscribed and taken off the panel but not disposed. They
                    // stay in cachedSignatures and are reused when the same id comes back.
                    foreach (Signature old in this.signatures)
                    {
                        this.RegisterSignatureControl(old.SignControl, false);
                        this.Controls.Remove(old.SignControl);
                    }

                    this.signatures.Clear();
                }

                this.ResumeLayout();
            }

            //reset all counters for the signatures
            this.sigCount = 0;
            this.validSigs = 0;
            this.invalidSigs = 0;
            this.removeCount = 0;
            this.allValidated = true;
            this.anyRemovable = false;

            //cache the new signature controls we create here, so we can add it to this.Controls
            //collection in one pass after we have created all of them.
            List<Control> signatureControls = new List<Control>();

            //load all the signatures and create and load the appropriate signature controls.
            foreach (ObnevioSignatureInfo sig in signatures)
            {
                //if we haven't seen this signature before create a new entry in the cached signatures dictionary for it
                if (!this.cachedSignatures.ContainsKey(sig.Id))
                {
                    this.cachedSignatures.Add(sig.Id, new Signature(this, this.RightToLeft == RightToLeft.Yes));
                }

                //fetch and setup the signature
                Signature sign = cachedSignatures[sig.Id];
                // Reuses the control created for this id on an earlier load, so an entry refreshed
                // without loadAll updates in place.
                sign.SetupSignatureControl(sig, removeMode);
                if (loadAll)
                {
                    this.signatures.Add(sign);
                    this.RegisterSignatureControl(sign.SignControl, true);
                    signatureControls.Add(sign.SignControl);
                }

                //update counters
                this.sigCount++;
                // A validated signature with any status other than IsValid counts as invalid. A
                // single unvalidated signature clears allValidated.
                if (sig.IsValidated())
                {
                    if (sig.Status == ObnevioVerificationStatus.IsValid)
                    {
                        this.validSigs++;
                    }
                    else
                    {
                        this.invalidSigs++;
                    }
                }
                else
                {
                    allValidated = false;
                }

                if (sig.Deletable)
                {
                    this.anyRemovable = true;
                }

                if (sig.DeletePending)
                {
                    this.removeCount++;
                }
            }

            //cache the validation time string
            if (allValidated && signatures.Count > 0)
            {
                this.validateTimeString = signatures[0].GetValidationTimeAsString();
            }
            else
            {
                //set to empty string to indicate validation didn't finish so callers can
                //know to show a "Validating" string if necessary.
                this.validateTimeString = string.Empty;
            }

            //add the list of signatures
            if (loadAll && signatureControls.Count > 0)
            {
                this.Controls.AddRange(signatureControls.ToArray());
            }

            int maxWidth = 0;
            int totalHeight = 0;
            int tabIndex = 0;
            // Stacks the entries vertically in list order, and tab order follows the same order.
            // With two entries 200 wide and 40 high and a margin of 3, the Tops are 3 and 49 and
            // the size becomes 206 by 92.
            foreach (Signature sig in this.signatures)
            {
                if (maxWidth < sig.SignControl.Width + sig.SignControl.Margin.Horizontal)
                {
                    // The panel width is the widest control plus its horizontal margin, for
                    // example 200 + 6 = 206.
                    maxWidth = sig.SignControl.Width + sig.SignControl.Margin.Horizontal;
                }

                sig.SignControl.Top = totalHeight + sig.SignControl.Margin.Top;
                totalHeight += sig.SignControl.Height + sig.SignControl.Margin.Vertical;
                sig.SignControl.TabIndex = tabIndex;
                tabIndex++;
                sig.SignControl.UpdateLayout();
            }
            this.Size = new Size(maxWidth, totalHeight);

            // Right-alignment runs only after OnRightToLeftLayoutChanged has set the flag, and it
            // uses this.Width, which the Size assignment just above has made equal to the widest
            // entry.
            if (this.rightToLeftLayoutChanged)
            {
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    foreach (Signature sign in this.signatures)
                    {
                        sign.SignControl.Left = this.Width - sign.SignControl.Width;
                    }
                }
            }
        }
    }
}
