/*
 * A check box whose text and image serve as a tag's name and image, paired with a
 * ControlWithTokens that hosts a TokenTextBox for the tag comment. The token control is not a
 * child of the check box. OnParentChanged places it in the same parent, and other overrides keep
 * its tab index, width and visibility in step. Token resolution, go-to-definition and focus
 * changes from the comment editor are re-raised through this control's own events.
 * TagCommentChanged fires whenever the comment box loses focus.
 */
using System.Drawing;
using Obnevio.UI;
using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using System;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
    [HelpTopic(Keyword = "Tags")]
    public class TagEditControl2 : Obnevio.UI.LfCheckBox
    {
        public event EventHandler TagCommentChanged;
        private TokenTextBox uxTagComment = null;
        private ControlWithTokens uxTokenControl = null;
        private TagProperties tagProperties;
        /// <summary>
        /// These public delegate fields hide the inherited GotFocus and LostFocus events. Code here
        /// must cast to Control to reach the real events. Subscribers receive this control as
        /// sender and the focused part as the payload.
        /// </summary>
        public EventHandler<Obnevio.EventArgs<Control>> GotFocus;
        public EventHandler<Obnevio.EventArgs<Control>> LostFocus;
        public event EventHandler<TokenTextBox.ResolveTokensEventArgs> ResolveTokens;
        public event EventHandler<EventArgs<TokenParserMatch>> GoToDefinition;
        private System.ComponentModel.IContainer components;

        public TagEditControl2()
        {
            InitializeComponent();

            this.uxTagComment = new TokenTextBox();
            this.uxTagComment.AllowDrop = true;
            // With caching off and OnContextChanged resetting the cache, tokens are resolved again
            // through ResolveTokens rather than reused.
            this.uxTagComment.CacheTokens = false;
            this.uxTagComment.ResolveTokens += this.TagEditControl2_ResolveTokens;
            this.uxTagComment.GoToDefinition += this.TagEditControl2_GoToDefinition;
            this.uxTagComment.LostFocus += this.HandleCommentChanged;

            this.uxTokenControl = new ControlWithTokens();
            this.uxTokenControl.SuspendLayout();
            this.uxTokenControl.BackColor = Color.Transparent;
            // The comment editor starts disabled until CommentEnabled is set to true.
            this.uxTokenControl.Enabled = false;
            this.uxTokenControl.InputControl = this.uxTagComment;
            this.uxTokenControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.uxTokenControl.ShowTokenList = false;
            // Keeps the comment editor right after the check box in tab order even though it lives
            // in the parent's control collection. OnTabIndexChanged maintains this.
            this.uxTokenControl.TabIndex = this.TabIndex + 1;
            // The width starts 20 pixels narrower than the check box. OnApplyLayout later ties it
            // to the parent's width minus 20.
            this.uxTokenControl.Size = new System.Drawing.Size(this.Width - 20, 20);
            this.uxTokenControl.ShowTokenDialogItem = true;
            this.uxTokenControl.ShowTokenButtonChanged += this.HandleShowTokenListChanged;
            this.uxTokenControl.ResumeLayout(false);

            // Token editing features in the text box are on only while the token list is shown.
            // HandleShowTokenListChanged keeps this in step.
            this.uxTagComment.DisableFeatures = !this.uxTokenControl.ShowTokenList;

            this.SubscribeToFocusEvents();
            this.UpdateLayout();
        }

        public TagProperties TagProperties
        {
            get { return this.tagProperties; }
            set { this.tagProperties = value; }
        }

        public virtual void OnContextChanged()
        {
            // The cache is cleared before reparsing so tokens are resolved against the new context
            // rather than the old one.
            uxTagComment.ResetTokenCache();
            uxTagComment.ReparseTokens();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // The token control moves with the check box. It is added to the new parent, or
            // removed from its old parent when the check box is detached.
            if (this.Parent != null)
                this.Parent.Controls.Add(this.uxTokenControl);
            else if (this.uxTokenControl.Parent != null)
                this.uxTokenControl.Parent.Controls.Remove(this.uxTokenControl);
        }

        protected override void OnTabIndexChanged(EventArgs e)
        {
            base.OnTabIndexChanged(e);
            this.uxTokenControl.TabIndex = this.TabIndex + 1;
        }

        public bool CommentEnabled
        {
            get { return uxTokenControl.Enabled; }
            set { uxTokenControl.Enabled = value; }
        }

        public string TagComment
        {
            get { return this.uxTagComment.Text; }
            set { this.uxTagComment.Text = value; }
        }

        public ControlWithTokens TokenControl
        {
            get { return this.uxTokenControl; }
        }

        public string TagName
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        public Image TagImage
        {
            get { return this.Image; }
            set { this.Image = value; }
        }

        public override int GetHeight(int proposedWidth)
        {
            if (this.Visible == false)
                return 0;
            // For example, if the base height is 17 and the token control is 20 high, 17+3+20 = 40
            // is returned. A base height of 13 gives 36, raised to the 39 minimum. A hidden
            // control takes no height.
            return Math.Max(base.GetHeight(proposedWidth) + 3 + this.uxTokenControl.Height, 39);
        }

        /// <summary>
        /// Set the focus to the specified control.
        /// </summary>
        public void SetFocus(string componentName)
        {
            Control control = this;
            // Names are matched in order: the token control, this control, then a direct child of
            // the token control. An unknown name, or a child that is disabled or hidden, focuses
            // the check box.
            if (componentName == this.uxTokenControl.Name)
                control = uxTokenControl;
            else if (componentName == this.Name)
                control = this;
            else if (this.uxTokenControl.Controls.ContainsKey(componentName))
            {
                control = this.uxTokenControl.Controls[componentName];
                if (control.Enabled == false || control.Visible == false)
                    control = this;
            }

            // Controls implementing ICustomSelectionFocus are given focus through
            // SetSelectionFocus(false) instead of Focus.
            ICustomSelectionFocus customSelectionFocus = control as ICustomSelectionFocus;
            if (customSelectionFocus != null)
                customSelectionFocus.SetSelectionFocus(false);
            else
                control.Focus();
        }

        protected override void OnApplyLayout(Rectangle boxBounds, Rectangle textBounds, Rectangle imageBounds, int height)
        {
            // Widths are assigned only when they differ, so repeated layout passes do not keep
            // setting the same size.
            if (this.Parent != null && this.Width != this.Parent.Width)
                this.Width = this.Parent.Width;
            if (this.Parent != null && this.TokenControl.Width != this.Parent.Width - 20)
                this.TokenControl.Width = this.Parent.Width - 20;
            base.OnApplyLayout(boxBounds, textBounds, imageBounds, height);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            this.uxTokenControl.Visible = this.Visible;
            base.OnVisibleChanged(e);
        }

        protected virtual void OnTagCommentChanged()
        {
            if (this.TagCommentChanged != null)
                this.TagCommentChanged(this, EventArgs.Empty);
        }

        private void SubscribeToFocusEvents()
        {
            EventHandler gotFocusHandler = new EventHandler(this.TagEditControl_GotFocus);
            EventHandler lostFocusHandler = new EventHandler(this.TagEditControl_LostFocus);

            ((Control)this).GotFocus += gotFocusHandler;
            ((Control)this).LostFocus += lostFocusHandler;
            this.uxTokenControl.GotFocus += gotFocusHandler;
            this.uxTokenControl.LostFocus += lostFocusHandler;
            // Only children present in the token control at construction time are hooked. Children
            // added later raise no focus events here.
            foreach (Control ctrl in uxTokenControl.Controls)
            {
                ctrl.GotFocus += gotFocusHandler;
                ctrl.LostFocus += lostFocusHandler;
            }
        }
        private void UnsubscribeToFocusEvents()
        {
            // New delegate instances still remove the earlier ones, because delegates with the
            // same target and method compare equal.
            EventHandler gotFocusHandler = new EventHandler(this.TagEditControl_GotFocus);
            EventHandler lostFocusHandler = new EventHandler(this.TagEditControl_LostFocus);

            ((Control)this).GotFocus -= gotFocusHandler;
            ((Control)this).LostFocus -= lostFocusHandler;
            this.uxTokenControl.GotFocus -= gotFocusHandler;
            this.uxTokenControl.LostFocus -= lostFocusHandler;
            foreach (Control ctrl in uxTokenControl.Controls)
            {
                ctrl.GotFocus -= gotFocusHandler;
                ctrl.LostFocus -= lostFocusHandler;
            }
        }

        private void TagEditControl_GotFocus(object sender, EventArgs e)
        {
            if (this.GotFocus != null)
                this.GotFocus(this, new EventArgs<Control>(sender as Control));
        }

        private void TagEditControl_LostFocus(object sender, EventArgs e)
        {
            if (this.LostFocus != null)
                this.LostFocus(this, new EventArgs<Control>(sender as Control));
        }

        private void HandleCommentChanged(object sender, EventArgs e)
        {
            // Raised on every loss of focus, whether or not the comment text actually changed.
            this.OnTagCommentChanged();
        }

        private void HandleShowTokenListChanged(object sender, EventArgs e)
        {
            this.uxTagComment.DisableFeatures = !this.uxTokenControl.ShowTokenList;
        }

        private void TagEditControl2_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            if (this.ResolveTokens != null)
            {
                // The original sender is passed on, so handlers see the text box rather than this
                // control.
                this.ResolveTokens(sender, e);
            }
        }

        private void TagEditControl2_GoToDefinition(object sender, EventArgs<TokenParserMatch> e)
        {
            if (this.GoToDefinition != null)
            {
                this.GoToDefinition(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // Neither the token control nor the text box belongs to this control's Controls,
                // so both are disposed explicitly here. InputControl is cleared first so the token
                // control no longer refers to the text box when it is disposed.
                this.UnsubscribeToFocusEvents();
                this.uxTokenControl.InputControl = null;
                this.uxTokenControl.Dispose();
                this.uxTagComment.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
