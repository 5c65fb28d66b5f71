using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.OfficePlugin.Connector.Tests;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.Wizards.Pages;
using Obnevio.UI.Wizard;
using Xunit;

namespace Obnevio.QuickFields.Wizards.Tests
{
    /// <summary>
    /// Jobs that make, keep and open sessions, from the main window's menus. Without a licence the
    /// session processor closes every session the moment it becomes current
    /// (QFSessionProcessor.OnSessionChanged: "not activated", Error 0-QF-0103, or 0-QF-0104 when
    /// an invalid licence is configured).
    /// </summary>
    [Collection("Quick Fields program")]
    public class SessionJobTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly QuickFieldsProgram program;
        private readonly RepositoryServerProcess repository;

        public SessionJobTests(QuickFieldsProgram program, RepositoryServerProcess repository)
        {
            this.program = program;
            this.repository = repository;
        }

        internal static void AssertTheLicenceClosedTheSession(QuickFieldsProgram program)
        {
            Assert.Contains(program.Messages, message => message.Contains("(Error 0-QF-010"));
            Assert.Null(BPManager.Instance.CurrentSession);
        }

        [Fact]
        public void TheSessionWizardRunsItsPagesAndMakesTheSessionWhichTheLicenceThenCloses()
        {
            List<string> pages = new List<string>();
            program.Reset(form =>
            {
                Wizard wizard = (Wizard)QuickFieldsProgram.FindControl(form, control => control is Wizard);
                for (int i = 0; i < 20 && form.Visible; i++)
                {
                    pages.Add(wizard.Page.GetType().Name);
                    if (wizard.Page is ObnevioPage)
                    {
                        // the repository the document class stores to, on the stand-in
                        TextBox[] fields = FindAll<TextBox>(wizard.Page);
                        fields[0].Text = "127.0.0.1:" + repository.Port;
                        fields[1].Text = "REPO";
                        fields[2].Text = "admin";
                        fields[3].Text = "admin";
                    }
                    // Next, or Finish on the last page
                    Button next = FindAll<Button>(wizard).Single(button => button.Parent.Controls.Count == 4 && button.Parent.Controls.IndexOf(button) == 2);
                    Assert.True(next.Enabled, wizard.Page.GetType().Name);
                    next.PerformClick();
                }
                return true;
            });

            Assert.True(program.Click("File.New.Wizard"));

            Assert.Equal(new[] { "CreateSessionWizardDialog" }, program.Dialogs);
            Assert.Equal(new[] { "SessionWizardIntroPage", "ScanningTypePage", "ObnevioPage", "DocumentClassPage",
                "StandardMetadataPage", "DocumentPage", "SessionSettingsPage", "SessionEndPage" }, pages);
            AssertTheLicenceClosedTheSession(program);
        }

        [Fact]
        public void ASessionIsSavedButReopeningItIsRefusedByTheLicence()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qfx");
            try
            {
                program.Reset();
                // File.Save and Save As need a session: the licence left none
                Assert.False(program.Click("File.Save"));
                Assert.False(program.Click("File.SaveAs"));

                WriteSession(program, path, "Saved session");
                Assert.Contains("Saved session", File.ReadAllText(path));

                // File > Open from computer opens the chosen file this way
                program.Invoke(() => ((QFSessionProcessor)BPManager.Instance.SessionProcessor).OpenNewSession(path));
                AssertTheLicenceClosedTheSession(program);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ExitOnTheStartPageReachesTheMainWindowAfterTheLicenceClosedASession()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qfx");
            try
            {
                WriteSession(program, path, "Refused session");
                program.Reset();
                program.Invoke(() => ((QFSessionProcessor)BPManager.Instance.SessionProcessor).OpenNewSession(path));
                AssertTheLicenceClosedTheSession(program);

                // File > Open Recent shows the start page: Exit; were it shown again, Abort ends it
                program.Reset(form =>
                {
                    if (program.Dialogs.Count == 1)
                    {
                        QuickFieldsProgram.Press(form, "Exit");
                    }
                    return program.Dialogs.Count == 1;
                });
                Assert.True(program.Click("File.OpenRecent"));

                Assert.Equal(new[] { "SessionDialog" }, program.Dialogs);
                Assert.True(program.MainForm.Visible);
                Assert.Null(BPManager.Instance.CurrentSession);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void OpenRecentListsTheRecentSessionsByNameAndOpensTheChosenOne()
        {
            string first = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qfx");
            string second = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qfx");
            try
            {
                WriteSession(program, first, "Recent first");
                WriteSession(program, second, "Recent second");
                program.Invoke(() => ((QFSessionProcessor)BPManager.Instance.SessionProcessor).OpenNewSession(first));
                program.Invoke(() => ((QFSessionProcessor)BPManager.Instance.SessionProcessor).OpenNewSession(second));

                // the menu's slots, most recent first, named after their sessions; the slots past the list are hidden
                string[] shown = Enumerable.Range(0, 10).Select(i => BPManager.CommandManager["File.OpenRecent" + i]).Where(slot =>
                {
                    program.Invoke(() => slot.RequestUpdate(program.MainForm, null, Obnevio.Project.Design.CommandSource.Menu));
                    return slot.Visible;
                }).Select(slot => slot.DisplayName).ToArray();
                Assert.Equal(QFSessionManager.Instance.RecentSessions.Select(recent => recent.Name), shown);
                Assert.Equal(new[] { "Recent second", "Recent first" }, shown.Take(2));

                // the chosen slot opens its session, which the licence closes, and heads the list
                program.Reset();
                Assert.True(program.Click("File.OpenRecent1"));
                AssertTheLicenceClosedTheSession(program);
                Assert.Equal("Recent first", QFSessionManager.Instance.RecentSessions.First().Name);
            }
            finally
            {
                foreach (RecentSessionInformation recent in QFSessionManager.Instance.RecentSessions.Where(recent => recent.Path == first || recent.Path == second))
                {
                    QFSessionManager.Instance.RemoveSession(recent);
                }
                File.Delete(first);
                File.Delete(second);
            }
        }

        [Fact]
        public void AStartPageOpenIsTheSessionDialogThatASecondStartsSessionFileCloses()
        {
            // a second start's session file is opened past the start page (QFClientWindow leaves the
            // session dialog open) and, once opened, closes it (QFManager.CancelSessionDialog)
            Form registered = null;
            program.Reset(form =>
            {
                registered = QFManager.Instance.CurrentSessionDialog;
                QFManager.Instance.CancelSessionDialog();
                return true;
            });
            Assert.True(program.Click("File.OpenRecent"));

            Assert.Equal(new[] { "SessionDialog" }, program.Dialogs);
            Assert.IsType<Obnevio.QuickFields.UI.SessionDialog>(registered);
            Assert.Null(QFManager.Instance.CurrentSessionDialog);
            Assert.True(program.MainForm.Visible);
        }

        [Fact]
        public void PublishingNeedsASessionAndDownloadingFirstAsksForTheSessionServer()
        {
            program.Reset();
            Assert.False(program.Click("File.Publish"));

            // no Quick Fields session server is set up: the program asks for one; cancelled, it opens nothing
            Assert.True(program.Click("File.OpenFromServer"));
            Assert.Equal(new[] { "SetQuickFieldsServerDialog" }, program.Dialogs);
            Assert.Null(BPManager.Instance.CurrentSession);
        }

        /// <summary>A blank session made by the program's factory, written as File.Save writes one.</summary>
        internal static void WriteSession(QuickFieldsProgram program, string path, string name)
        {
            program.Invoke(() =>
            {
                ISession session = BPManager.Instance.SessionFactory.CreateSession();
                // a blank session has the configured default engine (QFSessionFactory.CreateBlankSession)
                session.EngineManager.ChangeEngine(Configuration.QFConfigurationFileManager.RetrieveDefaultType("engine").Type);
                session.Name = name;
                using (XmlTextWriter writer = new XmlTextWriter(path, System.Text.Encoding.UTF8))
                {
                    SessionSerializeHelper.WriteObject(session, writer, BPManager.Instance);
                }
            });
        }

        internal static T[] FindAll<T>(Control parent) where T : Control
        {
            List<T> found = new List<T>();
            QuickFieldsProgram.FindControl(parent, control =>
            {
                if (control is T)
                {
                    found.Add((T)control);
                }
                return false;
            });
            return found.ToArray();
        }
    }
}
