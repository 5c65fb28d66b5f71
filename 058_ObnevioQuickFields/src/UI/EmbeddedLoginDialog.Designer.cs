namespace Obnevio.QuickFields.UI
{
    partial class EmbeddedLoginDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.acslfdsEmbeddedBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // acslfdsEmbeddedBrowser
            // 
            this.acslfdsEmbeddedBrowser.AllowWebBrowserDrop = false;
            this.acslfdsEmbeddedBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.acslfdsEmbeddedBrowser.IsWebBrowserContextMenuEnabled = true;
            this.acslfdsEmbeddedBrowser.Location = new System.Drawing.Point(0, 0);
            this.acslfdsEmbeddedBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.acslfdsEmbeddedBrowser.Name = "acslfdsEmbeddedBrowser";
            this.acslfdsEmbeddedBrowser.ScrollBarsEnabled = true;
            this.acslfdsEmbeddedBrowser.Size = new System.Drawing.Size(734, 611);
            this.acslfdsEmbeddedBrowser.TabIndex = 0;
            this.acslfdsEmbeddedBrowser.WebBrowserShortcutsEnabled = true;
            this.acslfdsEmbeddedBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.OnUrlNavigated);
            this.acslfdsEmbeddedBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.OnUrlNavigating);
            // 
            // EmbeddedLoginDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(734, 611);
            this.Controls.Add(this.acslfdsEmbeddedBrowser);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmbeddedLoginDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Login";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.WebBrowser acslfdsEmbeddedBrowser;

    }
}
