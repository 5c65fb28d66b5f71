using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio;

namespace Obnevio.UI
{
    /// <summary>
    /// A Form that lets other application components briefly notifty the
    /// end-user of an event occurring.
    /// </summary>
    public partial class PopupForm : Form
    {
        #region Private Fields

        private string message;
        private bool quietMode = false;
        private string title;
        private int fadeInterval = 0;
        private Form parentForm = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Open a popup window in the bottom-right corner of the screen.
        /// </summary>
        public PopupForm()
            : this(null)
        {

        }

        /// <summary>
        /// Open a popup window in the bottom-right corner of the specified window.
        /// </summary>
        /// <param name="parentForm">The parent form.</param>
        public PopupForm(Form parentForm)
        {
            InitializeComponent();
            // The popup stays fully transparent until DisplayPopup sets it opaque. This overrides
            // the designer's 0.1.
            this.Opacity = 0;

            this.parentForm = parentForm;
            if (this.parentForm != null)
            {
                this.StartPosition = FormStartPosition.Manual;

                // The popup is inset 10 px from the parent's right and bottom edges. For example,
                // a parent whose Right is 1000 and a popup 300 wide give a Left of 690.
                this.Left = parentForm.Right - this.Width - 10;
                this.Top = parentForm.Bottom - (this.Height) - 10;
            }

            if (fadeInterval > 0)
                this.timer1.Interval = fadeInterval;

            // The timer runs from construction. Any tick while the popup is still transparent only
            // keeps it hidden.
            this.timer1.Enabled = true;
            pictureBox1.Image = Obnevio.Resource.DetailsImage;

            this.uxMessage.HeightChanged += new EventHandler<ChangedEventArgs<int>>(uxMessage_HeightChanged);
        }

        #endregion

        #region Public Events

        /// <summary>
        /// The event that fires when the message text is clicked on.
        /// </summary>
        public event EventHandler<LinkLabelLinkClickedEventArgs> MessageClicked;

        #endregion

        #region Public Properties

        /// <summary>
        /// The message to display in the window.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Gets or sets the quiet mode flag.
        /// </summary>
        public bool QuietMode
        {
            get { return quietMode; }
            set { quietMode = value; }
        }

        /// <summary>
        /// The title of the window.
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// The increment to use when fading away the popup, in milliseconds.
        /// </summary>
        public int FadeInterval
        {
            get
            {
                // Zero means no interval was set, so the timer's own interval (150 ms from the
                // designer) is reported.
                if (fadeInterval == 0 && this.timer1 != null)
                    return timer1.Interval;
                else
                    return fadeInterval;
            }
            set
            {
                fadeInterval = value;
                if (this.timer1 != null)
                    timer1.Interval = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Pop up the window.
        /// </summary>
        public void ShowPopup()
        {
            if (this.InvokeRequired)
            {
                // The call is marshalled to the UI thread without waiting for the popup to appear.
                this.BeginInvoke(new VoidDelegate(this.DisplayPopup));
            }
            else
            {
                DisplayPopup();
            }
        }

        /// <summary>
        /// Pop up the window with the given message.
        /// </summary>
        /// <param name="message">The message to display in the window.</param>
        public void ShowPopup(string message)
        {
            this.Message = message;
            ShowPopup();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Hides the form, instead of closing it, if the user
        /// closes it.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A close by the user only hides the popup, so the same instance can be shown again.
            // Other close reasons still close the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Opacity = 0;
                Visible = false;
            }

            base.OnFormClosing(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // While the pointer is over the popup, fading pauses at full opacity.
            this.timer1.Stop();
            this.Opacity = 1;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // MouseLeave also fires when the pointer moves onto a child control. Fading restarts
            // only if the pointer is really outside, measured against the client area.
            Point relativeLocation = this.PointToClient(Control.MousePosition);
            Rectangle logicalBounds = new Rectangle(Point.Empty, ClientSize);
            if (!logicalBounds.Contains(relativeLocation))
            {
                this.timer1.Start();

            }
            base.OnMouseLeave(e);
        }

        #endregion

        #region Private Methods

        private void DisplayPopup()
        {
            Text = Title;
            // The link label is used only if MessageClicked has subscribers when the popup is
            // shown, so handlers must be attached before ShowPopup.
            this.uxMessage.Visible = MessageClicked != null;
            this.uxMessage2.Visible = MessageClicked == null;
            uxMessage.Text = Message;
            uxMessage2.Text = this.Message;

            Opacity = 1;
            this.ShowRtl(parentForm);
        }
        #endregion

        private void HandleTimerTick(object sender, EventArgs e)
        {
            // Each tick removes 0.05, so fading from full opacity takes 20 ticks: about 3 s at 150
            // ms. The floor keeps opacity from going below zero.
            if (this.Opacity > 0)
                this.Opacity = Math.Max(this.Opacity - 0.05, 0);
            if (this.Opacity <= 0)
                Visible = false;
        }

        private void HandleMessageLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (MessageClicked != null)
                MessageClicked(this, e);
        }

        private void uxMessage_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            // The client height follows the label plus 9 px above and below it. The top is then
            // re-anchored so the popup grows upward from the parent's bottom edge.
            int extraHeight = this.uxMessage.Height + this.uxMessage.Margin.Vertical + 9 + 9;
            this.ClientSize = new Size(this.ClientSize.Width, extraHeight);

            if (parentForm != null)
                this.Top = parentForm.Bottom - (this.Height) - 10;
        }


    }

}
