/*
 * Edits one token assignment: the user picks a process, then a token that process produces, then
 * enters one value or a list of values. The constructor fills the process combo and a per-process
 * token cache from the session tokens available to the current item, then selects the stored
 * process and token. A stored name that is no longer available is added to its combo as a
 * placeholder and recorded in missingProcess or missingToken, and ValidateToken keeps OK disabled
 * while either is set. Choosing a token switches between the single-valued and multivalued panels
 * and resizes the form. TokenInformation reads the controls back into a new
 * CreateTokenInformation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.Processes.ComponentModel;
using IServiceProvider = System.IServiceProvider;

namespace Obnevio.QuickFields.Processes.UI
{
    /// <summary>
    /// Dialog that is used to modify Update Token Processes.
    ///
    /// It handles the following type of tokens:
    /// 1. Multivalued tokens
    /// 2. Single valued tokens
    /// </summary>
    [HelpTopic(Keyword = "Assign Token Values")]
    public class UpdateTokenDialog : Form
    {
        // causes the dialog to resize for maximium width when there is more space
        private const int maximumWidth = 1200;
        /// <summary>
        /// Form height for the single-valued layout, set once in the constructor from the designer
        /// layout. UpdateLayout uses it as the fixed height in single-valued mode and as the base
        /// height in multivalued mode.
        /// </summary>
        private int singleValuedHeight = 0;

        // Caching the process of interest name and token of interest name allows for
        // better user experience in the scenario where the user sees that the process
        // or token is missing from the UI, then changes the setting for required values.
        // In the UI, the required process should be present in the process combo box.
        private string missingToken = null;
        /// <summary>
        /// Once set, UpdateTokenList reads this name instead of the selected process until another
        /// process is selected.
        /// </summary>
        private string missingProcess = null;
        /// <summary>
        /// Layout mode last applied by UpdateLayout. GetTokenFromUI reads it to decide which
        /// panel's controls supply the values.
        /// </summary>
        private bool isMultivalued = false;

        // This dictionary holds the available tokens of each process.
        private Dictionary<string, List<Token>> cachedTokens = new Dictionary<string, List<Token>>();


        /// <summary>
        /// Constructor for the dialog class
        /// </summary>
        /// <param name="token">The token information corresponding to this process</param>
        /// <param name="existingTokens">A read-only list of all other tokens in this process</param>
        public UpdateTokenDialog(CreateTokenInformation token, IList<CreateTokenInformation> existingTokens)
        {
            // Must come first because every control used below is created here.
            InitializeComponent();
            // The gap between the bottom of the single-valued panel and the OK button. For
            // example, with OK top 300, OK top margin 3, panel bottom margin 3, panel top 200 and
            // panel height 60, the gap is 34, so a 400-pixel form gives singleValuedHeight 366.
            // This is read before UpdateLayout changes Height.
            var labelHeight = this.uxOK.Top - this.uxOK.Margin.Top - this.uxSingleValued.Margin.Bottom - this.uxSingleValued.Top - this.uxSingleValued.Height;
            singleValuedHeight = this.Height - labelHeight;
            this.StartPosition = FormStartPosition.CenterParent;

            // Both value editors build their token menus through HandleResolvingTokens.
            this.uxTokenValue.ResolveTokens += HandleResolvingTokens;
            this.uxTokenValue.SupportsGoToDefinition = false;
            this.uxTokenValueContainer.AutoSizeHeight = false;
            this.uxTokenValueContainer.GetAvailableTokens += HandleGetTokens;
            // This menu list is built once here, while uxTokenValueContainer asks HandleGetTokens
            // again on each request.
            this.uxMultiValuedControl.Tokens = GenerateTokenMenuItems();
            this.uxMultiValuedControl.ResolveTokens += HandleResolvingTokens;
            // Places the multivalued panel over the single-valued one. UpdateLayout shows only one
            // of them at a time.
            if (!this.DesignMode)
            {
                this.uxMultiValued.Location = this.uxSingleValued.Location;
            }

            // For the modified tokens list, add the names of the other tokens
            List<string> modifiedTokens = new List<string>();
            // A null list is accepted and leaves the exclusion list empty.
            if (existingTokens != null)
            {
                foreach (CreateTokenInformation existingToken in existingTokens)
                {
                    modifiedTokens.Add(existingToken.TokenName);
                }
            }

            // Must run before InitializeUIWithToken, which reads cachedTokens, missingProcess and
            // missingToken set here.
            InitializeProcessList(token, modifiedTokens);
            if (token != null)
            {
                InitializeUIWithToken(token);
            }

            DordaRio.RegisterControl(this);
            // Called again because InitializeProcessList skips all work, including its own
            // validation, when there is no current item.
            ValidateToken();
        }

        public bool ReadOnly { get; set; }

        /// <summary>
        /// Public getter function to pull the data from the UI and return it in the proper class.
        /// </summary>
        public CreateTokenInformation TokenInformation
        {
            get
            {
                // A new object is built on every read, so changes to a returned instance do not
                // reach the dialog.
                return GetTokenFromUI();
            }
        }

        public bool HasNoTokens
        {
            // A missing-process placeholder counts as an item. With no current item nothing is
            // added, so this is true.
            get { return uxProcesses.Items.Count == 0;  }
        }

        public IServiceProvider Provider { get; set; }

        #region UI logic
        private CreateTokenInformation GetTokenFromUI()
        {
            CreateTokenInformation token = new CreateTokenInformation();
            token.IsExistingToken = true;
            // SelectedItem is null when the combo is empty, which leaves the name null.
            token.TokenName = (string)this.uxTokens.SelectedItem;
            token.ProcessName = (string)this.uxProcesses.SelectedItem;
            if (!this.isMultivalued)
            {
                token.IsMultivalued = false;
                token.AppendToExistingTokenValues = false;
                // The single value is always wrapped in a one-element array, even when the text is
                // empty.
                token.TokenValue = new string[] { this.uxTokenValue.Text };
            }
            else
            {
                token.IsMultivalued = true;
                // uxReplaceValues starts checked, so append is off unless the user picks it.
                token.AppendToExistingTokenValues = this.uxAppendValues.Checked;
                List<string> tokenValues = new List<string>();
                foreach (string value in this.uxMultiValuedControl.Values)
                {
                    tokenValues.Add(value);
                }
                token.TokenValue = tokenValues.ToArray();
            }
            return token;
        }

        /// <summary>
        /// Sets both validation messages and enables OK only when neither a placeholder process nor
        /// a placeholder token is in use. An empty message clears the error.
        /// </summary>
        private void ValidateToken()
        {
            bool processValid = string.IsNullOrEmpty(missingProcess);
            this.uxProcessesValidation.ErrorMessage = processValid ? string.Empty : string.Format(QuickFields.Processes.Resources.AssignedTokens_ProcessNotFound, this.missingProcess);
            bool tokenValid = string.IsNullOrEmpty(missingToken);
            this.uxTokensValidation.ErrorMessage = tokenValid ? string.Empty : string.Format(QuickFields.Processes.Resources.AssignedTokens_TokenNotFound, this.missingToken);
            this.uxOK.Enabled = processValid && tokenValid;
        }

        /// <summary>
        /// Populate UI with data
        /// </summary>
        /// <param name="token">The token information to be modified</param>
        private void InitializeUIWithToken(CreateTokenInformation token)
        {
            // A local that shadows the field. UpdateLayout assigns the field from it.
            bool isMultivalued = false;

            if (token != null)
            {
                Token foundToken = null;
                // The cache is only searched when the stored process was found.
                if (string.IsNullOrEmpty(this.missingProcess))
                {
                    // Token with matching process exists
                    List<Token> availableTokens;
                    cachedTokens.TryGetValue(token.ProcessName, out availableTokens);
                    if (availableTokens != null && string.IsNullOrEmpty(missingToken))
                    {
                        foreach (Token t in availableTokens)
                        {
                            if (t.Name == token.TokenName)
                            {
                                foundToken = t;
                                break;
                            }
                        }
                    }
                }

                // The type of the live token takes precedence, and the stored IsMultivalued flag
                // is used only when the process or token is missing. For example, if the stored
                // flag is false but the found token is Multivalued, the multivalued panel is
                // shown.
                isMultivalued = (foundToken != null) ? foundToken.Type.HasFlag(TokenType.Multivalued) : token.IsMultivalued;
                if (isMultivalued)
                {
                    this.uxMultiValuedControl.Values = token.TokenValue;
                    this.uxAppendValues.Checked = token.AppendToExistingTokenValues;

                }
                else
                {
                    // A null or empty value array shows an empty text box.
                    if (token.TokenValue != null && token.TokenValue.Length > 0)
                    {
                        this.uxTokenValue.Text = token.TokenValue[0];
                    }
                    else
                    {
                        this.uxTokenValue.Text = string.Empty;
                    }
                }
            }
            UpdateLayout(isMultivalued);
        }

        /// <summary>
        /// Bottom is dropped from the multivalued panel's anchor while the form height changes, so
        /// the resize does not stretch the panel. It is restored at the end so the panel grows with
        /// the form when the user resizes it.
        /// </summary>
        private void UpdateLayout(bool isMultivalued)
        {
            this.isMultivalued = isMultivalued;
            this.uxSingleValued.Visible = false;
            this.uxMultiValued.Visible = false;
                        this.uxMultiValued.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            
            if (isMultivalued)
            {
                // For example, a 200-pixel multivalued panel and a 60-pixel single-valued panel
                // make the form 140 pixels taller than singleValuedHeight.
                var difference = uxMultiValued.Height - uxSingleValued.Height;
                // The cap from single-valued mode is cleared first, or the new height would be
                // clamped.
                this.MaximumSize = Size.Empty;
                this.Height = this.singleValuedHeight + difference;
                this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.singleValuedHeight + 100);
                this.uxMultiValued.Visible = true;
            }
            else
            {
                // The minimum is lowered before shrinking, and the cap of maximumWidth by
                // singleValuedHeight is applied only after the height already fits. This pins the
                // height in single-valued mode.
                this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.singleValuedHeight);
                this.Height = this.singleValuedHeight;
                this.MaximumSize = new System.Drawing.Size(maximumWidth, singleValuedHeight);
                this.uxSingleValued.Visible = true;
            }
                        this.uxMultiValued.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            
        }
        #endregion UI logic 

        #region Event handling

        /// <summary>
        /// Event handler for when the token value text is required to resolve tokens. This is responsible for properly populating the tokens dialog.
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">The token resolution arguments</param>
        private void HandleResolvingTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            // Lists every token the session makes available to the current item. Unlike
            // GenerateTokenMenuItems, this does not drop the tokens the item itself creates.
            ISessionItem item = BPManager.Instance.CurrentItem;
            Session session = BPManager.Instance.CurrentSession as Session;
            List<ControlWithTokens.TokenListMenuItem> tokens = new List<ControlWithTokens.TokenListMenuItem>();
            foreach (var token in session.GetItemAvailableTokens(item))
            {
                tokens.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name, token.Type.HasFlag(TokenType.Multivalued)));
            }
            if (this.Provider != null)
            {
                // The service is optional. When present, it adds extra menu tokens and the custom
                // token names.
                ITokenTextboxService textboxService = (ITokenTextboxService)this.Provider.GetService(typeof(ITokenTextboxService));
                if (textboxService != null)
                {
                    tokens.AddRange(textboxService.AdditionalTokens);
                    e.CustomTokens = textboxService.CustomTokenNames;
                }
            }
            e.Tokens = tokens;
        }

        private void ShowHelp()
        {
            DordaRio.ShowHelp(this);
        }

        /// <summary>
        /// Help button has been clicked. Present help information.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Args associated with this event</param>
        private void uxHelp_Click(object sender, EventArgs e)
        {
            this.ShowHelp();
        }

        /// <summary>
        /// Fired when process list changes. Sets tokens shown.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Args associated with the event.</param>
        private void uxProcesses_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Leaving the placeholder process removes it from the list and clears the flag.
            // SelectedIndex is read afterwards, so it refers to the list without the placeholder.
            if (!string.IsNullOrEmpty(this.missingProcess) && (string)this.uxProcesses.SelectedItem != this.missingProcess)
            {
                this.uxProcesses.Items.Remove(this.missingProcess);
                this.missingProcess = null;
            }
            // No initial token is passed, so the first token of the new process is selected and no
            // token placeholder is added.
            this.UpdateTokenList(this.uxProcesses.SelectedIndex, null);
        }
        #endregion Event handling

        #region Populating UI

        /// <summary>
        /// Fills in the list of processes that are available for update token process to reference.
        /// </summary>
        /// <param name="initToken">Token Name of which the initial process is selected.</param>
        /// <param name="modifiedTokens">A list of token names that are occupied by updated tokens</param>
        private void InitializeProcessList(CreateTokenInformation initToken, IList<string> modifiedTokens)
        {
            // With no current item nothing is listed, and HasNoTokens is true.
            ISessionItem item = BPManager.Instance.CurrentItem;
            Session session = BPManager.Instance.CurrentSession as Session;

            // List of tokens not included: 
            // 1. The tokens that a process creates.
            // 2. Tokens that have been created in a previous Create Token step. If the user is editing a Create Token step, don't filter
            // the tokens that it created.
            if (item != null)
            {
                @missingProcess = null;
                int initProcessIndex = -1;
                List<Token> tokenList = new List<Token>();
                tokenList.AddRange(session.GetItemAvailableTokens(item));
                List<int> indices = new List<int>();
                for (int i = 0; i < tokenList.Count; i++)
                {
                    // Excludes tokens created by the current item, and tokens already assigned by
                    // other entries of this process except the one being edited. For example, with
                    // other entries "A" and "B" while editing "A", "B" is dropped and "A" is kept.
                    if (tokenList[i].Parent == item || (modifiedTokens.Contains(tokenList[i].Name) && (initToken == null || !initToken.TokenName.Equals(tokenList[i].Name))))
                    {
                        // Inserting at the front keeps the indices in descending order, so each
                        // RemoveAt leaves the indices still pending unchanged. For example,
                        // matches at 1 and 4 are removed as 4, then 1.
                        indices.Insert(0, i);
                    }
                }
                foreach (int x in indices)
                {
                    tokenList.RemoveAt(x);
                }
                foreach (var tok in tokenList)
                {
                    // Tokens parent == null is the session parent. Don't add tokens with session as parent into the list.
                    if (tok.Parent != null && tok.Parent.ItemType == SessionItemType.Process)
                    {
                        string processName = tok.Parent.Name;
                        if (!this.uxProcesses.Items.Contains(processName))
                        {
                            this.uxProcesses.Items.Add(processName);
                        }
                        if (!this.cachedTokens.ContainsKey(processName))
                        {
                            this.cachedTokens.Add(processName, new List<Token>());
                        }
                        if (initToken != null)
                        {
                            // Example: token T is created by P1, P2 and P3, and P2 is stored. P1
                            // is taken first, P2 replaces it because it is the stored process, and
                            // P3 is rejected because the current pick is already P2.
                            if (tok.Name == initToken.TokenName && (initProcessIndex == -1 || processName == initToken.ProcessName || (string)this.uxProcesses.Items[initProcessIndex] != initToken.ProcessName))
                            {
                                // If several processes create a token with this name, the stored
                                // process is preferred; otherwise the last one listed wins.
                                initProcessIndex = this.uxProcesses.Items.IndexOf(processName);
                            }
                        }
                        this.cachedTokens[processName].Add(tok);
                    }
                }

                // If no listed process creates the stored token, fall back to a new entry or to
                // the stored process name.
                if (initProcessIndex == -1)
                {
                    // No matching configured process
                    if (initToken == null)
                    {
                        // New condition
                        initProcessIndex = 0;
                    }
                    else
                    {
                        // Missing configured process
                        if (string.IsNullOrEmpty(initToken.ProcessName))
                        {
                            // A blank stored name is shown under a fixed placeholder label.
                            initToken.ProcessName = "(unknown process)";
                        }

                        // Show that the process is missing
                        if (!this.uxProcesses.Items.Contains(initToken.ProcessName))
                        {
                            // Add returns the new item's index. The name becomes a placeholder
                            // that blocks OK until another process is chosen.
                            initProcessIndex = this.uxProcesses.Items.Add(initToken.ProcessName);
                            missingProcess = initToken.ProcessName;
                        }
                        else
                        {
                            // The process is listed but does not create this token. missingProcess
                            // stays null, and UpdateTokenList adds the token as a placeholder
                            // instead.
                            initProcessIndex = this.uxProcesses.Items.IndexOf(initToken.ProcessName);
                        }
                    }
                }

                // Skips selection when the list is empty, for example a new entry with no
                // processes, where the index is 0 but the count is 0.
                if (initProcessIndex < this.uxProcesses.Items.Count)
                {
                    // Populate Tokens combo box
                    this.uxProcesses.SelectedIndex = initProcessIndex;
                    // Setting SelectedIndex above raises uxProcesses_SelectedIndexChanged, which
                    // already filled the tokens with no initial token. This call refills them and
                    // selects the stored token or adds it as a placeholder.
                    UpdateTokenList(initProcessIndex, initToken);
                }
                this.ValidateToken();
            }
        }


        /// <summary>
        /// Updates the list of token names based on the process that is selected
        /// </summary>
        /// <param name="selectedProcessIndex">The process that is selected in the process combo box</param>
        /// <param name="initToken">The token to initialize the UI with</param>
        private void UpdateTokenList(int selectedProcessIndex, CreateTokenInformation initToken)
        {
            // While a placeholder process is in use, its name is used directly. It has no cache
            // entry, so the token list holds only the token placeholder.
            string selectedProcessName = string.IsNullOrEmpty(missingProcess) ? (string)this.uxProcesses.Items[selectedProcessIndex] : missingProcess;

            this.uxTokens.Items.Clear();
            // Clearing the items removes any earlier token placeholder, so the flag is reset with
            // it.
            missingToken = null;
            int initTokenIndex = -1;

            if (string.IsNullOrEmpty(missingProcess) && this.cachedTokens.ContainsKey(selectedProcessName))
            {
                foreach (var token in this.cachedTokens[selectedProcessName])
                {
                    this.uxTokens.Items.Add(token.Name);
                    if (initToken != null)
                    {
                        // If the name appears twice, the last match is selected.
                        if (token.Name == initToken.TokenName)
                        {
                            // Setting the value of the token field
                            initTokenIndex = this.uxTokens.Items.Count - 1;
                        }
                    }
                }
            }

            if (initTokenIndex == -1)
            {
                // Token not found
                if (initToken == null)
                {
                    // New condition
                    initTokenIndex = 0;
                }
                else
                {
                    // Missing configured token
                    initTokenIndex = this.uxTokens.Items.Add(initToken.TokenName);
                    // A stored token that the selected process no longer creates is appended as a
                    // placeholder and blocks OK.
                    missingToken = initToken.TokenName;
                }
            }
            // Guards the empty case of a new entry for a process with no tokens. Setting
            // SelectedIndex raises uxTokens_SelectedIndexChanged, which applies the layout for the
            // selected token.
            if (initTokenIndex < this.uxTokens.Items.Count)
            {
                this.uxTokens.SelectedIndex = initTokenIndex;
            }
            this.ValidateToken();
        }

        /// <summary>
        /// Gets the list of available tokens that the value can reference
        /// </summary>
        /// <returns>A list of all available tokens</returns>
        private List<ControlWithTokens.TokenListMenuItem> GenerateTokenMenuItems()
        {
            // Builds the value menu from the tokens available to the current item, minus those the
            // item creates itself. Tokens assigned by other entries stay available for use inside
            // values.
            List<ControlWithTokens.TokenListMenuItem> availableTokens = new List<ControlWithTokens.TokenListMenuItem>();
            ISessionItem item = BPManager.Instance.CurrentItem;
            Session session = BPManager.Instance.CurrentSession as Session;

            if (item != null)
            {
                List<Token> tokenList = new List<Token>();
                tokenList.AddRange(session.GetItemAvailableTokens(item));
                List<int> indices = new List<int>();
                for (int i = 0; i < tokenList.Count; i++)
                {
                    if (tokenList[i].Parent == item)
                    {
                        // Inserted at the front so the removals below run from the highest index
                        // down.
                        indices.Insert(0, i);
                    }
                }
                // Tokens generated by this process do not appear in this list
                foreach (int x in indices)
                {
                    tokenList.RemoveAt(x);
                }

                TokenHelper.AddTokensToMenu(tokenList, availableTokens);
            }
            return availableTokens;
        }

        /// <summary>
        /// Recomputes the list on each request so it reflects the session at that moment.
        /// </summary>
        private void HandleGetTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            List<ControlWithTokens.TokenListMenuItem> availableTokens = GenerateTokenMenuItems();
            e.Value = availableTokens.ToArray();
            e.Handled = true;
        }

        private void uxTokens_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The process combo's text is the cache key. A placeholder token is not in the cache,
            // so selecting it leaves the layout unchanged.
            string processName = this.uxProcesses.Text;
            if (this.cachedTokens.ContainsKey(processName))
            {
                string tokenName = (string) this.uxTokens.SelectedItem;
                foreach (Token token in this.cachedTokens[processName])
                {
                    if (token.Name == tokenName)
                    {
                        // Moving off a placeholder token to a listed token removes the placeholder
                        // and clears the flag.
                        if (!string.IsNullOrEmpty(this.missingToken) && tokenName != this.missingToken)
                        {
                            this.uxTokens.Items.Remove(this.missingToken);
                            this.missingToken = null;
                        }
                        // Switches panels and form height to match the selected token's type.
                        this.UpdateLayout((token.Type & TokenType.Multivalued) == TokenType.Multivalued);
                        break;
                    }
                }
            }
            this.ValidateToken();
        }
        #endregion Populating UI

        private ComboBox uxProcesses;
        private Label uxProcessesLabel;
        private Label uxTokensLabel;
        private ComboBox uxTokens;
        private Label uxTokenValueLabel;
        private ControlWithTokens uxTokenValueContainer;
        private TokenTextBox uxTokenValue;
        private Button uxHelp;
        private Button uxCancel;
        private Button uxOK;
        private RtlPanel uxSingleValued;
        private RtlPanel uxMultiValued;
        private QuickFields.UI.MultivaluedTokenValueControl uxMultiValuedControl;
        private System.Windows.Forms.Label uxValueLabel;
        private System.Windows.Forms.RadioButton uxAppendValues;
        private System.Windows.Forms.RadioButton uxReplaceValues;
        private FlowPanelWithLabels uxSelectionContainer;
        private FlowPanel uxTokensContainer;
        private FlowPanel uxProcessesContainer;
        /// <summary>
        /// Show the error messages that ValidateToken sets next to the process and token combos.
        /// </summary>
        private ValidationButton uxProcessesValidation;
        private ValidationButton uxTokensValidation;

        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateTokenDialog));
            this.uxProcesses = new System.Windows.Forms.ComboBox();
            this.uxProcessesLabel = new System.Windows.Forms.Label();
            this.uxTokensLabel = new System.Windows.Forms.Label();
            this.uxTokens = new System.Windows.Forms.ComboBox();
            this.uxTokenValueLabel = new System.Windows.Forms.Label();
            this.uxTokenValueContainer = new Obnevio.UI.ControlWithTokens();
            this.uxTokenValue = new Obnevio.UI.TokenTextBox();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxSingleValued = new Obnevio.UI.RtlPanel();
            this.uxMultiValued = new Obnevio.UI.RtlPanel();
            this.uxAppendValues = new System.Windows.Forms.RadioButton();
            this.uxReplaceValues = new System.Windows.Forms.RadioButton();
            this.uxMultiValuedControl = new Obnevio.QuickFields.UI.MultivaluedTokenValueControl();
            this.uxValueLabel = new System.Windows.Forms.Label();
            this.uxSelectionContainer = new Obnevio.UI.FlowPanelWithLabels();
            this.uxTokensContainer = new Obnevio.UI.FlowPanel();
            this.uxProcessesContainer = new Obnevio.UI.FlowPanel();
            this.uxTokensValidation = new Obnevio.UI.ValidationButton();
            this.uxProcessesValidation = new Obnevio.UI.ValidationButton();
            this.uxTokenValueContainer.SuspendLayout();
            this.uxSingleValued.SuspendLayout();
            this.uxMultiValued.SuspendLayout();
            this.uxSelectionContainer.SuspendLayout();
            this.uxTokensContainer.SuspendLayout();
            this.uxProcessesContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxProcesses
            // 
            resources.ApplyResources(this.uxProcesses, "uxProcesses");
            this.uxProcesses.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxProcesses.FormattingEnabled = true;
            this.uxProcesses.Name = "uxProcesses";
            this.uxProcesses.SelectedIndexChanged += new System.EventHandler(this.uxProcesses_SelectedIndexChanged);
            // 
            // uxProcessesLabel
            // 
            resources.ApplyResources(this.uxProcessesLabel, "uxProcessesLabel");
            this.uxProcessesLabel.Name = "uxProcessesLabel";
            // 
            // uxTokensLabel
            // 
            resources.ApplyResources(this.uxTokensLabel, "uxTokensLabel");
            this.uxTokensLabel.Name = "uxTokensLabel";
            // 
            // uxTokens
            // 
            resources.ApplyResources(this.uxTokens, "uxTokens");
            this.uxTokens.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxTokens.FormattingEnabled = true;
            this.uxTokens.Name = "uxTokens";
            this.uxTokens.SelectedIndexChanged += new System.EventHandler(this.uxTokens_SelectedIndexChanged);
            // 
            // uxTokenValueLabel
            // 
            resources.ApplyResources(this.uxTokenValueLabel, "uxTokenValueLabel");
            this.uxTokenValueLabel.Name = "uxTokenValueLabel";
            // 
            // uxTokenValueContainer
            // 
            resources.ApplyResources(this.uxTokenValueContainer, "uxTokenValueContainer");
            this.uxTokenValueContainer.ArrangeByTabOrder = true;
            this.uxTokenValueContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxTokenValueContainer.Controls.Add(this.uxTokenValue);
            this.uxTokenValueContainer.InputControl = this.uxTokenValue;
            this.uxTokenValueContainer.IsValidationWarning = false;
            this.uxTokenValueContainer.Name = "uxTokenValueContainer";
            this.uxTokenValueContainer.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)((Obnevio.UI.FlowPanel.AutoResize.H | Obnevio.UI.FlowPanel.AutoResize.Center)));
            this.uxTokenValueContainer.ShowTokenDialogItem = true;
            this.uxTokenValueContainer.ValidationError = " ";
            this.uxTokenValueContainer.ValidationErrors = null;
            // 
            // uxTokenValue
            // 
            this.uxTokenValue.AllowDrop = true;
            resources.ApplyResources(this.uxTokenValue, "uxTokenValue");
            this.uxTokenValue.CaptionText = null;
            this.uxTokenValue.Name = "uxTokenValue";
            this.uxTokenValue.SupportsTokenEditor = true;
            this.uxTokenValue.UseInternalContextMenu = true;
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
            // uxSingleValued
            // 
            resources.ApplyResources(this.uxSingleValued, "uxSingleValued");
            this.uxSingleValued.Controls.Add(this.uxTokenValueLabel);
            this.uxSingleValued.Controls.Add(this.uxTokenValueContainer);
            this.uxSingleValued.Name = "uxSingleValued";
            this.uxSingleValued.RightToLeftLayout = false;
            // 
            // uxMultiValued
            // 
            resources.ApplyResources(this.uxMultiValued, "uxMultiValued");
            this.uxMultiValued.Controls.Add(this.uxAppendValues);
            this.uxMultiValued.Controls.Add(this.uxReplaceValues);
            this.uxMultiValued.Controls.Add(this.uxMultiValuedControl);
            this.uxMultiValued.Controls.Add(this.uxValueLabel);
            this.uxMultiValued.Name = "uxMultiValued";
            this.uxMultiValued.RightToLeftLayout = false;
            // 
            // uxAppendValues
            // 
            resources.ApplyResources(this.uxAppendValues, "uxAppendValues");
            this.uxAppendValues.Name = "uxAppendValues";
            this.uxAppendValues.TabStop = true;
            this.uxAppendValues.UseVisualStyleBackColor = true;
            // 
            // uxReplaceValues
            // 
            resources.ApplyResources(this.uxReplaceValues, "uxReplaceValues");
            this.uxReplaceValues.Checked = true;
            this.uxReplaceValues.Name = "uxReplaceValues";
            this.uxReplaceValues.TabStop = true;
            this.uxReplaceValues.UseVisualStyleBackColor = true;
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
            this.uxMultiValuedControl.Tokens = null;
            this.uxMultiValuedControl.WrapEnterKeyNavigation = false;
            // 
            // uxValueLabel
            // 
            resources.ApplyResources(this.uxValueLabel, "uxValueLabel");
            this.uxValueLabel.Name = "uxValueLabel";
            // 
            // uxSelectionContainer
            // 
            resources.ApplyResources(this.uxSelectionContainer, "uxSelectionContainer");
            this.uxSelectionContainer.Control1 = this.uxProcessesContainer;
            this.uxSelectionContainer.Control2 = this.uxTokensContainer;
            this.uxSelectionContainer.Controls.Add(this.uxProcessesLabel);
            this.uxSelectionContainer.Controls.Add(this.uxTokensLabel);
            this.uxSelectionContainer.Controls.Add(this.uxProcessesContainer);
            this.uxSelectionContainer.Controls.Add(this.uxTokensContainer);
            this.uxSelectionContainer.Label1 = this.uxProcessesLabel;
            this.uxSelectionContainer.Label2 = this.uxTokensLabel;
            this.uxSelectionContainer.MinimumControlWidth = 0;
            this.uxSelectionContainer.Name = "uxSelectionContainer";
            // 
            // uxTokensContainer
            // 
            resources.ApplyResources(this.uxTokensContainer, "uxTokensContainer");
            this.uxTokensContainer.ArrangeByTabOrder = true;
            this.uxTokensContainer.Controls.Add(this.uxTokensValidation);
            this.uxTokensContainer.Controls.Add(this.uxTokens);
            this.uxTokensContainer.Name = "uxTokensContainer";
            this.uxTokensContainer.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)((Obnevio.UI.FlowPanel.AutoResize.H | Obnevio.UI.FlowPanel.AutoResize.Center)));
            // 
            // uxProcessesContainer
            // 
            resources.ApplyResources(this.uxProcessesContainer, "uxProcessesContainer");
            this.uxProcessesContainer.ArrangeByTabOrder = true;
            this.uxProcessesContainer.Controls.Add(this.uxProcessesValidation);
            this.uxProcessesContainer.Controls.Add(this.uxProcesses);
            this.uxProcessesContainer.Name = "uxProcessesContainer";
            this.uxProcessesContainer.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)((Obnevio.UI.FlowPanel.AutoResize.H | Obnevio.UI.FlowPanel.AutoResize.Center)));
            // 
            // uxTokensValidation
            // 
            this.uxTokensValidation.DisabledAlpha = ((byte)(0xC8));
            resources.ApplyResources(this.uxTokensValidation, "uxTokensValidation");
            this.uxTokensValidation.Name = "uxTokensValidation";
            this.uxTokensValidation.RightToLeftLayout = false;
            // 
            // uxProcessesValidation
            // 
            this.uxProcessesValidation.DisabledAlpha = ((byte)(0xC8));
            resources.ApplyResources(this.uxProcessesValidation, "uxProcessesValidation");
            this.uxProcessesValidation.Name = "uxProcessesValidation";
            this.uxProcessesValidation.RightToLeftLayout = false;
            // 
            // UpdateTokenDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxMultiValued);
            this.Controls.Add(this.uxSingleValued);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxSelectionContainer);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateTokenDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.uxTokenValueContainer.ResumeLayout(false);
            this.uxTokenValueContainer.PerformLayout();
            this.uxSingleValued.ResumeLayout(false);
            this.uxSingleValued.PerformLayout();
            this.uxMultiValued.ResumeLayout(false);
            this.uxMultiValued.PerformLayout();
            this.uxSelectionContainer.ResumeLayout(false);
            this.uxSelectionContainer.PerformLayout();
            this.uxTokensContainer.ResumeLayout(false);
            this.uxProcessesContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code
    }
}
