using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Obnevio.QuickFields.LegacyConverter;
using RestSession = Obnevio.QuickFields.Connection.Models.Rest.Session;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Publishes the current session to the session server: as a new session under the name typed,
    /// or over the server's session of that name. While the file is sent the progress dialog shows;
    /// a failed send may be retried, the session saved locally instead, or publishing cancelled.
    /// </summary>
    public class PublishSessionDialog : QFSOSessionPickerBase
    {
        readonly Publisher publisher;
        readonly Label uxNameLabel = new Label();
        readonly TextBox uxName = new TextBox();

        /// <summary>The server must answer before the dialog opens (an unreachable server throws here).</summary>
        public PublishSessionDialog(Publisher publisher, Downloader downloader)
        {
            this.publisher = publisher;
            downloader.GetRootItem();

            Text = Obnevio.QuickFields.Resources.Command_PublishSession;
            ClientSize = new System.Drawing.Size(560, 380);
            FormBorderStyle = FormBorderStyle.Sizable;
            uxSessions.SetBounds(8, 8, 544, 290);
            uxSessions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            uxLoadLabel.SetBounds(16, 40, 300, 20);
            uxNameLabel.Text = Resources.PublishDialog_SessionName;
            uxNameLabel.AutoSize = true;
            uxNameLabel.SetBounds(8, 310, 100, 20);
            uxNameLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            uxName.SetBounds(110, 307, 442, 22);
            uxName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            uxOK.SetBounds(396, 344, 75, 26);
            uxOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            uxCancel.SetBounds(477, 344, 75, 26);
            uxCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(uxNameLabel);
            Controls.Add(uxName);

            uxName.Text = QFManager.CurrentSession != null ? QFManager.CurrentSession.Name : String.Empty;
            uxName.TextChanged += delegate { uxOK.Enabled = uxName.Text.Trim().Length > 0; };
            uxSessions.SelectedIndexChanged += HandleSelectedSessionChanged;
            // The name was set before the TextChanged handler was attached, so OK's first state is
            // set here by the same rule: a name that is not blank.
            uxOK.Enabled = uxName.Text.Trim().Length > 0;
            FormClosing += HandleFormClosing;
        }

        /// <summary>The session as the server holds it once published; null until then.</summary>
        public RestSession PublishedSession { get; private set; }

        void HandleSelectedSessionChanged(object sender, EventArgs e)
        {
            // Choosing a session of the server publishes over it.
            if (uxSessions.SelectedItems.Count > 0)
                uxName.Text = ((RestSession)uxSessions.SelectedItems[0].Tag).Name;
            // This also runs when the selection is cleared, so OK always follows the current name.
            uxOK.Enabled = uxName.Text.Trim().Length > 0;
        }

        /// <summary>The server's session of that name, whose file the published one replaces; 0 for a new session.</summary>
        int FindSessionId(string name)
        {
            // Without a loaded session list, every name counts as new (0).
            if (sessions != null)
                foreach (RestSession session in sessions)
                    if (String.Equals(session.Name, name, StringComparison.OrdinalIgnoreCase))
                        return session.Id;
            return 0;
        }

        void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close with OK publishes, and not when another handler has already cancelled
            // the closing.
            if (DialogResult != DialogResult.OK || e.Cancel)
                return;
            string name = uxName.Text.Trim();
            int sessionId = FindSessionId(name);
            // A fresh name in the temp folder for each publish; the finally block deletes it
            // whatever the outcome.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + SR.SessionExtension);
            // The flag is raised before the save and covers save and send alike; the finally block
            // clears it on every return.
            QFManager.Instance.IsPublishing = true;
            try
            {
                // If the session cannot be saved, the closing is cancelled and nothing is sent.
                if (!QFManager.Instance.SessionProcessor.SaveCurrentSession(file, false, true))
                {
                    e.Cancel = true;
                    return;
                }
                while (true)
                {
                    // Captured by the completion handler and read only after the modal progress
                    // dialog returns; null then means the send succeeded.
                    Exception error = null;
                    using (PublishSessionProgressDialog progress = new PublishSessionProgressDialog(name))
                    using (BackgroundWorker worker = new BackgroundWorker())
                    {
                        worker.DoWork += delegate (object s, DoWorkEventArgs args) { args.Result = publisher.Publish(file, name, sessionId); };
                        // BackgroundWorker raises this on the thread that started it (here the UI
                        // thread), so it may set PublishedSession and close the progress dialog
                        // directly.
                        worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
                        {
                            if (args.Error != null)
                                error = args.Error;
                            else
                                PublishedSession = (RestSession)args.Result;
                            progress.Close();
                        };
                        // Starting the send only once the progress dialog is shown means the
                        // completion handler's Close always finds an open dialog, which ends
                        // ShowDialog.
                        progress.Shown += delegate { worker.RunWorkerAsync(); };
                        progress.ShowDialog(this);
                    }
                    if (error == null)
                        return;

                    using (PublishSessionErrorDialog errorDialog = new PublishSessionErrorDialog())
                    {
                        DialogResult choice = errorDialog.ShowDialog(this);
                        // Retry sends the same temporary file again, to the same session id, with
                        // a new progress dialog and worker.
                        if (choice == DialogResult.Retry)
                            continue;
                        // Abort saves the session locally and lets the dialog close with OK, with
                        // PublishedSession still null. Any other choice cancels the closing, so
                        // the dialog stays open.
                        if (choice == DialogResult.Abort)
                            QFManager.Instance.SessionProcessor.SaveSession();
                        else
                            e.Cancel = true;
                        return;
                    }
                }
            }
            finally
            {
                QFManager.Instance.IsPublishing = false;
                if (File.Exists(file))
                    File.Delete(file);
            }
        }
    }
}
