using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.UI;
using Xunit;

namespace Obnevio.QuickFields.Wizards.Tests
{
    /// <summary>File > Open > from server, against the session server stand-in (stubs/SessionServer).</summary>
    [Collection("Quick Fields program")]
    public class SessionDownloadTests
    {
        private readonly QuickFieldsProgram program;

        public SessionDownloadTests(QuickFieldsProgram program)
        {
            this.program = program;
        }

        [Fact]
        public void TheChosenServerSessionIsDownloadedAndOpenedWhichTheLicenceClosesAndItsRecentEntryFetchesItAgain()
        {
            string name = "Served " + Guid.NewGuid().ToString("N");
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            SessionJobTests.WriteSession(program, Path.Combine(folder, "served.qfx"), name);
            // Listening on port 0 lets the system pick a free port. The listener is stopped at
            // once so the server process can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Walk up from the test assembly's folder until the one holding stubs is found.
            DirectoryInfo root = new DirectoryInfo(Path.GetDirectoryName(typeof(SessionDownloadTests).Assembly.Location));
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs")))
                root = root.Parent;
            Process server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" -port {1} -data \"{2}\"",
                Path.Combine(root.FullName, "stubs/SessionServer/bin/Debug/SessionServer.exe"), port, folder)) { UseShellExecute = false, RedirectStandardOutput = true });
            string oldServer = null;
            bool oldIsSet = false;
            // Clearing IsQFSOServerSet makes opening from the server ask for the address through
            // SetQuickFieldsServerDialog. The old values are saved so finally can put them back.
            program.Invoke(() => { oldServer = QFSettings.Current.QFSOServer; oldIsSet = QFSettings.Current.IsQFSOServerSet; QFSettings.Current.IsQFSOServerSet = false; });
            try
            {
                // Blocks until the server prints its first line, which is taken as the sign that
                // it listens.
                server.StandardOutput.ReadLine();
                int listed = 0;
                program.Reset(form =>
                {
                    if (form is SetQuickFieldsServerDialog)
                    {
                        QuickFieldsProgram.FindControl(form, control => control is TextBox).Text = "http://127.0.0.1:" + port + "/QuickFields";
                        QuickFieldsProgram.Press(form, "OK");
                        return true;
                    }
                    // the list fills in the background: choose the served session once it shows, then OK
                    ListView sessions = (ListView)QuickFieldsProgram.FindControl(form, control => control is ListView);
                    // Polls for at most 600 × 50 ms = 30 s. DoEvents pumps messages so the
                    // background fill can reach the list.
                    for (int i = 0; i < 600 && sessions.Items.Count == 0; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                    listed = sessions.Items.Count;
                    // Single throws if the session is missing or listed twice.
                    sessions.Items.Cast<ListViewItem>().Single(item => item.Text == name).Selected = true;
                    ((Button)QuickFieldsProgram.FindControl(form, control => control is Button && ((Button)control).DialogResult == DialogResult.OK)).PerformClick();
                    return true;
                });
                Assert.True(program.Click("File.OpenFromServer"));

                Assert.Equal(new[] { "SetQuickFieldsServerDialog", "DownloadSessionDialog" }, program.Dialogs);
                // The served folder holds just the one session written above.
                Assert.Equal(1, listed);
                SessionJobTests.AssertTheLicenceClosedTheSession(program);
                // the recent entry keeps the server's id: opening it fetches the session from the server again
                RecentSessionInformation recent = QFSessionManager.Instance.RecentSessions.First();
                Assert.Equal(name, recent.Name);
                Assert.Equal(1, recent.RemoteId);
                // The download lands in Session1.qfx in the temp folder. Deleting it makes the
                // later file check prove that the recent entry fetched the session again.
                File.Delete(Path.Combine(Path.GetTempPath(), "Session1.qfx"));
                program.Reset();
                Assert.True(program.Click("File.OpenRecent0"));
                Assert.Contains(name, File.ReadAllText(Path.Combine(Path.GetTempPath(), "Session1.qfx")));
                SessionJobTests.AssertTheLicenceClosedTheSession(program);
                QFSessionManager.Instance.RemoveSession(recent);
            }
            finally
            {
                // Settings are restored and the connection dropped, so later tests in the
                // collection start without this server.
                program.Invoke(() => { QFSettings.Current.QFSOServer = oldServer; QFSettings.Current.IsQFSOServerSet = oldIsSet; QFManager.Instance.Connection = null; });
                server.Kill();
                server.WaitForExit();
                Directory.Delete(folder, true);
                File.Delete(Path.Combine(Path.GetTempPath(), "Session1.qfx"));
            }
        }
    }
}
