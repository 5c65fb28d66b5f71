using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// One tag of a <see cref="TagsEditControl"/>: a check box with the tag's image and name that sets the tag, and
    /// under it the tag's comment (a token text box), shown while the tag is checked.
    /// </summary>
    public class TagEditControl : UserControl
    {
        private readonly CheckBox uxTagCheck = new CheckBox();
        private readonly ControlWithTokens uxTokenControl = new ControlWithTokens();
        private readonly TokenTextBox uxTagComment = new TokenTextBox();
        private readonly System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip();
        private string description;

        /// <summary>Raised when the tag is checked or unchecked.</summary>
        public event EventHandler CheckChanged;

        /// <summary>Raised when the comment has been edited (when the comment box loses the focus).</summary>
        public event EventHandler TagCommentChanged;

        /// <summary>Raised when the check box or the comment takes the focus; the value is the control that took it.</summary>
        public new event EventHandler<Obnevio.EventArgs<Control>> GotFocus;

        public TagEditControl()
        {
            this.uxTagCheck.Name = "uxTagCheck";
            this.uxTagCheck.AutoSize = true;
            this.uxTagCheck.Location = new Point(0, 0);
            this.uxTagCheck.ImageAlign = ContentAlignment.MiddleLeft;
            this.uxTagCheck.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.uxTagCheck.CheckedChanged += this.TagCheck_CheckedChanged;
            this.uxTagCheck.Enter += this.Part_Enter;

            this.uxTagComment.Name = "uxTagComment";
            this.uxTagComment.LostFocus += this.TagComment_LostFocus;
            this.uxTagComment.Enter += this.Part_Enter;
            this.uxTokenControl.Name = "uxTokenControl";
            this.uxTokenControl.InputControl = this.uxTagComment;
            this.uxTokenControl.ShowTokenList = false;
            this.uxTokenControl.Location = new Point(20, this.uxTagCheck.Bottom + 3);
            this.uxTokenControl.Width = this.Width - 20;
            this.uxTokenControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.uxTokenControl.Visible = false;

            this.Controls.Add(this.uxTagCheck);
            this.Controls.Add(this.uxTokenControl);
            this.UpdateHeight();
        }

        public bool IsChecked
        {
            get { return this.uxTagCheck.Checked; }
            set { this.uxTagCheck.Checked = value; }
        }

        /// <summary>Whether the comment box is shown under the check box.</summary>
        public bool CommentVisible
        {
            get { return this.uxTokenControl.Visible; }
            set
            {
                this.uxTokenControl.Visible = value;
                this.UpdateHeight();
            }
        }

        /// <summary>The tag's description, shown as the check box's tool tip.</summary>
        public string Description
        {
            get { return this.description; }
            set
            {
                this.description = value;
                this.toolTip.SetToolTip(this.uxTagCheck, value);
            }
        }

        public string TagComment
        {
            get { return this.uxTagComment.Text; }
            set { this.uxTagComment.Text = value; }
        }

        public Image TagImage
        {
            get { return this.uxTagCheck.Image; }
            set { this.uxTagCheck.Image = value; }
        }

        /// <summary>The tag's display name, the text of the check box.</summary>
        public string TagName
        {
            get { return this.uxTagCheck.Text; }
            set { this.uxTagCheck.Text = value; }
        }

        /// <summary>The tag's invariant name, under which its value is stored.</summary>
        public string TagInvariantName { get; set; }

        public ControlWithTokens TokenControl
        {
            get { return this.uxTokenControl; }
        }

        /// <summary>Gives the focus to the named part (the comment box or its token control), else to the check box.</summary>
        public void SetFocus(string componentName)
        {
            Control control = this.uxTagCheck;
            if (componentName == this.uxTagComment.Name || componentName == this.uxTokenControl.Name)
            {
                if (this.uxTokenControl.Visible && this.uxTokenControl.Enabled)
                    control = this.uxTagComment;
            }
            control.Focus();
        }

        private void UpdateHeight()
        {
            this.Height = this.uxTokenControl.Visible ? this.uxTokenControl.Bottom : this.uxTagCheck.Bottom;
        }

        private void TagCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (this.CheckChanged != null)
                this.CheckChanged(this, e);
        }

        private void TagComment_LostFocus(object sender, EventArgs e)
        {
            if (this.TagCommentChanged != null)
                this.TagCommentChanged(this, e);
        }

        private void Part_Enter(object sender, EventArgs e)
        {
            if (this.GotFocus != null)
                this.GotFocus(this, new Obnevio.EventArgs<Control>((Control)sender));
        }
    }
}
