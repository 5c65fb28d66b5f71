/*
 * A string-valued condition editor that nests a token-aware text box inside a token menu host.
 * Setting Value pushes the text into the box, selects all of it on the first assignment only, and
 * raises ValueChanged when the text differs. Losing focus pulls the edited text back and raises
 * the same event. The text box's token resolution and the menu's token request share one lazily
 * built list: the tokens available to the current session item, minus that item's own tokens.
 */
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using static Obnevio.UI.TokenTextBox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    public class TextBoxConditionExControl : RtlUserControl, IValued, ITextBoxContainer
    {
        /// <summary>
        /// Last committed text. It is null until Value is first set; after that the setter always
        /// stores a non-null string.
        /// </summary>
        private string value = null;
        /// <summary>
        /// Makes the select-all happen on the first Value assignment only, so later assignments
        /// leave the user's selection alone.
        /// </summary>
        private bool initialSelectionHasBeenMade = false;
        private List<TokenListMenuItem> tokens = null;
        private IContainer components = null;
        private Obnevio.UI.ControlWithTokens uxControlWithTokensMenu;
        private TokenTextBox uxText;

        public TextBoxConditionExControl()
        {
            InitializeComponent();
            this.uxText.MaxLength = Int32.MaxValue;
            // Both this handler and the menu handler below read the same cached Tokens list.
            this.uxText.ResolveTokens += new EventHandler<ResolveTokensEventArgs>(this.uxText_ResolveTokens);
            this.uxControlWithTokensMenu.GetAvailableTokens += new EventHandler<Obnevio.RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]>>(this.HandleGetTokens);
            this.uxControlWithTokensMenu.ShowTokenDialogItem = true;
        }


        public event EventHandler<ChangedEventArgs<object>> ValueChanged;

        public object Value
        {
            set
            {
                // Null becomes an empty string, and any other object goes through ToString, so
                // assigning 5 stores "5".
                String stringValue = (value == null) ? String.Empty : value.ToString();
                // A null old value counts as empty, so assigning null or "" to a fresh control
                // raises no ValueChanged.
                String oldStringValue = this.value == null ? String.Empty : this.value;
                this.value = stringValue;
                this.uxText.FieldValue = this.value;
                //initialize selection
                if (!this.initialSelectionHasBeenMade)
                {
                    this.uxText.SelectAll();
                    this.initialSelectionHasBeenMade = true;
                }
                //raise event
                if ((oldStringValue != stringValue))
                {
                    if (this.ValueChanged != null)
                        this.ValueChanged(this, new ChangedEventArgs<object>(oldStringValue, value));
                }
            }
            get
            {
                return this.value;
            }
        }

        public virtual Type ExpectedValueType
        {
            get { return typeof(String); }
        }

        private List<TokenListMenuItem> Tokens
        {
            get
            {
                // Built on first request and then reused for the life of the control.
                if (this.tokens == null)
                {
                    this.tokens = GetTokenMenu();
                }
                return this.tokens;
            }
        }

        private List<TokenListMenuItem> GetTokenMenu()
        {
            List<TokenListMenuItem> tokens = new List<TokenListMenuItem>();
            ISessionItem sessionItem = BPManager.Instance.CurrentItem;
            Obnevio.BatchProcessor.ComponentModel.Session session = BPManager.Instance.CurrentSession as Obnevio.BatchProcessor.ComponentModel.Session;
            if (sessionItem != null)
            {
                // Copies the session's tokens into a list so the ones owned by the current item
                // can be removed.
                List<Obnevio.BatchProcessor.ComponentModel.Token> availableTokens = new List<Obnevio.BatchProcessor.ComponentModel.Token>(session.GetItemAvailableTokens(sessionItem));
                //remove the current item
                foreach (Obnevio.BatchProcessor.ComponentModel.Token token in availableTokens.ToArray())
                {
                    // Skips tokens whose Parent is the current item itself, so the menu lists only
                    // tokens from other items.
                    if ((token.Parent == sessionItem))
                    {
                        availableTokens.Remove(token);
                    }
                }

                TokenHelper.AddTokensToMenu(availableTokens, tokens);
                return tokens;
            }
            // With no current item the result is an empty list, which Tokens caches like any other
            // result.
            return new List<TokenListMenuItem>();
        }

        private void HandleLeaveText(object sender, EventArgs e)
        {
            // Runs on LostFocus. If the box text matches the committed value, nothing is updated
            // and no event is raised.
            if (this.value != (String)this.uxText.FieldValue)
            {
                //raise event
                String oldValue = this.value;
                this.value = (String)this.uxText.FieldValue;
                if (this.ValueChanged != null)
                    this.ValueChanged(this, new ChangedEventArgs<object>(oldValue, this.value));
            }
        }

        private void uxText_ResolveTokens(object sender, ResolveTokensEventArgs e)
        {
            e.Tokens = this.Tokens;
        }

        private void HandleGetTokens(object sender, Obnevio.RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]> e)
        {
            // Hands the menu a fresh array copy of the cached list on each request.
            e.Value = this.Tokens.ToArray();
        }

        public Obnevio.UI.SelneDorBox TextBox
        {
            get { return this.uxText; }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextBoxConditionExControl));
            this.uxControlWithTokensMenu = new Obnevio.UI.ControlWithTokens();
            this.uxText = new TokenTextBox();
            this.uxControlWithTokensMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxControlWithTokensMenu
            // 
            resources.ApplyResources(this.uxControlWithTokensMenu, "uxControlWithTokensMenu");
            this.uxControlWithTokensMenu.BackColor = System.Drawing.Color.Transparent;
            this.uxControlWithTokensMenu.Controls.Add(this.uxText);
            this.uxControlWithTokensMenu.InputControl = this.uxText;
            this.uxControlWithTokensMenu.Name = "uxControlWithTokensMenu";
            this.uxControlWithTokensMenu.RightToLeftLayout = false;
            this.uxControlWithTokensMenu.ShowTokenDialogItem = true;
            // 
            // uxText
            // 
            this.uxText.AllowDrop = true;
            resources.ApplyResources(this.uxText, "uxText");
            this.uxText.CaptionText = null;
            this.uxText.Name = "uxText";
            this.uxText.SupportsGoToDefinition = false;
            this.uxText.SupportsTokenEditor = true;
            this.uxText.UseInternalContextMenu = true;
            this.uxText.LostFocus += new System.EventHandler(this.HandleLeaveText);
            // 
            // TextBoxConditionExControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxControlWithTokensMenu);
            this.Name = "TextBoxConditionExControl";
            this.uxControlWithTokensMenu.ResumeLayout(false);
            this.uxControlWithTokensMenu.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
