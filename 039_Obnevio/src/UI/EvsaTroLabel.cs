using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A <see cref="LinkLabel"/>
    /// </summary>
    public class EvsaTroLabel : LinkLabel
    {
        /// <summary>
        /// This holds the value last set through TabStop, which OnTabStopChanged restores.
        /// </summary>
        private bool tabStop = false;

        /// <summary>
        /// Gets or sets whether the user can give focus to this control with the TAB key.
        /// </summary>
        public new bool TabStop
        {
            get
            {
                return base.TabStop;
            }
            set
            {
                this.tabStop = value;
                base.TabStop = this.tabStop;
            }
        }

        /// <summary>
        /// Whether the label is drawn by the system, as a plain link label, instead of in the
        /// flat style of the control kit.
        /// </summary>
        [DefaultValue(false)]
        public bool UseSystemPainting
        {
            get { return FlatStyle == FlatStyle.System; }
            set { FlatStyle = value ? FlatStyle.System : FlatStyle.Standard; }
        }

        /// <summary>
        /// Whether the link is always underlined, as a standard link label is, instead of only
        /// while the mouse is over it.
        /// </summary>
        [DefaultValue(false)]
        public bool LookStupidLikeStandardLinkLabel
        {
            get { return LinkBehavior == LinkBehavior.AlwaysUnderline; }
            set { LinkBehavior = value ? LinkBehavior.AlwaysUnderline : LinkBehavior.HoverUnderline; }
        }

        private bool spaceClicksLink = false;

        /// <summary>
        /// Gets or sets a value indicating whether pressing the spacebar will fire the link.
        /// </summary>
        public bool SpaceClicksLink
        {
            get
            {
                return this.spaceClicksLink;
            }
            set
            {
                this.spaceClicksLink = value;
            }
        }

        /// <summary>
        /// Creates a <see cref="EvsaTroLabel"/>
        /// </summary>
        public EvsaTroLabel()
        {
            LinkBehavior = LinkBehavior.HoverUnderline;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EvsaTroLabel
            // 
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Handles the system's tabstop changed event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnTabStopChanged(EventArgs e)
        {
            base.OnTabStopChanged(e);

            // Any TabStop change from elsewhere in the base class is undone here. Setting the same
            // value again raises no further change event, so this does not recurse.
            base.TabStop = this.tabStop;
        }

        /// <summary>
        /// Raises the <see cref="M:System.Windows.Forms.Control.OnPaint(System.Windows.Forms.PaintEventArgs)" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.ContainsFocus)
            {
                // The focus rectangle is drawn inside the padding whenever focus is within the
                // control.
                ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(this.Padding.Left, this.Padding.Top, this.Width - this.Padding.Horizontal,
                    this.Height - this.Padding.Vertical));
            }
        }

        /// <summary>
        /// Processes a dialog key.
        /// </summary>
        /// <param name="keyData">The key to process.</param>
        /// <returns>True if the key was processed; otherwise, false.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Space fires the first link's click, and returning true keeps the key from being
            // handled again.
            if (this.spaceClicksLink && keyData == Keys.Space && this.Links.Count > 0 && this.Links[0].Enabled)
            {
                this.OnLinkClicked(new LinkLabelLinkClickedEventArgs(this.Links[0]));
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
    }
}
