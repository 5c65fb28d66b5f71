/*
 * Provides the condition editor's token editing dialogs for the process proxy passed to
 * Initialize. FormatTokenValue opens a token editor. Its action link calls TestProcess, which runs
 * the proxy's processes once and caches the resulting page in testPaged. It then sends the values
 * of the token's first match back into the open dialog. ChangeTokenType shows a token type picker
 * and returns the original type when the user cancels. Initialize should run first; otherwise item
 * stays null, the action link is hidden and the dialog stays editable.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.Processes;
using Obnevio.QuickFields.Runtime;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.ComponentModel.Conditions
{
    /// <summary>
    /// Designer for Conditions.
    /// </summary>
    public class FormattedConditionDesigner : IConditionExEditControlDesigner, IEditPanelControlDesigner, IInitialize
    {
        /// <summary>
        /// Set by Initialize, and null when the value given is not a ProcessProxy.
        /// </summary>
        private ProcessProxy item;
        /// <summary>
        /// Page from the first successful test run, kept for the designer's lifetime so later
        /// action link clicks reuse it without running the processes again.
        /// </summary>
        private Page testPaged;

        /// <summary>
        /// Initializes the designer.
        /// </summary>
        /// <param name="provider">A container object.</param>
        /// <param name="value">Container's value.</param>
        public void Initialize(IServiceProvider provider, object value)
        {
            this.item = value as ProcessProxy;
        }

        /// <summary>
        /// Gets whether the designer supports token formatting.
        /// </summary>
        public bool SupportsTokenFormatting
        {
            get { return true; }
        }

        /// <summary>
        /// Gets whether the designer shows token categories.
        /// </summary>
        public virtual bool ShowCategories
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a formatted token's value.
        /// </summary>
        /// <param name="parent">Parent window.</param>
        /// <param name="token">Token value.</param>
        /// <returns>Formatted token value.</returns>
        public string FormatTokenValue(IWin32Window parent, string token)
        {
            using (TokenEditorDialog dlg = new TokenEditorDialog(new BPTokenResolver(), true /*filesystem*/))
            {
                dlg.RightToLeftLayout = true;
                // Layout direction follows the parent when it is a Control, otherwise the
                // application's main form.
                if (parent is Control)
                    dlg.RightToLeft = ((Control)parent).RightToLeft;
                else
                    dlg.RightToLeft = BPManager.Instance.MainForm.RightToLeft;

                dlg.TokenValue = token;
                // Editing is blocked only for a known item that is disabled; with no item the
                // dialog stays editable.
                dlg.ReadOnly = this.item != null && !this.item.Enabled;
                dlg.ActionLinkVisible = (this.item != null);
                dlg.ActionLinkText = Resources.GetProcessValues;
                // The handler passes the token as it was when the dialog opened, not any edits
                // made in the dialog since.
                dlg.ActionLinkClicked += delegate (object e, EventArgs s)
                {
                    this.TestProcess(dlg, token);
                };

                if (dlg.ShowDialog(parent) == DialogResult.OK)
                {
                    return dlg.TokenValue;
                }
            }

            // Reached on Cancel or any result other than OK, so the caller gets its input back
            // unchanged.
            return token;
        }

        /// <summary>
        /// Changes the token type of a given token.
        /// </summary>
        /// <param name="parent">Parent window.</param>
        /// <param name="tokenType">Type to change.</param>
        /// <returns>New token type.</returns>
        public TokenType ChangeTokenType(IWin32Window parent, TokenType tokenType)
        {
            using (BatchProcessor.UI.ChooseTokenTypeDialog dlg = new BatchProcessor.UI.ChooseTokenTypeDialog())
            {
                dlg.ShowMultivaluedCheckbox = false;
                dlg.HelpTopicID = "Condition Editor";
                dlg.TokenType = tokenType;

                if (dlg.ShowDialog(parent) == DialogResult.OK)
                {
                    return dlg.TokenType;
                }
            }

            return tokenType;
        }

        private void TestProcess(TokenEditorDialog dialog, string token)
        {
            // The processes run only while no page is cached. If the run throws, testPaged stays
            // null and the next click tries again.
            if (null == this.testPaged && this.item != null)
            {
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    using (var p = new ProcessTester(ProcessTester.Options.None))
                        this.testPaged = p.TestProcesses(this.item, null);
                }
                catch (Exception x)
                {
                    BPManager.ShowErrorBox(x.Message);
                    BaseProject.ShowErrorMessage(x, true);
                }

                Cursor.Current = Cursors.Default;
            }

            if (null != this.testPaged)
            {
                using (BPTokenResolver resolver = new BPTokenResolver(this.testPaged.Tokens))
                {
                    // Keeps line breaks inside resolved string values instead of turning them into
                    // spaces.
                    resolver.ConvertStringNewLinesToSpaces = false;

                    // Get result token if string is not empty
                    List<TokenParserMatch> matchList = TokenParser.RetrieveTokens(token);
                    // Only the first token found is resolved. For example, in a string holding two
                    // tokens, only the first one's values are shown.
                    if (token.Length > 0 && matchList.Count > 0)
                    {
                        TokenParserMatch match = matchList[0];
                        // Resolves the matched token name against the tokens from the test page
                        // and shows the resulting values as test input in the open dialog.
                        string[] resultTokenValues = resolver.ResolveTokensToArray(TokenParser.CreateToken(match.TokenName));
                        dialog.SetTestInputValues(resultTokenValues);
                    }
                }
            }
        }
    }
}
