using System;
using System.Diagnostics;
using System.IO;
using OfficeLauncherBridge;
using Xunit;

namespace OfficeLauncherBridge.Tests
{
    /// <summary>
    /// The Office stand-in (stubs/Office/OfficeHost) plays Office: it creates the bridge as Office does, connects it
    /// in the named application, asks for the ribbon, loads it, asks every callback about each control on a
    /// document, clicks the named controls and disconnects.
    /// </summary>
    public class BridgeTests
    {
        /// <summary>
        /// Walks up from the test assembly's folder to the first folder holding the built host.
        /// </summary>
        internal static string Root
        {
            get
            {
                var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(BridgeTests).Assembly.Location));
                while (!File.Exists(Path.Combine(dir.FullName, "stubs/Office/OfficeHost/bin/Debug/OfficeHost.exe")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        private static string RunOffice(string application, string documentName, string text, params string[] clicks)
        {
            // Each run gets its own temporary folder, which is deleted when the run ends.
            return RunOffice(NewFolder(), application, documentName, text, clicks);
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "office-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string RunOffice(string folder, string application, string documentName, string text, params string[] clicks)
        {
            string document = Path.Combine(folder, documentName);
            // The document is plain text. The host only needs a file with that name and extension.
            File.WriteAllText(document, text);
            string bridge = Path.Combine(Path.GetDirectoryName(typeof(Bridge).Assembly.Location), "OfficeLauncherBridge.dll");
            // Arguments: the host, the application, the bridge assembly, the bridge type, the
            // document and then the clicks separated by spaces.
            var start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\" OfficeLauncherBridge.Bridge \"{3}\" {4}",
                Path.Combine(Root, "stubs/Office/OfficeHost/bin/Debug/OfficeHost.exe"), application, bridge, document, string.Join(" ", clicks)))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // the add-ins' trace lines (Trace.WriteLine) go to the output too
            start.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
            try
            {
                using (Process office = Process.Start(start))
                {
                    // Both streams are read to the end before the wait, which then allows 120
                    // seconds.
                    string output = office.StandardOutput.ReadToEnd();
                    string errors = office.StandardError.ReadToEnd();
                    Assert.True(office.WaitForExit(120000));
                    // A non-zero exit fails the test with both streams as the message.
                    Assert.True(office.ExitCode == 0, output + errors);
                    return output;
                }
            }
            finally
            {
                // The folder is deleted whether or not the run passed.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WordLoadsTheWord2019PluginWithItsRibbonOnADocument()
        {
            string output = RunOffice("Word", "Letter.docx", "Dear reader,");

            Assert.Contains("connected: OfficeLauncherBridge.Bridge in Microsoft Word", output);
            Assert.DoesNotContain("ribbon: 0 characters", output);
            Assert.Contains("obnevioPluginTab getLabel: Obnevio", output);
            Assert.Contains("checkOutButton getLabel: Check Out", output);
            // a document that did not come from the repository can be saved to it, not checked out
            Assert.Contains("checkOutButton getEnabled: False", output);
            Assert.Contains("saveToLFButton getLabel: Save as New Document", output);
            Assert.Contains("disconnected", output);
        }

        [Fact]
        public void ExcelLoadsTheExcel2019PluginWithItsRibbonOnAWorkbook()
        {
            string output = RunOffice("Excel", "Budget.xlsx", "1;2;3");

            Assert.Contains("connected: OfficeLauncherBridge.Bridge in Microsoft Excel", output);
            Assert.Contains("checkInButton getEnabled: False", output);
            Assert.Contains("saveToLFDynamicMenuButton getLabel: Save to Obnevio", output);
        }

        [Theory]
        [InlineData("Word", "Letter.docx")]
        [InlineData("Excel", "Budget.xlsx")]
        public void ADocumentCheckedOutByTheWebClientIsHandedToTheAddIn(string application, string document)
        {
            string folder = NewFolder();
            // The doc info saved into the folder describes a document checked out by the web
            // client. Its comment is what makes "Has checkout comment" true.
            new Obnevio.OfficePlugin.WebAccess.Monitor.ObnevioDocInfo { LocalFolderPath = folder, EntryId = 42, Name = "Letter", Extension = "docx", SharingKey = "key", Comment = "edits" }.Save();

            string output = RunOffice(folder, application, document, "Dear reader,");

            // The open document is named by its folder, in brackets.
            Assert.Contains("OpenDocument [" + Path.GetFileName(folder) + "], ReadOnly: False, Has checkout comment: True", output);
        }

        [Theory]
        [InlineData("PowerPoint", "Slides.pptx", "saveToLFButton getLabel: Save as New Document")]
        [InlineData("Outlook", "Mail.txt", "saveToLFButton getLabel: Save to Obnevio")]
        public void PowerPointAndOutlookLoadTheirPluginsOnOffice2016AndLater(string application, string document, string control)
        {
            // The PowerPoint and Outlook entries are the 2013 ones, which take Office 2013 or later; the bridge loads plug-ins on 16 and later.
            string output = RunOffice(application, document, "Title");

            Assert.DoesNotContain("ribbon: 0 characters", output);
            Assert.Contains(control, output);
            Assert.Contains("disconnected", output);
        }

        /// <summary>
        /// Stands for the Office application object, of which the bridge reads only Name and
        /// Version.
        /// </summary>
        private sealed class Host
        {
            public Host(string name, string version)
            {
                Name = name;
                Version = version;
            }

            public string Name { get; }
            public string Version { get; }
        }

        [Theory]
        [InlineData("Microsoft Word", "15.0")]
        [InlineData("Visio", "16.0")]
        [InlineData("Microsoft Word", "sixteen")]
        public void NoPluginIsLoadedForAnOlderOrUnknownHost(string name, string version)
        {
            var bridge = new Bridge();
            bridge.OnConnection(new Host(name, version));

            // With no plug-in loaded, the ribbon is empty, controls are disabled and web-access
            // URLs are refused.
            Assert.Equal(string.Empty, bridge.GetCustomUI("Microsoft.Word.Document"));
            Assert.False(bridge.GetEnabled(null));
            Assert.Throws<InvalidOperationException>(() => bridge.ProcessWAUrl("http://localhost/WebAccess"));
        }
    }
}
