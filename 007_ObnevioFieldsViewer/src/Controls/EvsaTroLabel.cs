/*
 * Shows a link label with one fixed color for every link state, underlined only on hover. It draws
 * a focus rectangle inside the padding while focused, and can let Space click the first link. It
 * also keeps TabStop at the last value assigned through its own property.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.FieldsViewer.Controls
{
    internal class EvsaTroLabel : LinkLabel
    {
        /// <summary>
        /// Value last set through TabStop. OnTabStopChanged restores it after any other change.
        /// Until the setter runs it is false, so any outside change resets TabStop to false.
        /// </summary>
        private bool tabStop;

        private bool spaceClicksLink;

        public EvsaTroLabel()
        {
            this.LinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            this.ActiveLinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            this.VisitedLinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            this.LinkBehavior = LinkBehavior.HoverUnderline;
        }

        public new bool TabStop
        {
            get { return base.TabStop; }
            set
            {
                tabStop = value;
                base.TabStop = tabStop;
            }
        }

        public bool SpaceClicksLink
        {
            get { return spaceClicksLink; }
            set { spaceClicksLink = value; }
        }

        protected override void OnTabStopChanged(EventArgs e)
        {
            base.OnTabStopChanged(e);
            // Runs after the base notification, so a TabStop change made by the base class or any
            // other code is undone.
            base.TabStop = tabStop;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (ContainsFocus)
            {
                // Drawn after the base paint so it sits on top. For example, Width 100, Height 30
                // and Padding 2 on each side give the rectangle (2, 2, 96, 26).
                ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical));
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Space raises a click on the first link when it exists and is enabled. Returning true stops any
            // further handling of the key.
            if (spaceClicksLink && keyData == Keys.Space && Links.Count > 0 && Links[0].Enabled)
            {
                OnLinkClicked(new LinkLabelLinkClickedEventArgs(Links[0]));
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
    }
}
