using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// Page of the create wizards that names the stored documents and the repository folder they
    /// go to. Both may hold tokens, picked from the list the wizard supplies.
    /// </summary>
    [HelpTopic(Keyword = "Full and Std Wizard - Document Location")]
    public class DocumentPage : WizardPage
    {
        private readonly TextBox uxDocumentName = new TextBox();
        private readonly ControlWithTokens uxDocumentNameTokens = new ControlWithTokens();
        private readonly TextBox uxFolderPath = new TextBox();
        private readonly Button uxBrowse = new Button();
        private readonly Label uxFolderError = new Label();
        /// <summary>
        /// Cached token list. Null means it was never fetched, or the handler supplied none, so the
        /// next menu opening asks again.
        /// </summary>
        private List<ControlWithTokens.TokenListMenuItem> tokens;

        public event EventHandler DocumentNameChanged;
        public event EventHandler FolderPathChanged;
        public event EventHandler FolderPathRequestsValidation;
        public event EventHandler FolderBrowse;
        public event EventHandler<RequestEventArgs<List<ControlWithTokens.TokenListMenuItem>>> RequestTokenList;

        public DocumentPage()
        {
            FlowLayoutPanel body = PageLayout.Build(this, "Document location", "Name the stored documents and choose the repository folder they go to.");
            PageLayout.Add(body, "Document name:", uxDocumentName);
            PageLayout.Add(body, null, uxDocumentNameTokens);
            PageLayout.Add(body, "Folder:", uxFolderPath);
            uxBrowse.Text = "Browse...";
            PageLayout.Add(body, null, uxBrowse);
            uxFolderError.AutoSize = true;
            uxFolderError.ForeColor = System.Drawing.Color.Red;
            PageLayout.Add(body, null, uxFolderError);
            // These events only forward the control events. Nothing is checked here.
            uxDocumentName.TextChanged += delegate { Raise(DocumentNameChanged); };
            uxFolderPath.TextChanged += delegate { Raise(FolderPathChanged); };
            // Validation is requested when focus leaves the box, not on each keystroke as
            // FolderPathChanged is.
            uxFolderPath.Leave += delegate { Raise(FolderPathRequestsValidation); };
            uxBrowse.Click += delegate { Raise(FolderBrowse); };
            uxDocumentNameTokens.GetAvailableTokens += HandleGetAvailableTokens;
            uxDocumentNameTokens.TokenSelected += delegate(object sender, StringArgs e)
            {
                // The picked token goes into the name in the "%(" token ")" form.
                ControlWithTokens.InsertTokenIntoTextBox(uxDocumentName, e.StringData, "%(", ")");
            };
        }

        public string DocumentName
        {
            get { return uxDocumentName.Text; }
            set { uxDocumentName.Text = value; }
        }

        public string FolderPath
        {
            get { return uxFolderPath.Text; }
            set { uxFolderPath.Text = value; }
        }

        /// <summary>
        /// Forgets the token list, so it is asked for again when the menu next opens.
        /// </summary>
        public void ClearTokens()
        {
            tokens = null;
        }

        /// <summary>
        /// Shows an error when the folder is no repository path (one that starts at the root
        /// folder, "\").
        /// </summary>
        public void ValidateFolderPath(ConnectionInfo connectionInfo)
        {
            string path = FolderPath;
            // The path must be non-empty and start with a backslash, compared ordinally.
            // "\Invoices" passes, while "Invoices" or an empty box shows the error. A valid path
            // clears any earlier error.
            bool valid = !string.IsNullOrEmpty(path) && path.StartsWith("\\", StringComparison.Ordinal);
            uxFolderError.Text = valid ? string.Empty : "The folder must be a path from the repository's root folder, such as \\Invoices.";
        }

        private void HandleGetAvailableTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            // The list is requested at most once until ClearTokens, and only when someone handles
            // the request. If the handler leaves Value null, the next opening asks again.
            if (tokens == null && RequestTokenList != null)
            {
                RequestEventArgs<List<ControlWithTokens.TokenListMenuItem>> request = new RequestEventArgs<List<ControlWithTokens.TokenListMenuItem>>();
                RequestTokenList(this, request);
                tokens = request.Value;
            }
            // A copy of the cached list is handed out. The request is marked handled even when
            // there are no tokens.
            e.Value = tokens == null ? null : tokens.ToArray();
            e.Handled = true;
        }

        /// <summary>
        /// The caller passes the event's current delegate. The null check skips events with no
        /// subscribers.
        /// </summary>
        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
