/*
 * A link-styled label shows a chain of token function matches and lets the user edit it in a modal
 * picker dialog. Clicking the enabled link copies the multi-valued flag, both token lists and the
 * current matches into a TokenFunctionPicker. If the picker returns OK, its result goes back
 * through the TokenFunctionMatches setter, which rewrites the link text and raises ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using static Obnevio.UI.ControlWithTokens;

namespace Obnevio.UI
{
    public class TokenFunctionLink : EvsaTroLabel
    {
        private bool tokenIsMultiValued = false;
        private List<TokenFunctionMatch> tokenFunctionMatches = new List<TokenFunctionMatch>();
        public TokenFunctionLink() : base() { }

        public bool TokenIsMultiValued
        {
            get { return tokenIsMultiValued; }
            set { tokenIsMultiValued = value; }
        }

        public ReadOnlyCollection<TokenListMenuItem> Tokens { get; set; }
        public ReadOnlyCollection<TokenListMenuItem> AllTokens { get; set; }

        /// <summary>Notifies clients that the <see cref="TokenFunctionLink.TokenFunctionMatches"/> property has changed.</summary>
        public event EventHandler<ChangedEventArgs<TokenFunctionMatch[]>> ValueChanged;

        public List<TokenFunctionMatch> TokenFunctionMatches
        {
            get { return this.tokenFunctionMatches; }
            set
            {
                // The old list is kept so the event can report it; the event fires on every
                // assignment, even of the same list.
                List<TokenFunctionMatch> old_value = tokenFunctionMatches;
                tokenFunctionMatches = value;
                this.Text = GetDisplayText(value);
                OnValueChanged(old_value, value);
            }
        }

        protected virtual string GetDisplayText(List<TokenFunctionMatch> value)
        {
            // With no matches, the link shows the prompt to select a function.
            if (value == null || value.Count == 0)
            {
                return Resource.TokenEditor_SelectFunction;
            }
            StringBuilder sb = new StringBuilder();

            foreach (TokenFunctionMatch functionMatch in value)
            {
                // The separator goes only between items, so matches A, B and C read "A → B → C".
                if (sb.Length > 0)
                {
                    sb.Append(" → ");
                }
                sb.Append(functionMatch.GetDisplayString());
            }
            return sb.ToString();
        }

        /// <summary>Raises the <see cref="TokenFunctionLink.ValueChanged"/> event.</summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected virtual void OnValueChanged(List<TokenFunctionMatch> oldValue, List<TokenFunctionMatch> newValue)
        {
            // With no subscribers nothing is raised; the arrays give handlers copies that later
            // edits to the lists do not change.
            if (ValueChanged != null)
            {
                ValueChanged(this, new ChangedEventArgs<TokenFunctionMatch[]>(
                    oldValue == null ? null : oldValue.ToArray(),
                    newValue == null ? null : newValue.ToArray()));
            }
        }

        /// <summary>Raises the LinkClicked event.</summary>
        /// <param name="e">A LinkLabelLinkClickedEventArgs that contains the event data.</param>
        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);

            // A disabled link still runs the base click handling but opens no dialog.
            if (this.Enabled)
            {
                using (TokenFunctionPicker picker = new TokenFunctionPicker())
                {
                    picker.TokenIsMultiValued = tokenIsMultiValued;
                    picker.Tokens = this.Tokens;
                    picker.AllTokens = this.AllTokens;
                    picker.FunctionMatches = this.TokenFunctionMatches;
                    // Any result other than OK leaves the matches and text unchanged and raises no
                    // event.
                    if (picker.ShowDialogRtl(this) == DialogResult.OK)
                    {
                        // Assigning through the property, not the field, updates the text and
                        // raises ValueChanged.
                        this.TokenFunctionMatches = picker.FunctionMatches;
                    }
                }
            }
        }
    }
}
