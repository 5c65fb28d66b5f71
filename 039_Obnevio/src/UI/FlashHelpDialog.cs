namespace Obnevio.UI
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// FlashHelpDialog
    /// </summary>
    public class FlashHelpDialog : Form
    {
        private IContainer components;

        private WebBrowser webBrowser1;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlashHelpDialog"/> class.
        /// </summary>
        public FlashHelpDialog()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
        }

        /// <summary>
        /// Navigates the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        public void Navigate(string path)
        {
            // WebBrowser accepts a URL or a file path. Navigation completes asynchronously, after
            // this returns.
            this.webBrowser1.Navigate(path);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Size, docking and the title come from the resources named "webBrowser1" and "$this".
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FlashHelpDialog));
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            //
            // webBrowser1
            //
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            //
            // FlashHelpDialog
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser1);
            this.Name = "FlashHelpDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
        }
    }
}
