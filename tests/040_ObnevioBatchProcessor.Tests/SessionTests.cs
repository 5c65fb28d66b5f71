using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Xunit;

namespace Obnevio.BatchProcessor.Tests
{
    [Collection("BPManager")]
    public class SessionTests
    {
        [Fact]
        public void SavedSessionLoadsWithItsNameIdAndDocumentClasses()
        {
            TestHost.Start();
            ISession session = BPManager.Instance.CurrentSession;
            session.Name = "Invoices";
            session.Description = "Scanned supplier invoices";
            TestHost.AddDocumentClass("Invoice").DocumentLength = 3;
            TestHost.AddDocumentClass("Receipt");
            string file = Path.Combine(TestHost.TempFolder("session"), "invoices.bps");

            BPManager.Instance.SaveSession(file);
            // Reopening from the file gives a new session object that still has the saved
            // SessionId.
            BPManager.Instance.OpenNewSession(file);

            ISession loaded = BPManager.Instance.CurrentSession;
            Assert.NotSame(session, loaded);
            Assert.Equal("Invoices", loaded.Name);
            Assert.Equal("Scanned supplier invoices", loaded.Description);
            Assert.Equal(session.SessionId, loaded.SessionId);
            Assert.Equal(2, loaded.ClassManager.Count);
            Assert.Equal(3, loaded.ClassManager["Invoice"].DocumentLength);
            Assert.NotNull(loaded.ClassManager["Receipt"]);
        }

        [Fact]
        public void ImportedImagesAreGroupedIntoDocumentsOfTheClassLength()
        {
            TestHost.Start();
            TestHost.AddDocumentClass("Letter").DocumentLength = 2;
            string folder = TestHost.TempFolder("scan");
            // Three pages with a document length of 2 give documents of 2 and 1 pages.
            for (int i = 1; i <= 3; i++)
            {
                using (Bitmap image = new Bitmap(8, 8))
                    image.Save(Path.Combine(folder, "page" + i + ".png"), ImageFormat.Png);
            }
            EngineManager engines = BPManager.Instance.CurrentSession.EngineManager;
            engines.ChangeEngine(typeof(EngineProxy));
            engines.CurrentEngine.BPEngineEx.Directory = folder;
            CaptureSessionProcessor processor = (CaptureSessionProcessor)BPManager.Instance.SessionProcessor;
            // The processor is shared across tests, so earlier results and the stop signal are
            // cleared first.
            processor.CompletedDocuments.Clear();
            processor.Stopped.Reset();

            processor.StartProcessing();

            // Processing runs elsewhere and signals Stopped. The 20-second limit keeps a stuck run
            // from blocking the suite.
            Assert.True(processor.Stopped.WaitOne(TimeSpan.FromSeconds(20)), "processing did not stop");
            Assert.Equal(2, processor.CompletedDocuments.Count);
            Assert.Equal(new[] { 2, 1 }, processor.CompletedDocuments.ConvertAll(d => d.Count).ToArray());
            Assert.Equal(Path.Combine(folder, "page3.png"), processor.CompletedDocuments[1][0].ImageFile);
            // Each stored page has its own XML file on disk.
            Assert.True(File.Exists(((IStorageItem)processor.CompletedDocuments[0][1]).XmlFile));
        }

        [Fact]
        public void AProcessOfAnUnknownTypeIsLeftOutWhenTheListIsRead()
        {
            System.Collections.Generic.List<ProcessProxy> processes = new System.Collections.Generic.List<ProcessProxy>();
            XmlReader reader = XmlReader.Create(new StringReader("<Processes><Process Type=\"Plugins.Stamp, Plugins\"><Text>Paid</Text></Process><Next /></Processes>"));
            reader.Read();
            // The two Reads move from the document start to <Processes>, then to the first
            // <Process>.
            reader.Read();
            // The read runs on a background thread with a timed Join, so a read that does not end
            // fails the test and does not hold the test process open.
            Thread read = new Thread(() => SessionSerializeHelper.ReadDynamicList(null, processes, "Process", reader, null, null));
            read.IsBackground = true;
            read.Start();

            Assert.True(read.Join(TimeSpan.FromSeconds(5)), "reading did not end");
            Assert.Empty(processes);
            // The unknown process is skipped with its child elements, and the reader is left on
            // <Next>.
            Assert.Equal("Next", reader.Name);
        }

        [Fact]
        public void ScanningCanBeResumedBeforeItWasEverStarted()
        {
            TestHost.Start();
            EngineManager engines = BPManager.Instance.CurrentSession.EngineManager;
            engines.ChangeEngine(typeof(EngineProxy));
            engines.CurrentEngine.BPEngineEx.Directory = TestHost.TempFolder("scan");
            ISessionProcessor shared = BPManager.Instance.SessionProcessor;
            // This processor was never started, so ResumeScanning must still start processing and
            // reach Stopped.
            CaptureSessionProcessor processor = new CaptureSessionProcessor();
            BPManager.Instance.SessionProcessor = processor;
            try
            {
                processor.ResumeScanning();

                Assert.True(processor.Stopped.WaitOne(TimeSpan.FromSeconds(20)), "processing did not stop");
            }
            finally
            {
                BPManager.Instance.SessionProcessor = shared;
            }
        }
    }
}
