/*
 * Shows one text box for typing or viewing a comment, with OK and Cancel set as the form's accept
 * and cancel buttons. In read-only mode the box cannot be edited and Cancel is hidden, which
 * leaves only OK.
 */
using System.Windows.Forms;
using Obnevio.OfficePlugin.Resource;

namespace Obnevio.OfficePlugin.UI
{
    public partial class CommentDialog : FormWithLocalizer
    {
        public string Comment
        {
            get
            {
                // Leading and trailing whitespace is dropped on read, and a null value is stored
                // as empty.
                return uxCommentsValue.Text.Trim();
            }
            set
            {
                uxCommentsValue.Text = string.IsNullOrEmpty(value) ? string.Empty : value;
            }
        }

        /// <summary>
        /// Kept until LoadLocalizedStrings sets the title; an empty caption falls back to the
        /// resource title.
        /// </summary>
        private string caption = string.Empty;

        public CommentDialog(string caption, int maxCommentLength, bool commentReadOnly)
        {
            InitializeComponent();
            this.caption = caption;
            uxCommentsValue.ReadOnly = commentReadOnly;
            uxCommentsValue.MaxLength = maxCommentLength;
            // When the comment is read-only there is nothing to cancel, so only OK remains.
            uxCancel.Visible = !commentReadOnly;
            SetRightToLeftLayout();
        }

        protected override void LoadLocalizedStrings()
        {
            this.uxCommentsTitle.Text = Properties.Resources.RES12042;
            this.uxOK.Text = Properties.Resources.RES12008;
            this.uxCancel.Text = Properties.Resources.RES12009;
            if (string.IsNullOrEmpty(caption))
            {
                this.Text = Properties.Resources.RES13609;
            }
            else
            {
                this.Text = caption;
            }
            base.LoadLocalizedStrings();
        }
    }
}
