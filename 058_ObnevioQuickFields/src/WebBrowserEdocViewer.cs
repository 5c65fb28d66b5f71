/*
 * Shows electronic documents in a WebBrowser control placed in a host panel. OpenDocument closes
 * any previous browser, creates and initializes a new one, hosts it, and navigates to the
 * document's file. An allowNavigation flag lets that navigation through; DocumentCompleted then
 * clears it, so later navigations inside the browser are cancelled. CloseDocument reopens the flag
 * to load about:blank, waits for it, and disposes the browser.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// An Electronic Document viewer that uses the .NET <see cref="WebBrowser"/> class
    /// to display documents.
    /// </summary>
    public class WebBrowserEdocViewer : EdocViewerBase
    {
        private bool navigateNewWindow = false;
        private WebBrowser browser;
        private bool supportsExternalLaunching = true;
        /// <summary>
        /// Empty by default, which CanOpenDocument treats as accepting every document.
        /// </summary>
        private string[] supportedExtensions = new string[] { };
        /// <summary>
        /// Gate read by HandleBrowserNavigating. It is true while the viewer itself navigates and
        /// false once a document has finished loading.
        /// </summary>
        private bool allowNavigation;

        /// <summary>
        /// Gets the underlying <see cref="WebBrowser"/>
        /// </summary>
        public virtual WebBrowser Browser
        {
            get { return this.browser; }
        }

        /// <summary>
        /// Gets the assoicated control.
        /// </summary>			
        public override Control ViewerControl
        {
            get { return this.browser; }
        }

        /// <summary>
        /// Gets the associated native window handle.
        /// </summary>
        public override IntPtr ViewerHandle
        {
            get
            {
                // The browser exists only from OpenDocument until CloseDocument, so outside that
                // span the handle is IntPtr.Zero.
                if (this.browser == null)
                {
                    return IntPtr.Zero;
                }
                return this.browser.Handle;
            }
        }
        /// <summary>
        /// Gets the supported hosting methods of the viewer.
        /// </summary>
        public override EdocViewerHostMethods SupportedHostingMethods
        {
            get
            {
                // The flags combine bitwise: External is added alongside WebBrowserHost while
                // supportsExternalLaunching is true.
                return this.supportsExternalLaunching ? EdocViewerHostMethods.External | EdocViewerHostMethods.WebBrowserHost : EdocViewerHostMethods.WebBrowserHost;
            }
        }

        /// <summary>
        /// Gets the preferred hosting method for the viewer.
        /// </summary>
        public override EdocViewerHostMethods PerferedHostingMethod
        {
            get { return EdocViewerHostMethods.WebBrowserHost; }
        }

        protected override string[] SupportedExtensions
        {
            get { return this.supportedExtensions; }
        }

        protected virtual bool NavigateNewWindow
        {
            get { return this.navigateNewWindow; }
            set { this.navigateNewWindow = value; }
        }

        public override void CloseDocument()
        {
            if (this.browser != null)
            {
                // The blank-page navigation must pass the Navigating gate, so the flag is raised
                // first.
                this.allowNavigation = true;
                this.browser.Navigate("about:blank");
                // Pumps messages in 50 ms steps until the blank page completes, so the browser is
                // disposed only after it has left the document.
                while (this.browser.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                this.browser.Dispose();
                this.browser = null;
            }
        }

        public override bool OpenDocument(Control hostPanel, QFElectronicDocument document)
        {
            // Each document gets a fresh WebBrowser; any previous one is disposed first.
            this.CloseDocument();
            this.Document = document;
            this.browser = this.CreateBrowser();
            this.InitializeBrowser(this.browser);
            this.HostBrowser(hostPanel, this.browser);
            // Opens the gate for the viewer's own navigation to the file.
            this.allowNavigation = true;
            this.browser.DocumentCompleted += this.HandleDocumentCompleted;
            this.Navigate(this.browser, document);
            return true;
        }

        public override bool CanOpenDocument(QFElectronicDocument document)
        {
            // With no extension list every document is accepted. Otherwise the base check compares
            // the file's extension with each entry, ignoring case.
            if (this.SupportedExtensions.Length == 0)
            {
                return true;
            }
            else
            {
                return base.CanOpenDocument(document);
            }
        }

        /// <summary>
        /// Lays out the browser in the host panel
        /// </summary>
        protected virtual void HostBrowser(Control hostPanel, WebBrowser browser)
        {
            // Removes the panel's existing controls so that only this browser is shown.
            hostPanel.Controls.Clear();
            hostPanel.Controls.Add(browser);
            browser.Width = hostPanel.Width;
            browser.Height = hostPanel.Height;

            browser.BringToFront();
        }

        /// <summary>
        /// Navigates to a url or file.
        /// </summary>
        protected virtual void Navigate(WebBrowser browser, QFElectronicDocument document)
        {
            browser.Navigate(document.ElectronicFile);
        }

        /// <summary>
        /// Creates the browser control.
        /// </summary>
        protected virtual WebBrowser CreateBrowser()
        {
            return new WebBrowser();
        }

        /// <summary>
        /// Client classes should override this to further initialize the browser control - e.g., assigning event handlers.
        /// </summary>
        protected virtual void InitializeBrowser(WebBrowser browser)
        {
            // Fill docking keeps the browser sized to the host panel.
            browser.Dock = DockStyle.Fill;
            // Every navigation passes through HandleBrowserNavigating; the context menu and
            // shortcuts are turned off.
            browser.Navigating += this.HandleBrowserNavigating;
            browser.IsWebBrowserContextMenuEnabled = false;
            browser.ScriptErrorsSuppressed = true;
            browser.WebBrowserShortcutsEnabled = false;
        }

        private void HandleDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // After a completed load, further navigation, such as a clicked link, is cancelled
            // until the viewer reopens the gate.
            this.allowNavigation = false;
        }

        private void HandleBrowserNavigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (!allowNavigation)
            {
                e.Cancel = true;
            }
        }
    }
}
