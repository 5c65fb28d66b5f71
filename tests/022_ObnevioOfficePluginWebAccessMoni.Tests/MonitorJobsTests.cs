using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI;
using Xunit;

// The monitor's pipe is one per session: the tests that use it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obnevio.OfficePlugin.WebAccess.Monitor.Tests
{
    /// <summary>
    /// The repository server stand-in (stubs/RepositoryServer) on a free port with an empty store, a
    /// web-client session whose token is the sharing key, the editor stand-in (stubs/Editor)
    /// registered for .txt, and the monitor's main form running as the program runs it, with a
    /// user who answers its dialogs.
    /// </summary>
    public sealed class MonitorFixture : IDisposable
    {
        /// <summary>
        /// AnswerDialogs types this comment, and the check-in test finds it on the new version.
        /// </summary>
        public const string Comment = "checked in by the test";
        readonly Process server;
        readonly Thread ui;
        readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "oi-repository-" + Guid.NewGuid().ToString("N"));
        readonly string root;
        /// <summary>
        /// Dispose finds this run's local copies by this name in their folder names.
        /// </summary>
        public readonly string Repository = "R" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly int Port;
        public readonly string SharingKey;
        public readonly List<string> Dialogs = new List<string>();
        public MainForm Monitor;
        SynchronizationContext uiContext;

        public MonitorFixture()
        {
            // Port 0 lets the system pick a free port, which is released for the server to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The search walks up from the test assembly's folder to the one holding the stubs.
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(MonitorFixture).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe")))
                dir = dir.Parent;
            root = dir.FullName;
            server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" -port {1} -repository {2} -data \"{3}\"",
                Path.Combine(root, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe"), Port, Repository, dataDirectory))
            { UseShellExecute = false, RedirectStandardOutput = true });
            // The first line the server writes is taken as the sign it listens. After 60 s the
            // fixture goes on regardless.
            var listening = new ManualResetEventSlim();
            server.OutputDataReceived += (sender, e) => listening.Set();
            server.BeginOutputReadLine();
            listening.Wait(TimeSpan.FromSeconds(60));

            // The session the login returns serves as the sharing key in every launch URL.
            var login = Request("POST", "/lf/+LF/sess", Encoding.UTF8.GetBytes("<login><repository>" + Repository + "</repository><username>admin</username><password>admin</password></login>"), null);
            using (var response = login.GetResponse())
                SharingKey = response.Headers["X-LF-Session"];

            using (var userChoice = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.TXT\UserChoice"))
                userChoice.SetValue("ProgId", "Obnevio.Tests.Editor");
            using (var command = Registry.ClassesRoot.CreateSubKey(@"Obnevio.Tests.Editor\shell\open\command"))
                command.SetValue("", "\"" + Path.Combine(root, "stubs/Editor/WINWORD.EXE") + "\" \"%1\"");

            var started = new ManualResetEventSlim();
            ui = new Thread(() =>
            {
                // The form, its timer and its pipe live on this STA thread. The 200 ms timer plays
                // the user there.
                Monitor = new MainForm();
                var user = new System.Windows.Forms.Timer { Interval = 200 };
                user.Tick += (s, e) => AnswerDialogs();
                user.Start();
                Monitor.Load += (s, e) => started.Set();
                // This is read after the form is created, because WinForms installs its context on
                // the thread then. Dispose posts the loop's end through it.
                uiContext = SynchronizationContext.Current;
                Monitor.Show();
                // The thread's loop outlives the form, so the pipe server can see it close (Dispose).
                Application.Run();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            started.Wait(TimeSpan.FromSeconds(60));
            // The monitor opens its pipe after the form has loaded.
            Thread.Sleep(2000);
        }

        /// <summary>The user: a comment for check-in, and every message and about box read and closed.</summary>
        void AnswerDialogs()
        {
            // The list is copied first, because answering a dialog closes it and changes
            // OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form is CheckInOutCommentForm comment)
                {
                    comment.CheckInOutComment = Comment;
                    comment.DialogResult = DialogResult.OK;
                }
                else if (form is MsgBoxForm || form is AboutForm)
                {
                    // Tests read Dialogs from another thread, hence the lock.
                    lock (Dialogs)
                        Dialogs.Add(form.GetType().Name + ": " + string.Join(" ", All(form).OfType<TextBoxBase>().Select(t => t.Text).Concat(All(form).OfType<Label>().Select(l => l.Text))));
                    // A message box is answered No and the about box Cancel. Setting DialogResult
                    // closes a modal form.
                    form.DialogResult = form is MsgBoxForm ? DialogResult.No : DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Yields every descendant, depth first, each before its own children.
        /// </summary>
        public static IEnumerable<Control> All(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        HttpWebRequest Request(string method, string path, byte[] body, string session, string createEntry = null)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + path);
            request.Method = method;
            if (session != null)
                request.Headers["X-LF-Session"] = session;
            if (createEntry != null)
                request.Headers["X-LF-CreateEntry"] = createEntry;
            if (body != null)
            {
                request.ContentType = "text/xml";
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            return request;
        }

        /// <summary>A document with its electronic file (.txt), under version control (version 1), made as the web client makes it.</summary>
        public int CreateDocument(string content)
        {
            // A unique name per call keeps documents of different tests apart in one store.
            string path = "/lf/Report" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt";
            var create = Request("PUT", path, Encoding.UTF8.GetBytes(content), SharingKey, "document");
            int id;
            using (var response = create.GetResponse())
                id = int.Parse(response.Headers["X-LF-ID"]);
            // Only after this request is the document under version control, at version 1.
            Request("VERSION-CONTROL", path, null, SharingKey).GetResponse().Close();
            return id;
        }

        /// <summary>The entry as the stand-in stores it.</summary>
        public XElement Stored(int id)
        {
            XDocument store = null;
            // The stand-in writes its store anew after each change: a read between two writes tries again.
            for (int attempt = 0; store == null; attempt++)
            {
                try
                {
                    store = XDocument.Load(Path.Combine(dataDirectory, "store.xml"));
                }
                catch (Exception) when (attempt < 20)
                {
                    Thread.Sleep(100);
                }
            }
            return store.Root.Element("Entries").Elements("Entry").Single(e => (int)e.Element("Id") == id);
        }

        public string StoredFile(int id)
        {
            // The stand-in deletes a replaced file before it writes its store anew: a read between the two tries again.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return File.ReadAllText(Path.Combine(dataDirectory, "blobs", (string)Stored(id).Element("Edoc")));
                }
                catch (FileNotFoundException) when (attempt < 20)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Start(int id, string op = null)
        {
            // Without an op this is a check-out launch, as the web client starts it.
            Send(NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $"http://127.0.0.1:{Port}/WebAccess/OfficeIntegrationService.svc?r={Repository}&d={id}&t=word&k={SharingKey}&lang=en-US{(op == null ? "" : "&op=" + op)}" }));
        }

        public void Send(NamedPipeCommand command, int timeout = 30000)
        {
            // Wait blocks, and a failed send comes back as an AggregateException.
            NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(command, timeout).Wait();
        }

        public LocalObnevioDocumentState State(int id)
        {
            // This is null until the monitor has scanned. The repository is matched too, because
            // the local documents folder is shared.
            return Monitor.LocalObnevioDocumentsState?.FirstOrDefault(s => s.ObnevioDocInfo?.EntryId == id && s.ObnevioDocInfo.RepositoryId == Repository);
        }

        public T OnScreen<T>(Func<T> read)
        {
            // The read runs on the window thread. After 60 s without an answer the test fails.
            var call = Monitor.BeginInvoke(read);
            Assert.True(call.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(60)), "the monitor's window thread does not answer");
            return (T)Monitor.EndInvoke(call);
        }

        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            // The condition is polled every 250 ms. On timeout the message points to the monitor's
            // logs.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out; the monitor's log: " + Logger.LogsDirectory);
                Thread.Sleep(250);
            }
        }

        public void Dispose()
        {
            Monitor.BeginInvoke((Action)Monitor.Close);
            // Mono does not end a pipe's wait for a connection when it is cancelled: one last
            // connection lets the closed monitor's pipe server see that it is to stop.
            try
            {
                Send(NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $"http://127.0.0.1:{Port}/WebAccess/OfficeIntegrationService.svc?r={Repository}&d=1&t=word&k={SharingKey}" }), 2000);
            }
            catch (AggregateException)
            {
            }
            Thread.Sleep(500);
            // ExitThread ends the Application.Run loop, which outlives the form, so the thread can
            // end.
            uiContext.Post(_ => Application.ExitThread(), null);
            ui.Join(10000);
            server.Kill();
            server.WaitForExit();
            Directory.Delete(dataDirectory, true);
            // Only folders carrying this run's repository name are removed.
            foreach (var folder in Directory.GetDirectories(ObnevioDocInfo.GetLocalDocumentsFolderPath(), "*" + Repository + "*"))
                Directory.Delete(folder, true);
            // With false, a key already gone is no error.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.TXT\UserChoice", false);
            Registry.ClassesRoot.DeleteSubKeyTree("Obnevio.Tests.Editor", false);
        }
    }

    /// <summary>
    /// The monitor's jobs from a launch URL, on documents in the repository server stand-in: each
    /// command goes over the monitor's pipe, as a start with a launch URL or the status window sends it.
    /// </summary>
    public class MonitorJobsTests : IClassFixture<MonitorFixture>
    {
        readonly MonitorFixture m;

        public MonitorJobsTests(MonitorFixture fixture)
        {
            m = fixture;
        }

        /// <summary>Download and check out, open in the editor (which edits it), and the status window shows the edit waiting.</summary>
        LocalObnevioDocumentState CheckOutAndEdit(int id)
        {
            m.Start(id);
            MonitorFixture.WaitFor(() => m.State(id)?.SyncState == SyncState.Checked_Out_Modified_Sync_Pending);
            return m.State(id);
        }

        [Fact]
        public void LaunchUrlChecksOutDownloadsAndOpensInTheEditorAndTheStatusWindowShowsTheEdit()
        {
            int id = m.CreateDocument("version 1");
            var state = CheckOutAndEdit(id);

            var stored = m.Stored(id);
            Assert.Equal("true", (string)stored.Element("CheckedOut"));
            // The lock belongs to the user the fixture logged in as.
            Assert.Equal("admin", (string)stored.Element("PLockOwner"));
            string local = File.ReadAllText(state.ObnevioDocInfo.GetLocalDocumentFullPath());
            Assert.StartsWith("version 1", local);
            Assert.Contains("Edited by the editor stand-in", local);
            Assert.Equal(m.SharingKey, state.ObnevioDocInfo.SharingKey);

            // OnScreen needs a result, hence the dummy 0.
            m.OnScreen(() => { m.Monitor.ShowDocumentStatusWindow(); return 0; });
            MonitorFixture.WaitFor(() => m.OnScreen(() => Application.OpenForms.OfType<DocumentStatusForm>().SelectMany(MonitorFixture.All).OfType<DataGridView>()
                .SelectMany(g => g.Rows.Cast<DataGridViewRow>()).Any(r => r.Cells.Cast<DataGridViewCell>().Any(c => Equals(c.Value, state.ObnevioDocInfo.Name))
                    && r.Cells.Cast<DataGridViewCell>().Any(c => Equals(c.Value, SyncState.Checked_Out_Modified_Sync_Pending.ToLocalizedString())))));
        }

        [Fact]
        public void CheckInWithACommentMakesAVersionUnlocksAndDeletesTheLocalCopy()
        {
            int id = m.CreateDocument("version 1");
            var state = CheckOutAndEdit(id);

            m.Start(id, "ci");
            // The local folder vanishes only when check-in has finished, so its absence is the
            // signal.
            MonitorFixture.WaitFor(() => !Directory.Exists(state.DirectoryFullName));
            var stored = m.Stored(id);
            // Two versions: the created one plus the check-in.
            Assert.Equal(2, stored.Element("Versions").Elements().Count());
            Assert.Equal("false", (string)stored.Element("CheckedOut"));
            Assert.Null(stored.Element("PLockToken"));
            var version = stored.Element("Versions").Elements().Last();
            Assert.Equal(MonitorFixture.Comment, (string)version.Element("Comment"));
            Assert.Contains("Edited by the editor stand-in", m.StoredFile(id));
        }

        [Fact]
        public void SaveKeepsTheDocumentCheckedOut()
        {
            int id = m.CreateDocument("version 1");
            var state = CheckOutAndEdit(id);

            m.Send(NamedPipeCommand.CreateCommand_SaveToObnevioAndKeepCheckedOut(state.ObnevioDocInfo));
            MonitorFixture.WaitFor(() => m.StoredFile(id).Contains("Edited by the editor stand-in"));
            var stored = m.Stored(id);
            Assert.Equal("true", (string)stored.Element("CheckedOut"));
            Assert.Equal("admin", (string)stored.Element("PLockOwner"));
            // A save replaces the file but adds no version.
            Assert.Single(stored.Element("Versions").Elements());
            MonitorFixture.WaitFor(() => m.State(id)?.SyncState == SyncState.Checked_Out_Modified_Sync_Completed);
        }

        [Fact]
        public void UndoCheckOutRestoresTheDocumentAndDeletesTheLocalCopy()
        {
            int id = m.CreateDocument("version 1");
            var state = CheckOutAndEdit(id);
            m.Send(NamedPipeCommand.CreateCommand_SaveToObnevioAndKeepCheckedOut(state.ObnevioDocInfo));
            MonitorFixture.WaitFor(() => m.StoredFile(id).Contains("Edited by the editor stand-in"));

            m.Send(NamedPipeCommand.CreateCommand_UndoCheckOutAndDeleteLocalCopy(m.State(id).ObnevioDocInfo));
            MonitorFixture.WaitFor(() => !Directory.Exists(state.DirectoryFullName));
            Assert.Equal("false", (string)m.Stored(id).Element("CheckedOut"));
            Assert.Null(m.Stored(id).Element("PLockToken"));
            // Undo brings back version 1, even though a save had already sent the edit.
            Assert.Equal("version 1", m.StoredFile(id));
            MonitorFixture.WaitFor(() => m.State(id) == null);
        }

        /// <summary>A read-only copy the user made writable and edited, kept at the next read-only start: the entry stays unlocked.</summary>
        [Fact]
        public void ReadOnlyStartKeepingTheEditedCopyLocksNothing()
        {
            int id = m.CreateDocument("version 1");
            var readOnly = NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $"http://127.0.0.1:{m.Port}/WebAccess/OfficeIntegrationService.svc?r={m.Repository}&d={id}&t=word&k={m.SharingKey}&lang=en-US&mode=RO" });
            m.Send(readOnly);
            MonitorFixture.WaitFor(() => m.State(id) != null && File.Exists(m.State(id).ObnevioDocInfo.GetLocalDocumentFullPath())
                && File.ReadAllText(m.State(id).ObnevioDocInfo.GetLocalDocumentFullPath()).Contains("Edited by the editor stand-in"));
            string local = m.State(id).ObnevioDocInfo.GetLocalDocumentFullPath();
            Thread.Sleep(1000);
            // The read-only copy has to lose its read-only attribute before the user can write to
            // it.
            File.SetAttributes(local, FileAttributes.Normal);
            File.AppendAllText(local, "Edited by the user\n");

            m.Send(readOnly);
            // Three parts means the marker appears twice: the kept copy was opened and edited
            // again, not replaced.
            MonitorFixture.WaitFor(() => File.ReadAllText(local).Split(new[] { "Edited by the editor stand-in" }, StringSplitOptions.None).Length == 3);
            Assert.Contains("Edited by the user", File.ReadAllText(local));
            Assert.Null(m.Stored(id).Element("PLockToken"));
        }

        [Fact]
        public void AboutBoxAndTheMessageOfAFailedDownload()
        {
            m.OnScreen(() => { m.Monitor.ShowAboutWindow(); return 0; });
            lock (m.Dialogs)
                Assert.Contains(m.Dialogs, d => d.StartsWith("AboutForm"));

            // No entry has this id, so the download fails with a message box.
            m.Start(99999);
            MonitorFixture.WaitFor(() => { lock (m.Dialogs) return m.Dialogs.Any(d => d.StartsWith("MsgBoxForm") && d.Contains("No such entry: 99999")); });
            // The operation ends after its message box closes; under Mono a command sent before that is lost.
            Thread.Sleep(1000);
        }
    }
}
