using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

using System;
using System.Collections.Generic;
using Obnevio.UI;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Control with a check box that determines whether the tokens are enabled
    /// </summary>
    public partial class CheckBoxWithTokensEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Creates the control and hooks up its event handlers
        /// </summary>
        public CheckBoxWithTokensEditControl()
        {
            InitializeComponent();
            uxPath.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(uxTextBox_ResolveTokens);
            uxUsePath.CheckedChanged += new EventHandler(UsePath_CheckedChanged);
            uxPath.LostFocus += new EventHandler(Path_LostFocus);
        }

        #region EditPanelControlBase Overrides

        /// <summary>
        /// Gets the request of what type of value is expected to be in the edited structured property
        /// </summary>
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Pair<bool, string>);
            }
        }

        /// <summary>
        /// Determines the height of the control
        /// </summary>
        /// <param name="proposedWidth"></param>
        /// <returns></returns>
        public override int GetHeight(int proposedWidth)
        {
            // The height is the checkbox height at the proposed width plus the margins between it
            // and the token field, plus the token field height.
            return uxUsePath.GetHeight(proposedWidth) + uxUsePath.Margin.Bottom + uxTokens.Margin.Top + uxTokens.Height;
        }

        /// <summary>
        /// Select the check box if the user wants to edit the property
        /// </summary>
        public override void EditProperty()
        {
            uxUsePath.Focus();
        }

        /// <summary>
        /// Focus on the text box if it is enabled
        /// </summary>
        public override void EditValue()
        {
            // The first call only puts focus on the checkbox, a second call moves into the path
            // when it is checked, and otherwise focus moves on to the next property.
            if (!ContainsFocus)
            {
                uxUsePath.Focus();
            } 
            else if (uxUsePath.ContainsFocus && uxUsePath.Checked)
            {
                // Select everything in the text box so the user can see
                // all tokens.  (Selecting all text due to a token expansion
                // can sometimes cause focus to move away from the text box.)
                uxPath.SelectAll();

                // Focus moves to the text box after we do the select all 
                uxPath.Focus();
            }
            else
            {
                SelectNextProperty();
	        }
        }

        /// <summary>
        /// Causes control to report its value to the containing control
        /// </summary>
        public override void Save()
        {
            Value = new Pair<bool, string>(uxUsePath.Checked, uxPath.Text);
        }

        /// <summary>
        /// Take the value of the structured property and put it in the control
        /// </summary>
        public override void Load()
        {
            // Value must already be a Pair<bool, string>; any other value makes the cast throw.
            Pair<bool, string> pair = (Pair<bool, string>)Value;
            uxPath.Text = pair.Second;
            // Setting Checked raises CheckedChanged, which calls Save, so Value is rewritten from
            // the controls while it loads; the text is set first so that save carries the loaded
            // path.
            uxUsePath.Checked = pair.First;
        }

        /// <summary>
        /// Tell the control to load its value from the structured property
        /// </summary>
        /// <param name="e">Provides data for the LfEventArgs event</param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloading on every value change keeps the controls in step with changes made outside
            // this control.
            Load();
        }

        /// <summary>
        /// Tell the contents of the control to indicate whether the value of the bound
        /// structured properties can be modified by the user through this control
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            uxUsePath.Enabled = !ReadOnly;
            // Tokens can only be edited when the control is writable and the checkbox is ticked;
            // UsePath_CheckedChanged repeats this rule.
            uxTokens.Enabled = !ReadOnly && uxUsePath.Checked;
        }

        /// <summary>
        /// Tell the contents of the control to update the context menu
        /// </summary>
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // A new context can offer different tokens, so the cache is cleared and the existing
            // text is parsed again against the new list.
            uxPath.ResetTokenCache();
            uxPath.ReparseTokens();
        }

        /// <summary>
        /// Uses the instructions of the edited property as the check box text
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            if (Context != null)
            {
                foreach (Attribute attribute in Context.PropertyDescriptor.Attributes)
                {
                    InstructionsAttribute instructionsAttribute = attribute as InstructionsAttribute;
                    if (instructionsAttribute != null)
                    {
                        uxUsePath.Text = instructionsAttribute.Instructions;
                        break;
                    }
                }
            }
            
            // The checkbox caption is set before base.OnLoad runs; only the first
            // InstructionsAttribute found is used.
            base.OnLoad(e);
        }

        /// <summary>
        /// Extra tokens specific to this edit panel
        /// </summary>
        protected virtual List<string> ExtraTokens
        {
            get
            {
                return new List<string>();
            }
        }

        #endregion

        #region Control Event Handlers

        /// <summary>
        /// Save the path when the text box loses focus and its text has changed
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">An EventArgs object describing the event</param>
        private void Path_LostFocus(object sender, EventArgs e)
        {
            // Saves only when the text has changed, or when Value is not yet a pair, so that
            // leaving the field unchanged raises no property change.
            if (Value is Pair<bool, string>)
            {
                if (((Pair<bool, string>)Value).Second != uxPath.Text)
                {
                    Save();
                }
            }
            else
            {
                Save();
            }
        }

        /// <summary>
        /// Validate control when usePath changes
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">An EventArgs object describing the event</param>
        private void UsePath_CheckedChanged(object sender, EventArgs e)
        {
            Save();
            uxTokens.Enabled = !ReadOnly && uxUsePath.Checked;
        }

        /// <summary>
        /// Get tokens when requested
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">An EventArgs object describing the event</param>
        private void uxTokens_GetTokens(object sender, Obnevio.RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            e.Value = GetTokenMenu().ToArray();
        }

        /// <summary>
        /// Resolves the tokens for the uxTextBox
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">An ResolveTokenEventsArgs object describing the event</param>
        private void uxTextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            e.Tokens = GetTokenMenu();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the list of available tokens
        /// </summary>
        private List<ControlWithTokens.TokenListMenuItem> GetTokenMenu()
        {
            List<ControlWithTokens.TokenListMenuItem> tokens = new List<ControlWithTokens.TokenListMenuItem>();

            // Extra tokens come first in the menu, followed by the file and page-path tokens and
            // then the session tokens.
            foreach (string extraToken in ExtraTokens)
            {
                tokens.Add(new ControlWithTokens.TokenListMenuItem(extraToken, extraToken, false));
            }

            tokens.Add(new ControlWithTokens.TokenListMenuItem(Resources.CustomProcessFileToken, Resources.CustomProcessFileToken, false));
            tokens.Add(new ControlWithTokens.TokenListMenuItem(Resources.CustomProcessPagePathToken, Resources.CustomProcessPagePathToken, false));

            ISessionItem currentItem = BPManager.Instance.CurrentItem;
            Session currentSession = BPManager.Instance.CurrentSession as Session;
            // currentSession is assumed non-null whenever there is a current item; with no current
            // item only the fixed tokens are offered.
            if (currentItem != null)
            {
                List<Token> availableTokens = new List<Token>(currentSession.GetItemAvailableTokens(currentItem));
                // Iterates over a copy so tokens can be removed from the list during the loop;
                // tokens whose parent is the item itself are left out of the menu.
                foreach (Token token in availableTokens.ToArray())
                {
                    if (token.Parent == currentItem)
                    {
                        availableTokens.Remove(token);
                    }
                }

                TokenHelper.AddTokensToMenu(availableTokens, tokens);
            }

            return tokens;
        }
        #endregion
    }
}
