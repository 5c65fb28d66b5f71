namespace Obnevio.Metadata.UI
{
    using System.Windows.Forms;

    /// <summary>
    /// A panel that shows one hosted control filling it, or its background image.
    /// </summary>
    public class PanelControl : UserControl
    {
        private Control control;

        /// <summary>
        /// Gets or sets the hosted control. The old one is removed but not disposed.
        /// </summary>
        public Control Control
        {
            get { return this.control; }
            set
            {
                if (this.control != value)
                {
                    if (this.control != null)
                        this.Controls.Remove(this.control);
                    this.control = value;
                    if (this.control != null)
                    {
                        this.Controls.Add(this.control);
                        this.control.Dock = DockStyle.Fill;
                        this.BackColor = this.control.BackColor;
                    }
                    this.Refresh();
                }
            }
        }
    }
}
