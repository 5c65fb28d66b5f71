using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Connector.Tests;
using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;
using Xunit;

namespace OfficeLauncherBridge.Tests
{
    /// <summary>
    /// Outlook (the Office stand-in, through the bridge) archives the selected e-mail (a saved .msg, or one made from a
    /// text file), or stores its attachments, with the Outlook add-in into the repository folder preset for it. The
    /// repository and its remembered sign-in are registered in a home folder of the test's own, where Mono keeps the
    /// user's registry.
    /// </summary>
    public class OutlookArchiveTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly RepositoryServerProcess server;

        public OutlookArchiveTests(RepositoryServerProcess server)
        {
            this.server = server;
        }

        private static void Register(string key, params object[] values)
        {
            Directory.CreateDirectory(key);
            var xml = new XElement("values");
            for (int i = 0; i < values.Length; i += 2)
                xml.Add(new XElement("value", new XAttribute("name", values[i]), new XAttribute("type", values[i + 1] is int ? "int" : "string"), values[i + 1]));
            xml.Save(Path.Combine(key, "values.xml"));
        }

        /// <summary>
        /// Starts Outlook with the e-mail (a file of the name and content given) selected and the button clicked, on a new
        /// folder preset for archives, and answers the add-in's dialogs with Enter (OK) until Outlook ends, once for each
        /// e-mail, with the same registration; the folder's documents.
        /// With webAccess the registration keeps the Web Access service address: the add-in goes through the OfficeIntegrationService.
        /// </summary>
        private (Session, CommonEntryItem[]) Archive(string button, bool webAccess, params (string Name, byte[] Content)[] mails)
        {
            string home = Path.Combine(Path.GetTempPath(), "outlook-" + Guid.NewGuid().ToString("N"));
            IOPConnector connector = App.Instance.CreateConnector(new RepositoryAdapter { Name = "repo", ServerName = "127.0.0.1", Port = server.Port });
            connector.Login("admin", "admin");
            CommonEntry folder = connector.CreateEntry(new CommonEntry { Name = "Mail" + Path.GetFileName(home), EntryType = CommonEntryType.Folder, Parent = new CommonEntry { Path = "\\" } }, CommonCreateEntryOptions.None);
            connector.GetOptions().RecentImportFolder = folder.Path;
            string plugin = Path.Combine(home, ".mono/registry/CurrentUser/software/obnevio/lfofficeplugin");
            if (webAccess)
                Register(Path.Combine(plugin, "profile/ipdatabase/repo"), "repo", "", "WAURL", "http://127.0.0.1:" + server.Port + "/WebAccess/App_Services/OfficeIntegrationService.asmx?repo=repo", "IsValid", 1);
            else
                Register(Path.Combine(plugin, "profile/ipdatabase/repo"), "repo", "127.0.0.1", "Port", server.Port, "IsValid", 1);
            Register(Path.Combine(plugin, "serverlist/repo"), "UserName", "admin", "Password", SymmetricMethod.Encrypto("admin"), "AutoLogin", "Yes");
            string bridge = Path.Combine(Path.GetDirectoryName(typeof(Bridge).Assembly.Location), "OfficeLauncherBridge.dll");
            foreach (var (name, content) in mails)
            {
                string mail = Path.Combine(home, name);
                File.WriteAllBytes(mail, content);
                var start = new ProcessStartInfo("mono", string.Format("\"{0}\" Outlook \"{1}\" OfficeLauncherBridge.Bridge \"{2}\" {3}",
                    Path.Combine(BridgeTests.Root, "stubs/Office/OfficeHost/bin/Debug/OfficeHost.exe"), bridge, mail, button))
                { UseShellExecute = false, RedirectStandardOutput = true };
                start.EnvironmentVariables["HOME"] = home;
                // the user's key the remembered password is encrypted with (Mono keeps it in the config folder) stays the test's
                start.EnvironmentVariables["XDG_CONFIG_HOME"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                start.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";

                using (Process outlook = Process.Start(start))
                {
                    var output = outlook.StandardOutput.ReadToEndAsync();
                    for (int waited = 0; !outlook.WaitForExit(1000) && waited < 120; waited++)
                        Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name \"^(Save Attachments|Import Document)$\" key --window %@ Return") { UseShellExecute = false, RedirectStandardError = true }).WaitForExit();
                    bool exited = outlook.HasExited;
                    if (!exited)
                        outlook.Kill(); // Office stays running while a window of the add-in (a sign-in asked for) is open
                    Assert.True(exited && outlook.ExitCode == 0, output.Result);
                }
            }
            // the sign-in through Web Access registers the repository with the port the server answers
            if (webAccess)
                Assert.Equal(server.Port.ToString(), XElement.Load(Path.Combine(plugin, "profile/ipdatabase/repo/values.xml")).Elements().Single(v => (string)v.Attribute("name") == "Port").Value);
            Directory.Delete(home, true);
            Session session = new Session();
            session.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + server.Port, "REPO"));
            return (session, connector.GetEntryListing(folder.Id, new string[0]).Where(item => !item.IsFolder).ToArray());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SaveToPresetFolderArchivesTheSelectedEMailIntoTheRepositoryFolder(bool webAccess)
        {
            byte[] review = File.ReadAllBytes(Path.Combine(BridgeTests.Root, "tests/036_ObnevioOfficePlugin.Tests/Review.msg"));
            var (session, documents) = Archive("saveToDefaultFolderButton", webAccess, ("Review.msg", review));
            Assert.Equal("Quarterly review", documents.Single().DisplayName);
            // the e-mail is stored as it is, its attachments left in it
            using (MemoryStream stored = new MemoryStream())
            {
                Document.GetDocumentInfo(documents.Single().Id, session).ReadEdoc(out string type).CopyTo(stored);
                Assert.Equal(review, stored.ToArray());
            }
        }

        [Theory]
        [InlineData("saveAttachToDefaultButton")]
        [InlineData("saveAttachToLFButton")]
        public void SaveAttachmentsStoresEachAttachedFileAsADocument(string button)
        {
            var (session, documents) = Archive(button, false, ("Review.msg", File.ReadAllBytes(Path.Combine(BridgeTests.Root, "tests/036_ObnevioOfficePlugin.Tests/Review.msg"))));
            Assert.Equal(new[] { "Budget: Budget 2026", "Minutes: Minutes of the meeting" }, documents.OrderBy(d => d.DisplayName).Select(d =>
            {
                using (StreamReader edoc = new StreamReader(Document.GetDocumentInfo(d.Id, session).ReadEdoc(out string type)))
                    return d.DisplayName + ": " + edoc.ReadToEnd();
            }));
        }

        [Fact]
        public void SaveToObnevioArchivesATextEMailUnderItsSubjectWithItsBodyAsText()
        {
            var (session, documents) = Archive("saveToLFButton", false, ("approval.txt", Encoding.UTF8.GetBytes("Budget approval\nThe budget for 2027 is approved.")));
            Assert.Equal("Budget approval", documents.Single().DisplayName);
            using (StreamReader text = Document.ReadTextPagePart(documents.Single().Id, 1, session))
                Assert.Equal("The budget for 2027 is approved.", text.ReadToEnd().Trim());
        }

        /// <summary>Clicks the last shown window (a Mono control) of the name, once it is there, while Outlook runs.</summary>
        private static void Click(Process outlook, string name)
        {
            for (int waited = 0; waited < 60 && !outlook.HasExited; waited++)
            {
                var search = Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name \"^" + name + "$\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                string[] windows = search.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                search.WaitForExit();
                if (windows.Length > 0)
                {
                    Process.Start(new ProcessStartInfo("xdotool", "mousemove --window " + windows.Last() + " 4 4 click 1") { UseShellExecute = false }).WaitForExit();
                    System.Threading.Thread.Sleep(1000);
                    return;
                }
                System.Threading.Thread.Sleep(500);
            }
        }

        [Fact]
        public void ConfigureArchiveKeepsANewProfileWithTheOutlookFoldersPicked()
        {
            string home = Path.Combine(Path.GetTempPath(), "outlook-" + Guid.NewGuid().ToString("N"));
            string plugin = Path.Combine(home, ".mono/registry/CurrentUser/software/obnevio/lfofficeplugin");
            Register(Path.Combine(plugin, "profile/ipdatabase/repo"), "repo", "127.0.0.1", "Port", server.Port, "IsValid", 1);
            string mail = Path.Combine(home, "approval.txt");
            File.WriteAllText(mail, "Budget approval\nApproved.");
            string bridge = Path.Combine(Path.GetDirectoryName(typeof(Bridge).Assembly.Location), "OfficeLauncherBridge.dll");
            var start = new ProcessStartInfo("mono", string.Format("\"{0}\" Outlook \"{1}\" OfficeLauncherBridge.Bridge \"{2}\" configureArchiveButton",
                Path.Combine(BridgeTests.Root, "stubs/Office/OfficeHost/bin/Debug/OfficeHost.exe"), bridge, mail))
            { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["HOME"] = home;
            using (Process outlook = Process.Start(start))
            {
                var output = outlook.StandardOutput.ReadToEndAsync();
                // Add in the profiles dialog; in the new profile the three Outlook folders picked, then its OK and the profiles' OK
                foreach (string button in new[] { "Add", "Bn Monitor", "Bn Processed", "Bn Error Folder", "OK", "OK" })
                    Click(outlook, button);
                bool exited = outlook.WaitForExit(30000);
                if (!exited)
                    outlook.Kill();
                Assert.True(exited && outlook.ExitCode == 0, output.Result);
            }
            var values = XElement.Load(Path.Combine(plugin, "profile/autoarchive/new profile/values.xml")).Elements().ToDictionary(v => (string)v.Attribute("name"), v => v.Value);
            Directory.Delete(home, true);
            Assert.Equal("repo", values["Repository"]);
            Assert.Equal("\\\\" + Environment.UserName + "\\Inbox", values["MonitorPath"]);
            Assert.Equal(values["MonitorPath"], values["ErrorFolder"]);
        }

        [Fact]
        public void ASecondRunSignsInThroughWebAccessAgainWithTheRegistrationTheFirstKept()
        {
            var (_, documents) = Archive("saveToDefaultFolderButton", true, ("approval.txt", Encoding.UTF8.GetBytes("Budget approval\nApproved.")),
                ("minutes.txt", Encoding.UTF8.GetBytes("Meeting minutes\nNo decisions.")));
            Assert.Equal(new[] { "Budget approval", "Meeting minutes" }, documents.Select(d => d.DisplayName).OrderBy(n => n));
        }
    }
}
