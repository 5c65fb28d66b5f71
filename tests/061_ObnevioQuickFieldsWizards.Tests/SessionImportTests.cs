using System;
using System.IO;
using System.Linq;
using BPINTERFACES81Lib;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.Runtime;
using Xunit;

namespace Obnevio.QuickFields.Wizards.Tests
{
    /// <summary>The start page's Import Session: a .qex archive is unpacked into a new session.</summary>
    [Collection("Quick Fields program")]
    public class SessionImportTests
    {
        private readonly QuickFieldsProgram program;

        public SessionImportTests(QuickFieldsProgram program)
        {
            this.program = program;
        }

        [Fact]
        public void AnImportedArchiveIsUnpackedAndItsSessionOpenedWhichTheLicenceThenCloses()
        {
            string name = "Imported " + Guid.NewGuid().ToString("N");
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string qex = folder + ".qex";
            Directory.CreateDirectory(folder);
            try
            {
                // the archive as the session export packs it, through the engine's archive class
                SessionJobTests.WriteSession(program, Path.Combine(folder, "Session.qfx"), name);
                IBPZipArchive zipper = (IBPZipArchive)Activator.CreateInstance(Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects81.BPZipArchive"));
                zipper.OpenArchiveFromFile(qex, false);
                zipper.AddFile(Path.Combine(folder, "Session.qfx"));
                zipper.CloseArchive();

                program.Reset();
                bool imported = true;
                // the start page's Import Session... with the chosen file
                program.Invoke(() => imported = new SessionExporter().ImportSession(qex, true));

                Assert.False(imported);
                // unpacked into a folder of its own under the temp path
                string extracted = Directory.GetDirectories(Path.GetTempPath()).FirstOrDefault(directory => directory != folder &&
                    File.Exists(Path.Combine(directory, "Session.qfx")) && File.ReadAllText(Path.Combine(directory, "Session.qfx")).Contains(name));
                Assert.NotNull(extracted);
                Directory.Delete(extracted, true);
                SessionJobTests.AssertTheLicenceClosedTheSession(program);
            }
            finally
            {
                Directory.Delete(folder, true);
                File.Delete(qex);
            }
        }
    }
}
