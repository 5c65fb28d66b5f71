using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    /// <summary>
    /// An unattended run (QuickFields.exe -u) of a session with a scan engine, as the agent starts
    /// it. Without a licence the session is closed as it opens; the run still writes its result
    /// and error files.
    /// </summary>
    public class UnattendedRunTests
    {
        private static void RunQuickFields(string arguments)
        {
            // The program is found relative to this test assembly's folder, so both projects must
            // build to their usual Debug folders.
            string quickFields = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(QFManager).Assembly.Location),
                "../../../../054_ObnevioQuickFields/bin/Debug/QuickFields.exe"));
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + quickFields + "\" " + arguments) { UseShellExecute = false, RedirectStandardError = true };
            // MONO_IOMAP=all lets mono resolve paths whatever their case and slash direction.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                // Standard error is read to the end before waiting, so a full pipe cannot block
                // the child process.
                string errors = process.StandardError.ReadToEnd();
                // Two minutes at most, so a hung run fails the test instead of stopping it.
                Assert.True(process.WaitForExit(120000));
                // Even a run whose session fails must exit with 0; the failure goes only to the
                // error file, and standard error becomes the assertion message.
                Assert.True(process.ExitCode == 0, errors);
            }
        }

        [Fact]
        public void AMissingSessionFileOrNoneIsReportedInTheErrorFile()
        {
            // A fresh folder per test keeps the result and error files of different runs apart.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // -u with a session path that does not exist.
                RunQuickFields(string.Format("-u -os \"{0}/result.xml\" -errorFile \"{0}/missing.xml\" \"{0}/missing.qfx\"", folder));
                // -s with no session file at all, which must be reported as an ArgumentException.
                RunQuickFields(string.Format("-s -os \"{0}/result.xml\" -errorFile \"{0}/none.xml\"", folder));

                XmlDocument missing = new XmlDocument();
                missing.Load(Path.Combine(folder, "missing.xml"));
                XmlElement error = (XmlElement)missing.SelectSingleNode("/Errors/Error");
                Assert.Equal("FileNotFoundException", error.GetAttribute("Type"));
                // The message names the full path of the missing session.
                Assert.Contains(Path.Combine(folder, "missing.qfx"), error.GetAttribute("Message"));
                XmlDocument none = new XmlDocument();
                none.Load(Path.Combine(folder, "none.xml"));
                Assert.Equal("ArgumentException", ((XmlElement)none.SelectSingleNode("/Errors/Error")).GetAttribute("Type"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ASummaryFileNamedWithoutAFolderIsWrittenAndTheRunGoesOn()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // the program runs in its own folder, so a bare summary name lands there
            string summary = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(QFManager).Assembly.Location),
                "../../../../054_ObnevioQuickFields/bin/Debug", Guid.NewGuid().ToString("N") + ".log"));
            try
            {
                // The summary name is passed bare, without a folder or quotes.
                RunQuickFields(string.Format("-u -os \"{0}/result.xml\" -errorFile \"{0}/errors.xml\" -summaryFile {1} \"{0}/missing.qfx\"", folder, Path.GetFileName(summary)));

                Assert.True(File.Exists(summary));
                XmlDocument errorLog = new XmlDocument();
                errorLog.Load(Path.Combine(folder, "errors.xml"));
                // The missing session is still reported after the summary file is written, so the
                // run went on.
                Assert.Equal("FileNotFoundException", ((XmlElement)errorLog.SelectSingleNode("/Errors/Error")).GetAttribute("Type"));
            }
            finally
            {
                // The summary is written in the program's folder, so it is removed apart from the
                // temporary folder.
                File.Delete(summary);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AnUnattendedRunStopsAtTheLicenceAndWritesItsResultAndErrorFiles()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // a blank session with the configured default engine, written by the program's own writer
                QFApplicationBase.Create(new CommandLineArgs());
                // The session factory is made by reflection; the true argument allows a nonpublic
                // constructor.
                BPManager.Instance.SessionFactory = (SessionFactory)Activator.CreateInstance(typeof(QFManager).Assembly.GetType("Obnevio.QuickFields.QFSessionFactory"), true);
                ISession session = BPManager.Instance.SessionFactory.CreateSession();
                session.EngineManager.ChangeEngine(Configuration.QFConfigurationFileManager.RetrieveDefaultType("engine").Type);
                session.Name = "Unattended session";
                string sessionFile = Path.Combine(folder, "session.qfx");
                // The session is written with SessionSerializeHelper, so the file has the form the
                // program reads.
                using (XmlTextWriter writer = new XmlTextWriter(sessionFile, System.Text.Encoding.UTF8))
                {
                    SessionSerializeHelper.WriteObject(session, writer, BPManager.Instance);
                }

                RunQuickFields(string.Format("-u -os \"{0}/result.xml\" -errorFile \"{0}/errors.xml\" \"{1}\"", folder, sessionFile));

                string result = File.ReadAllText(Path.Combine(folder, "result.xml"));
                // The result file is written even though the licence check closes the session.
                Assert.Contains("<Item Name=\"Name\" Value=\"Unattended session\" />", result);
                Assert.Contains("<Item Name=\"Stored Documents\" Value=\"0\" />", result);
                // "not activated" (0-QF-0103), or 0-QF-0104 where an invalid licence is configured; no fault after it
                XmlDocument errorLog = new XmlDocument();
                errorLog.Load(Path.Combine(folder, "errors.xml"));
                XmlElement[] logged = errorLog.SelectNodes("/Errors/Error").Cast<XmlElement>().ToArray();
                // The prefix matches both licence error codes named above.
                Assert.Contains(logged, error => error.GetAttribute("Message").Contains("(Error 0-QF-010"));
                Assert.DoesNotContain(logged, error => error.GetAttribute("Type") == "NullReferenceException");
            }
            finally
            {
                // The recursive delete also removes the session, result and error files.
                Directory.Delete(folder, true);
            }
        }
    }
}
