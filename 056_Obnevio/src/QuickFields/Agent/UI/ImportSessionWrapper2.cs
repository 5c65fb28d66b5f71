using System;
using System.Windows.Forms;
using Obnevio.QuickFields.Agent.Nodes;
using Obnevio.QuickFields.Agent.Server;

namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// Imports a session reference through the agent's import transaction (or edits one): the ImportSessionDialog
    /// takes the reference name and the session's path on the agent's machine, the agent reads the session's
    /// details, and completing the transaction saves the reference.
    /// </summary>
    internal class ImportSessionWrapper2 : IDisposable
    {
        readonly BaseNode node;
        readonly IAgentClient client;
        readonly SessionReference reference;
        readonly ImportSessionDialog dialog = new ImportSessionDialog();
        string transactionId;

        public ImportSessionWrapper2(BaseNode node, IAgentClient client)
            : this(node, client, null)
        {
        }

        public ImportSessionWrapper2(BaseNode node, IAgentClient client, SessionReference reference)
        {
            this.node = node;
            this.client = client;
            this.reference = reference;
            this.dialog.ValidateUNCPath += this.HandleValidateUNCPath;
            this.dialog.ValidateReferenceName += this.HandleValidateReferenceName;
        }

        void HandleValidateUNCPath(object sender, EventArgs e)
        {
            // Until a transaction has begun, and always for a shown reference, these handlers call
            // nothing on the agent.
            if (this.transactionId == null)
            {
                return;
            }
            SessionReferenceTransactionStatus status = this.client.ChangeUNCPath(this.transactionId, this.dialog.UNCPath);
            // Only SessionNotFound marks the path as wrong; the error text is the status flags'
            // names.
            this.dialog.UNCPathError = (status & SessionReferenceTransactionStatus.SessionNotFound) != 0 ? new Exception(status.ToString()) : null;
            if ((status & SessionReferenceTransactionStatus.SessionDetailsAvailable) != 0)
            {
                SessionReference details = this.client.RequestImportTransactionItem(this.transactionId);
                if (details != null)
                {
                    this.dialog.SessionName = details.sessionName;
                    this.dialog.SessionID = details.sessionId;
                    this.dialog.SessionDescription = details.sessionDescription;
                }
            }
        }

        void HandleValidateReferenceName(object sender, EventArgs e)
        {
            if (this.transactionId == null)
            {
                return;
            }
            SessionReferenceTransactionStatus status = this.client.ChangeImportTransactionReferenceName(this.transactionId, this.dialog.ReferenceName);
            this.dialog.ReferenceNameError = (status & SessionReferenceTransactionStatus.ReferenceNameInUse) != 0 ? new Exception(status.ToString()) : null;
        }

        /// <summary>
        /// Shows the dialog; the saved reference, or null when it was cancelled.
        /// </summary>
        public SessionReference ShowDialog(IWin32Window owner)
        {
            if (this.reference != null)
            {
                this.dialog.SetSessionReference(this.reference);
                this.dialog.SetToReadOnly();
                // In view mode the dialog's result is not used and the given reference comes back
                // unchanged.
                this.node.SnapIn.Console.ShowDialog(this.dialog);
                return this.reference;
            }
            // The transaction begins before the dialog shows, so the validation events raised
            // while editing reach the agent.
            this.transactionId = this.client.BeginImportReferenceTransaction();
            if (this.node.SnapIn.Console.ShowDialog(this.dialog) != DialogResult.OK)
            {
                // On cancel the transaction is left uncompleted and nothing is saved.
                return null;
            }
            // Both run again so that the agent's transaction holds the name and path as last
            // entered when it is completed.
            this.HandleValidateReferenceName(this, EventArgs.Empty);
            this.HandleValidateUNCPath(this, EventArgs.Empty);
            this.client.CompleteImportReferenceTransaction(this.transactionId);
            return this.client.GetSessionReference(this.dialog.ReferenceName);
        }

        public void Dispose()
        {
            this.dialog.Dispose();
        }
    }
}
