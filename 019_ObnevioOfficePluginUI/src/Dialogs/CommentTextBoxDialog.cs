/*
 * Shows an error dialog built from designer controls: the constructor only stores the title,
 * question and copyable text, the Load handler places them with the system error icon, and OK
 * closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI.Dialogs
{
    public partial class CommentTextBoxDialog : FormWithLocalizer
    {
        string QuestionToAsk { get; set; }
        string TextToCopy { get; set; }

        string DialogTitle { get; set; }

        public CommentTextBoxDialog(string textToCopy, string dialogTitle, string questionToAsk)
        {
            QuestionToAsk = questionToAsk;
            TextToCopy = textToCopy;
            DialogTitle = dialogTitle;
            this.InitializeComponent();
        }

        private void CommentTextBoxDialog_Load(object sender, EventArgs e)
        {
            // Runs at Load, after InitializeComponent, so these values replace the designer's
            // placeholder texts.
            this.uxTextToCopy.Text = TextToCopy;
            this.uxQuestion.Text = QuestionToAsk;
            this.Text = DialogTitle;
            this.uxIcon.Image = SystemIcons.Error.ToBitmap();
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
