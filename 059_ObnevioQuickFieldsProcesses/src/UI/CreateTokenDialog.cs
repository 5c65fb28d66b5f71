/*
 * Runs a modal form that edits one token definition: a name plus either a single value in a token
 * text box or a list of values in a grid. The constructor collects tokens created by earlier
 * entries, measures the single-valued form height, then loads the given token through the
 * TokenInformation setter, which also sets the layout. Toggling the multiple-values check box
 * moves values between the two editors and resizes the form. TokenInformation's getter rebuilds a
 * fresh object from the controls, and every name edit revalidates and enables or disables OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.DocumentServices;
using Obnevio.UI;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.Processes.UI;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.QuickFields.Processes.ComponentModel;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Processes.UI
{
    /// <summary>
    /// Defines a dialog that allows users to assign tokens in Assign Token
    /// </summary>
    [Obnevio.ComponentModel.HelpTopic(Keyword = "Assign Token Values")]
    public class CreateTokenDialog : Form
    {
        #region Constants

        /// <summary>
        /// Widest the form may get while it is locked to the single-valued height.
        /// </summary>
        private const int maximumWidth = 1200;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Form height with the single-valued panel shown and no spare gap above the buttons; the
        /// base for both layouts.
        /// </summary>
        private int singleValuedHeight;
        /// <summary>
        /// Name the token had when loaded, so an unchanged name skips the in-use check.
        /// </summary>
        private string oldName;
        /// <summary>
        /// Tokens from new entries listed before this one, offered alongside the item's own tokens.
        /// </summary>
        private List<Token> existingItemTokens = new List<Token>();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label uxTokenNameLabel;
        private System.Windows.Forms.TextBox uxTokenName;
        private System.Windows.Forms.CheckBox uxAllowMultipleValues;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private Obnevio.BatchProcessor.UI.BPControlWithTokens uxTokenTextContainer;
        private Obnevio.UI.TokenTextBox uxTokenText;
        private Obnevio.UI.RtlPanel uxSingleValued;
        private Obnevio.UI.RtlPanel uxMultiValued;
        private Obnevio.QuickFields.UI.MultivaluedTokenValueControl uxMultiValuedControl;
        private Obnevio.UI.FlowPanel uxTokenNameContainer;
        private Obnevio.UI.ValidationButton uxNameValidation;
        private System.Windows.Forms.Label uxTokenValueLabel;
        private System.Windows.Forms.Label uxValueLabel;

        #endregion Field

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateTokenDialog"/> class.
        /// </summary>
        /// <param name="token">The <see cref="CreateTokenInformation"/> of the token to edit.</param>
        /// <param name="existingItems">The list of <see cref="CreateTokenInformation"/> in the Assign Token control in 
        /// consideration. This list does not contain <paramref name="token"/>.</param>
        public CreateTokenDialog(CreateTokenInformation token, List<CreateTokenInformation> existingItems)
            : base()
        {
            this.InitializeComponent();
            this.StartPosition = FormStartPosition.CenterParent;

            TokenAssignerProcessProxy proxy = BPManager.Instance.CurrentItem as TokenAssignerProcessProxy;
            if (proxy != null)
            {
                // The token is expected to be absent, so -1 becomes Count and every entry counts
                // as earlier; otherwise only entries before the token contribute.
                int index = existingItems.IndexOf(token);
                if (index == -1)
                {
                    index = existingItems.Count;
                }
                for (int tokenListIndex = 0; tokenListIndex < index; tokenListIndex++)
                {
                    // Entries that refer to an existing token are skipped; only newly created
                    // tokens are added.
                    if (existingItems[tokenListIndex].IsExistingToken == false)
                    {
                        existingItemTokens.Add(proxy.CreateTokenFromItem(existingItems[tokenListIndex]));
                    }
                }
            }

            // Vertical gap between the panel's bottom margin and the OK button's top margin. For
            // example OK.Top 200, margins 3 and 3, panel Top 100, Height 40 gives 54, so a
            // 300-pixel form yields singleValuedHeight 246.
            int resetHeight = this.uxOK.Top - this.uxOK.Margin.Top - this.uxSingleValued.Margin.Bottom - this.uxSingleValued.Top -
                this.uxSingleValued.Height;
            this.singleValuedHeight = this.Height - resetHeight;

            this.uxTokenText.ResolveTokens += this.HandleResolvingTokens;
            this.uxTokenText.SupportsGoToDefinition = false;
            this.uxTokenTextContainer.AutoSizeHeight = false;
            this.uxMultiValuedControl.WrapEnterKeyNavigation = true;

            // Must follow the height measurement, because InitializeToken calls
            // UpdateLayoutFromMultivaluedChange, which sizes the form from singleValuedHeight.
            this.TokenInformation = token;

            this.uxTokenTextContainer.GetAvailableTokens += this.HandleGetTokens;
            this.uxMultiValuedControl.ResolveTokens += this.HandleResolvingTokens;
            // Runs after existingItemTokens is filled, so the grid's menu includes earlier new
            // tokens; this replaces the list loaded from resources.
            this.uxMultiValuedControl.Tokens = this.GenerateTokenMenuItems();
            if (!this.DesignMode)
            {
                // Both panels share one spot; the layout method keeps only one visible.
                this.uxMultiValued.Location = this.uxSingleValued.Location; // the exact same place
            }

            DordaRio.RegisterControl(this);
        }

        #endregion Constructors

        #region Properties

        public bool ReadOnly { get; set; }

        /// <summary>
        /// Each get builds a new object from the current control contents; each set reloads the
        /// controls and the layout.
        /// </summary>
        public CreateTokenInformation TokenInformation
        {
            get
            {
                return this.GenerateToken();
            }
            set
            {
                this.InitializeToken(value);
            }
        }

        /// <summary>
        /// Queried in HandleResolvingTokens for ITokenTextboxService; if unset, no custom token
        /// names are supplied.
        /// </summary>
        public IServiceProvider Provider { get; set; }

        #endregion Properties

        #region Methods

        private CreateTokenInformation GenerateToken()
        {
            CreateTokenInformation token = new CreateTokenInformation();
            token.IsMultivalued = this.uxAllowMultipleValues.Checked;
            // Tokens made here are always new definitions that replace rather than append values.
            token.IsExistingToken = false;
            token.TokenName = this.uxTokenName.Text;
            token.AppendToExistingTokenValues = false;
            if (!token.IsMultivalued)
            {
                // Single-valued mode always yields a one-element array, even when the text is
                // empty.
                token.TokenValue = new string[] { this.uxTokenText.Text };
            }
            else
            {
                List<string> values = new List<string>();
                foreach (string value in this.uxMultiValuedControl.Values)
                {
                    values.Add(value);
                }
                token.TokenValue = values.ToArray();
            }

            return token;
        }

        /// <summary>
        /// A null token clears the editors and selects single-valued mode. Setting Checked may fire
        /// CheckedChanged, which copies values between editors; the lines after it overwrite those
        /// with the token's own values.
        /// </summary>
        private void InitializeToken(CreateTokenInformation token)
        {
            if (token != null)
            {
                this.uxAllowMultipleValues.Checked = token.IsMultivalued;
                this.oldName = token.TokenName;

                // if the name is null (new file added), suggest a name
                if (string.IsNullOrEmpty(this.oldName))
                {
                    INameService nameService = BPManager.Instance.GetService<INameService>();
                    if (nameService != null)
                    {
                        // Writes the suggested name into the caller's object, while oldName stays
                        // empty, so ValidateName still checks the suggestion.
                        token.TokenName = nameService.SuggestTokenName(BPManager.Instance.CurrentItem, Resources.CreateToken_TokenTitle);
                    }
                }
                this.uxTokenName.Text = token.TokenName;

                if (token.TokenValue != null)
                {
                    if (token.IsMultivalued)
                    {
                        this.uxMultiValuedControl.Values = token.TokenValue;
                    }
                    else
                    {
                        // An empty array leaves the text box as it was.
                        if (token.TokenValue.Length > 0)
                        {
                            this.uxTokenText.Text = token.TokenValue[0];
                        }
                    }
                }
            }
            else
            {
                this.uxAllowMultipleValues.Checked = false;
                this.uxTokenText.Text = string.Empty;
                this.uxTokenName.Text = string.Empty;
            }
            this.UpdateLayoutFromMultivaluedChange();
        }

        private void ShowHelp()
        {
            DordaRio.ShowHelp(this);
        }

        #endregion

        #region Event Handlers

        private void uxHelp_Click(object sender, EventArgs e)
        {
            this.ShowHelp();
        }

        private void HandleResolvingTokens(object sender, Obnevio.UI.TokenTextBox.ResolveTokensEventArgs e)
        {
            if (this.Provider != null)
            {
                // Custom names are set only when both the provider and the service exist; the
                // standard token list below is always set.
                ITokenTextboxService tokenService = (ITokenTextboxService)this.Provider.GetService(typeof(ITokenTextboxService));
                if (tokenService != null)
                {
                    e.CustomTokens = tokenService.CustomTokenNames;
                }
            }

            e.Tokens = this.uxTokenTextContainer.Tokens;
        }

        private void HandleGetTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            List<ControlWithTokens.TokenListMenuItem> items = this.GenerateTokenMenuItems();
            e.Value = items.ToArray();
            // Marks the request as answered with the list built here.
            e.Handled = true;
        }

        /// <summary>
        /// Returns an empty list when there is no current item; otherwise it joins the tokens the
        /// session reports for that item with the earlier new tokens.
        /// </summary>
        private List<ControlWithTokens.TokenListMenuItem> GenerateTokenMenuItems()
        {
            List<ControlWithTokens.TokenListMenuItem> menuItems = new List<ControlWithTokens.TokenListMenuItem>();
            ISessionItem selectedItem = BPManager.Instance.CurrentItem;
            Obnevio.BatchProcessor.ISession session = BPManager.Instance.CurrentSession;
            if (selectedItem != null)
            {
                // BPM service has an abstract way of saying what tokens are available for document processors
                // Use the SessionItem to find its registered document processor
                // Ask the DP if it has any aditional tokens
                // i.e. Some token assignment items may export tokens not created in init
                Obnevio.BatchProcessor.ComponentModel.Session tsession = session as Obnevio.BatchProcessor.ComponentModel.Session;
                List<Token> tokens = new List<Token>();
                tokens.AddRange(tsession.GetItemAvailableTokens(selectedItem));
                tokens.AddRange(this.existingItemTokens);
                TokenHelper.AddTokensToMenu(tokens, menuItems);
            }
            return menuItems;
        }

        private void UpdateLayoutFromMultivaluedChange()
        {
            this.uxSingleValued.Visible = false;
            this.uxMultiValued.Visible = false;
            // Bottom anchoring is dropped while the form height changes, so the multi-valued panel
            // does not stretch with it, then restored at the end so it grows when the user
            // resizes.
            this.uxMultiValued.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            if (this.uxAllowMultipleValues.Checked)
            {
                // Extra height the grid panel needs over the text panel; e.g. 200 minus 40 on a
                // 246 base gives a 406-pixel form.
                int hideTokenTextboxHeight = this.uxMultiValued.Height - this.uxSingleValued.Height;

                // Clears the maximum left by single-valued mode so the form can grow and be
                // resized.
                this.MaximumSize = Size.Empty;
                this.Height = this.singleValuedHeight + hideTokenTextboxHeight;
                this.MinimumSize = new Size(this.MinimumSize.Width, this.singleValuedHeight + 50); // so that they grid control does not have a height of 0

                this.uxMultiValued.Visible = true;

            }
            else
            {
                // Minimum and maximum heights both equal singleValuedHeight, so the form can only
                // be resized horizontally, up to maximumWidth.
                this.MinimumSize = new Size(this.MinimumSize.Width, this.singleValuedHeight);
                this.Height = this.singleValuedHeight;
                this.MaximumSize = new Size(CreateTokenDialog.maximumWidth, this.singleValuedHeight);

                this.uxSingleValued.Visible = true;
            }

            this.uxMultiValued.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        private void uxAllowMultipleValues_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uxAllowMultipleValues.Checked)
            {
                // Carries the typed value over as the only row; an empty text starts the grid with
                // no values.
                if (!string.IsNullOrEmpty(this.uxTokenText.Text))
                {
                    this.uxMultiValuedControl.Values = new string[] { this.uxTokenText.Text };
                }
                else
                {
                    this.uxMultiValuedControl.Values = null;
                }
            }
            else
            {
                string[] values = this.uxMultiValuedControl.Values;
                // Switching back keeps only the first value; any later rows are dropped.
                if (values.Length > 0)
                {
                    this.uxTokenText.Text = values[0];
                }
                else
                {
                    this.uxTokenText.Text = string.Empty;
                }
            }
            this.UpdateLayoutFromMultivaluedChange();
        }
        private void uxTokenName_TextChanged(object sender, EventArgs e)
        {
            string message = this.ValidateName();
            this.uxNameValidation.ErrorMessage = message;
            // OK is enabled only while validation returns an empty message.
            this.uxOK.Enabled = string.IsNullOrEmpty(message);
        }

        private string ValidateName()
        {
            if (string.IsNullOrEmpty(this.uxTokenName.Text))
            {
                return Resources.AssignedTokens_TokenNameMustBeSpecified;
            }
            // If the token name is not changed, there is no need to validate. Otherwise, an error message saying
            // "Token name foo is already in use" is always displayed if foo was in use.
            else if (string.Compare(this.uxTokenName.Text, this.oldName, true) != 0)
            {
                INameService nameService = BPManager.Instance.GetService<INameService>();

                string errorMessage;

                // With no name service registered, any non-empty name passes.
                if (nameService != null && !nameService.ValidateTokenName(BPManager.Instance.CurrentItem, this.uxTokenName.Text, out errorMessage))
                {
                    return errorMessage;
                }
            }

            return string.Empty;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies localized resources; OK and Cancel close the dialog
        /// through their DialogResult values and are also the Enter and Escape buttons. The
        /// constructor later overrides WrapEnterKeyNavigation and the grid's Tokens set here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateTokenDialog));
            this.uxTokenNameLabel = new System.Windows.Forms.Label();
            this.uxTokenName = new System.Windows.Forms.TextBox();
            this.uxAllowMultipleValues = new System.Windows.Forms.CheckBox();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxTokenTextContainer = new Obnevio.BatchProcessor.UI.BPControlWithTokens();
            this.uxTokenText = new Obnevio.UI.TokenTextBox();
            this.uxSingleValued = new Obnevio.UI.RtlPanel();
            this.uxTokenValueLabel = new System.Windows.Forms.Label();
            this.uxMultiValued = new Obnevio.UI.RtlPanel();
            this.uxValueLabel = new System.Windows.Forms.Label();
            this.uxMultiValuedControl = new Obnevio.QuickFields.UI.MultivaluedTokenValueControl();
            this.uxTokenNameContainer = new Obnevio.UI.FlowPanel();
            this.uxNameValidation = new Obnevio.UI.ValidationButton();
            this.uxTokenTextContainer.SuspendLayout();
            this.uxSingleValued.SuspendLayout();
            this.uxMultiValued.SuspendLayout();
            this.uxTokenNameContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxTokenNameLabel
            // 
            resources.ApplyResources(this.uxTokenNameLabel, "uxTokenNameLabel");
            this.uxTokenNameLabel.Name = "uxTokenNameLabel";
            // 
            // uxTokenName
            // 
            resources.ApplyResources(this.uxTokenName, "uxTokenName");
            this.uxTokenName.Name = "uxTokenName";
            this.uxTokenName.TextChanged += new System.EventHandler(this.uxTokenName_TextChanged);
            // 
            // uxAllowMultipleValues
            // 
            resources.ApplyResources(this.uxAllowMultipleValues, "uxAllowMultipleValues");
            this.uxAllowMultipleValues.AutoEllipsis = true;
            this.uxAllowMultipleValues.Name = "uxAllowMultipleValues";
            this.uxAllowMultipleValues.UseVisualStyleBackColor = true;
            this.uxAllowMultipleValues.CheckedChanged += new System.EventHandler(this.uxAllowMultipleValues_CheckedChanged);
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxTokenTextContainer
            // 
            resources.ApplyResources(this.uxTokenTextContainer, "uxTokenTextContainer");
            this.uxTokenTextContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxTokenTextContainer.Controls.Add(this.uxTokenText);
            this.uxTokenTextContainer.InputControl = this.uxTokenText;
            this.uxTokenTextContainer.IsValidationWarning = false;
            this.uxTokenTextContainer.Name = "uxTokenTextContainer";
            this.uxTokenTextContainer.RightToLeftLayout = false;
            this.uxTokenTextContainer.ShowTokenDialogItem = true;
            this.uxTokenTextContainer.ValidationError = "";
            // 
            // uxTokenText
            // 
            this.uxTokenText.AllowDrop = true;
            resources.ApplyResources(this.uxTokenText, "uxTokenText");
            this.uxTokenText.CaptionText = null;
            this.uxTokenText.Name = "uxTokenText";
            this.uxTokenText.SupportsTokenEditor = true;
            this.uxTokenText.UseInternalContextMenu = true;
            // 
            // uxSingleValued
            // 
            resources.ApplyResources(this.uxSingleValued, "uxSingleValued");
            this.uxSingleValued.Controls.Add(this.uxTokenValueLabel);
            this.uxSingleValued.Controls.Add(this.uxTokenTextContainer);
            this.uxSingleValued.Name = "uxSingleValued";
            this.uxSingleValued.RightToLeftLayout = false;
            // 
            // uxTokenValueLabel
            // 
            resources.ApplyResources(this.uxTokenValueLabel, "uxTokenValueLabel");
            this.uxTokenValueLabel.Name = "uxTokenValueLabel";
            // 
            // uxMultiValued
            // 
            resources.ApplyResources(this.uxMultiValued, "uxMultiValued");
            this.uxMultiValued.Controls.Add(this.uxValueLabel);
            this.uxMultiValued.Controls.Add(this.uxMultiValuedControl);
            this.uxMultiValued.Name = "uxMultiValued";
            this.uxMultiValued.RightToLeftLayout = false;
            // 
            // uxValueLabel
            // 
            resources.ApplyResources(this.uxValueLabel, "uxValueLabel");
            this.uxValueLabel.Name = "uxValueLabel";
            // 
            // uxMultiValuedControl
            // 
            this.uxMultiValuedControl.AllowReordering = true;
            resources.ApplyResources(this.uxMultiValuedControl, "uxMultiValuedControl");
            this.uxMultiValuedControl.AutomaticallyAddNewRow = true;
            this.uxMultiValuedControl.AutoSizeHeight = false;
            this.uxMultiValuedControl.HasControlLeftMargin = true;
            this.uxMultiValuedControl.LeaveSpaceForHiddenDeleteButton = false;
            this.uxMultiValuedControl.Name = "uxMultiValuedControl";
            this.uxMultiValuedControl.ReadOnly = false;
            this.uxMultiValuedControl.RightToLeftLayout = false;
            this.uxMultiValuedControl.Tokens = ((List<ControlWithTokens.TokenListMenuItem>)(resources.GetObject("uxMultiValuedControl.Tokens")));
            this.uxMultiValuedControl.WrapEnterKeyNavigation = false;
            // 
            // uxTokenNameContainer
            // 
            resources.ApplyResources(this.uxTokenNameContainer, "uxTokenNameContainer");
            this.uxTokenNameContainer.ArrangeByTabOrder = true;
            this.uxTokenNameContainer.Controls.Add(this.uxNameValidation);
            this.uxTokenNameContainer.Controls.Add(this.uxTokenNameLabel);
            this.uxTokenNameContainer.Controls.Add(this.uxTokenName);
            this.uxTokenNameContainer.Name = "uxTokenNameContainer";
            this.uxTokenNameContainer.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.First | Obnevio.UI.FlowPanel.AutoResize.Last;
            // 
            // uxNameValidation
            // 
            this.uxNameValidation.DisabledAlpha = ((byte)(200));
            resources.ApplyResources(this.uxNameValidation, "uxNameValidation");
            this.uxNameValidation.Name = "uxNameValidation";
            this.uxNameValidation.RightToLeftLayout = false;
            // 
            // CreateTokenDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxAllowMultipleValues);
            this.Controls.Add(this.uxTokenNameContainer);
            this.Controls.Add(this.uxSingleValued);
            this.Controls.Add(this.uxMultiValued);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateTokenDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.uxTokenTextContainer.ResumeLayout(false);
            this.uxTokenTextContainer.PerformLayout();
            this.uxSingleValued.ResumeLayout(false);
            this.uxSingleValued.PerformLayout();
            this.uxMultiValued.ResumeLayout(false);
            this.uxMultiValued.PerformLayout();
            this.uxTokenNameContainer.ResumeLayout(false);
            this.uxTokenNameContainer.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
