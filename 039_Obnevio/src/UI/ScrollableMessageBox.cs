/*
 * Shows a modal dialog with a read-only text box that holds the message and one OK button, which
 * both Enter and Escape press. The static Show overloads build, fill and show the form. Once the
 * form is visible it scrolls the message to the caret, and F1 opens HelpTopic when one is set.
 */
namespace Obnevio.UI
{
    using System;
    using System.Windows.Forms;
    using Obnevio.Project;

    /// <summary>
    /// Provides additional functionality to <see cref="MessageBox"/> support displaying large amounts of text.
    /// </summary>
    public partial class ScrollableMessageBox : Form
    {
        public ScrollableMessageBox()
        {
            InitializeComponent();

            // This is set after InitializeComponent, so callers can clear it before the form is
            // shown.
            this.ScrollToCaret = true;
        }

        public string Title
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        public string Message
        {
            get
            {
                return this.uxMessage.Text;
            }
            set
            {
                this.uxMessage.Text = value;
            }
        }

        public string HelpTopic
        {
            get;
            set;
        }

        public bool ScrollToCaret
        {
            get;
            set;
        }

        public static DialogResult Show(string title, string message)
        {
            var scrollableForm = new ScrollableMessageBox() { Title = title, Message = message, StartPosition = FormStartPosition.CenterScreen };
            return scrollableForm.ShowDialog();
        }

        public static DialogResult Show(IWin32Window owner, string title, string message)
        {
            // This overload centers the dialog on its owner instead of the screen.
            var scrollableForm = new ScrollableMessageBox() { Title = title, Message = message, StartPosition = FormStartPosition.CenterParent, RightToLeftLayout = true };
            return scrollableForm.ShowDialog(owner);
        }

        /// <inheritdoc />
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Scrolling happens here and not in the constructor, because the Show overloads set
            // Message in an object initializer that runs after the constructor.
            if (this.ScrollToCaret)
            {
                this.uxMessage.ScrollToCaret();
            }
        }

        /// <inheritdoc />
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // With no topic nothing is shown and the event goes to the base unchanged; when a
            // topic is set, Handled is marked before the base call.
            if (this.HelpTopic != null)
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, this.HelpTopic, true, HelpEventSource.F1, null);
                hevent.Handled = true;
            }

            base.OnHelpRequested(hevent);
        }
    }
}
