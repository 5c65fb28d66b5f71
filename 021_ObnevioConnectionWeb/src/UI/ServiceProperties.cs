using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Connection.Web.UI
{
    /// <summary>Shows the connection's state (server, repository, user, cookies, call timings) read-only.</summary>
    public class ServiceProperties : Form
    {
        private PropertyGrid uxProperties;
        private Button uxClose;

        public ServiceProperties()
        {
            InitializeComponent();
        }

        public object Properties
        {
            get { return uxProperties.SelectedObject; }
            set { uxProperties.SelectedObject = value; }
        }

        /// <summary>
        /// Close returns Cancel and is also the Escape key. The anchors make resizing enlarge only
        /// the grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxProperties = new PropertyGrid();
            this.uxClose = new Button();
            this.SuspendLayout();
            this.uxProperties.Location = new Point(12, 12);
            this.uxProperties.Size = new Size(400, 300);
            this.uxProperties.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.uxProperties.ToolbarVisible = false;
            this.uxClose.Location = new Point(337, 322);
            this.uxClose.Size = new Size(75, 23);
            this.uxClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.uxClose.Text = "Close";
            this.uxClose.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.uxClose;
            this.ClientSize = new Size(424, 357);
            this.Controls.Add(this.uxProperties);
            this.Controls.Add(this.uxClose);
            this.MinimizeBox = false;
            this.Text = Resources.TAB_WEB_VIEW_CONNECTION_INFO;
            this.ResumeLayout(false);
        }
    }
}
