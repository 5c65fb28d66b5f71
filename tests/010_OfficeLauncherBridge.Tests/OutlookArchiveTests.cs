using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Connector.Tests;
using Obnevio.WebAccess.ClientLib;
using Xunit;

namespace OfficeLauncherBridge.Tests
{
    /// <summary>
    /// Outlook (the Office stand-in, through the bridge) archives the selected e-mail, a saved .msg, with the Outlook
    /// add-in into the repository folder preset for it. The repository and its remembered sign-in are registered in a
    /// home folder of the test's own, where Mono keeps the user's registry.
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

        [Theory]
        [InlineData(false)]
        [InlineData(true)] // the registration keeps the Web Access service address: the add-in goes through the OfficeIntegrationService
        public void SaveToPresetFolderArchivesTheSelectedEMailIntoTheRepositoryFolder(bool webAccess)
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
            string mail = Path.Combine(home, "Review.msg");
            File.Copy(Path.Combine(BridgeTests.Root, "tests/036_ObnevioOfficePlugin.Tests/Review.msg"), mail);
            string bridge = Path.Combine(Path.GetDirectoryName(typeof(Bridge).Assembly.Location), "OfficeLauncherBridge.dll");
            var start = new ProcessStartInfo("mono", string.Format("\"{0}\" Outlook \"{1}\" OfficeLauncherBridge.Bridge \"{2}\" saveToDefaultFolderButton",
                Path.Combine(BridgeTests.Root, "stubs/Office/OfficeHost/bin/Debug/OfficeHost.exe"), bridge, mail))
            { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["HOME"] = home;
            // the user's key the remembered password is encrypted with (Mono keeps it in the config folder) stays the test's
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            start.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";

            using (Process outlook = Process.Start(start))
            {
                var output = outlook.StandardOutput.ReadToEndAsync();
                bool exited = outlook.WaitForExit(120000);
                if (!exited)
                    outlook.Kill(); // Office stays running while a window of the add-in (a sign-in asked for) is open
                Assert.True(exited && outlook.ExitCode == 0, output.Result);
                Assert.Equal("Quarterly review", connector.GetEntryListing(folder.Id, new string[0]).Single(item => !item.IsFolder).DisplayName);
            }
            Directory.Delete(home, true);
        }
    }
}
