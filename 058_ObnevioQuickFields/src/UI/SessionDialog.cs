using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// The start page: create a session, open one from a file or from the recent sessions, or import an exported
    /// session, in administrator or user mode. OK gives the choice; Cancel (Exit) exits, as QFApplication ends on any other result than OK, import or Abort; an import is done here and
    /// reported through <see cref="ImportedSession"/>.
    /// </summary>
    public class SessionDialog : Form
    {
        readonly ListView uxRecent = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, Dock = DockStyle.Fill };
        readonly ComboBox uxMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        readonly bool checkSessionFiles;

        /// <param name="checkSessionFiles">Recent sessions whose file is gone are left out.</param>
        public SessionDialog(bool checkSessionFiles)
        {
            this.checkSessionFiles = checkSessionFiles;
            Text = "Quick Fields";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 360);
            MinimizeBox = false;
            ShowInTaskbar = false;
            Source = SessionSource.Computer;
            SessionDisplayMode = SessionDisplayMode.Administrator;

            uxRecent.Columns.Add("Session", 220);
            uxRecent.Columns.Add("Modified", 140);
            uxRecent.Columns.Add("Path", 180);
            uxRecent.DoubleClick += (s, e) => OpenSelected();
            uxMode.Items.Add(SessionDisplayMode.Administrator);
            uxMode.Items.Add(SessionDisplayMode.User);
            uxMode.SelectedItem = SessionDisplayMode.Administrator;

            FlowLayoutPanel commands = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 150, Padding = new Padding(6) };
            // A new session has no path; the blank flag alone tells the caller to create one.
            commands.Controls.Add(CreateButton("New Session", (s, e) => Finish(string.Empty, true)));
            commands.Controls.Add(CreateButton("Open Session...", (s, e) => BrowseForSession()));
            commands.Controls.Add(CreateButton("Open Selected", (s, e) => OpenSelected()));
            commands.Controls.Add(CreateButton("Import Session...", (s, e) => ImportSessionFile()));
            commands.Controls.Add(new Label { Text = "Open as:", AutoSize = true });
            commands.Controls.Add(uxMode);
            commands.Controls.Add(CreateButton("Exit", (s, e) => { DialogResult = DialogResult.Cancel; Close(); }));

            Controls.Add(uxRecent);
            Controls.Add(commands);
            Controls.Add(new Label { Text = "Recent sessions", Dock = DockStyle.Top, Height = 20 });
        }

        public string SessionFilePath { get; private set; }
        public bool CreateBlankSession { get; private set; }
        public SessionDisplayMode SessionDisplayMode { get; private set; }
        public string Source { get; private set; }
        public bool ImportedSession { get; private set; }

        static Button CreateButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, Width = 130 };
            button.Click += click;
            return button;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (RecentSessionInformation session in QFSessionManager.Instance.RecentSessions)
            {
                // Only local sessions (RemoteId 0) are checked, because a server session's file is
                // made when it is opened.
                if (checkSessionFiles && session.RemoteId == 0 && !File.Exists(session.Path))
                    continue;
                uxRecent.Items.Add(new ListViewItem(new[] { session.Name, session.Modified.ToString(), session.Path }) { Tag = session });
            }
        }

        void Finish(string path, bool blank)
        {
            SessionFilePath = path;
            CreateBlankSession = blank;
            // Without a mode selected, the mode set in the constructor (Administrator) is kept.
            if (uxMode.SelectedItem is SessionDisplayMode)
                SessionDisplayMode = (SessionDisplayMode)uxMode.SelectedItem;
            DialogResult = DialogResult.OK;
            Close();
        }

        void OpenSelected()
        {
            RecentSessionInformation session = uxRecent.SelectedItems.Count > 0 ? uxRecent.SelectedItems[0].Tag as RecentSessionInformation : null;
            if (session == null)
                return;
            // Sessions without a recorded source count as opened from the computer.
            Source = session.Source ?? SessionSource.Computer;
            // A server session's file comes from RunSessionMaker; a local one uses its stored
            // path.
            string path = session.RemoteId > 0 ? QFUtilManager.RunSessionMaker(session.RemoteId, null) : session.Path;
            // A missing file is reported and dropped from both the recent sessions and the list,
            // and the start page stays open.
            if (!File.Exists(path))
            {
                MessageBox.Show(this, Resources.SessionNotFound, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                QFSessionManager.Instance.RemoveSession(session);
                uxRecent.SelectedItems[0].Remove();
                return;
            }
            Finish(path, false);
        }

        void BrowseForSession()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = SR.OpenSessionFilter, CheckFileExists = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // A session browsed for always counts as coming from the computer.
                    Source = SessionSource.Computer;
                    Finish(dialog.FileName, false);
                }
            }
        }

        void ImportSessionFile()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = SR.ImportSessionFilter, CheckFileExists = true })
            {
                // When the import fails or the file dialog is cancelled, the start page stays
                // open.
                if (dialog.ShowDialog(this) == DialogResult.OK && new SessionExporter().ImportSession(dialog.FileName, true))
                {
                    ImportedSession = true;
                    // An import closes with Cancel, the same result as Exit. Callers must check
                    // ImportedSession before treating Cancel as exit.
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
            }
        }
    }
}
