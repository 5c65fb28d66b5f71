/*
 * Tests of BufferedFileHostService, which hosts files under ids and lets peers copy them chunk by
 * chunk. A worker's share pulls a file from another node served over WCF, keeps the copy while it
 * is tied to jobs and deletes it when the last job lets go. Pull sessions must ask for chunks in
 * order from 0, and the chunk that reports end of file closes its session. A pushed file can be
 * pulled only after its push session closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.Node;
using Obnevio.DistributedProcessing.InternalCommon.Utilities;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    public class FileShareTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, which
        /// Dispose deletes with all its contents.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "dcc-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        private static JobId NewJob(int jobNo)
        {
            // Only the job number varies between calls; each JobId gets a fresh session id and job
            // group 1.
            return new JobId(jobNo, SessionId.CreateNew(), new JobGroupId(1));
        }

        [Fact]
        public void WorkerFetchesAFileHostedOnAnotherNodeAndDropsItWithItsLastJob()
        {
            NodeAddress hostingAddress;
            Node.Node hostingNode;
            BufferedFileHostService hostingShare;
            // The hosting node keeps its files under folder "a" and its address comes back through
            // the out parameter; the finally block closes the host.
            ServiceHost host = WcfContractsTests.StartNode(Path.Combine(directory, "a"), out hostingAddress, out hostingNode, out hostingShare);
            try
            {
                // Over one chunk (1 MB), so the transfer takes several round trips.
                var content = new byte[1024 * 1024 + 123];
                // Seed 7 makes the random content the same on every run.
                new Random(7).NextBytes(content);
                string original = Path.Combine(directory, "a", "scan.tif");
                File.WriteAllBytes(original, content);
                HostedFileId fileId = hostingShare.HostFile(original);

                // The worker's share uses folder "b", so its copy is a separate file from the
                // original.
                var workerShare = new BufferedFileHostService(new TempDirectory(Path.Combine(directory, "b"), "share"));
                JobId job = NewJob(1);
                string copy;
                // The copy is fetched from the hosting node and tied to this one job.
                Assert.True(workerShare.TryGetFileAndAssociateItWithJobs(hostingAddress, fileId, new List<JobId> { job }, NodeRole.Worker, out copy));
                Assert.Equal(content, File.ReadAllBytes(copy));
                Assert.Equal(".tif", Path.GetExtension(copy));

                // The job was the copy's only job, so letting it go deletes the copy.
                workerShare.DisassociateJobWithAllFiles(job, NodeRole.Worker);
                Assert.False(File.Exists(copy));
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void PullSessionsServeChunksOnlyInOrderAndOnlyForHostedFiles()
        {
            Directory.CreateDirectory(directory);
            var share = new BufferedFileHostService(new TempDirectory(directory, "share"));
            IBufferedFileHost fileHost = share;
            // The id was made but never hosted, so no pull session can open for it.
            Assert.Throws<ArgumentException>(() => fileHost.CreatePullFileTransferSession(HostedFileId.CreateUniqueHostedFileID("x.txt")));

            string path = Path.Combine(directory, "doc.txt");
            File.WriteAllText(path, "hello");
            FileTransferId transfer = fileHost.CreatePullFileTransferSession(share.HostFile(path));
            // Asking for chunk 1 before chunk 0 is refused, but the session stays open, since
            // chunk 0 is served next.
            Assert.Throws<InvalidOperationException>(() => fileHost.PullFileChunk(transfer, 1));

            FileChunk first = fileHost.PullFileChunk(transfer, 0);
            // All five bytes of "hello" fit in chunk 0, yet end of file is reported only by the
            // pull after it.
            Assert.Equal(5, first.NumDataBytes);
            Assert.False(first.EndOfFileReached);
            Assert.True(fileHost.PullFileChunk(transfer, 1).EndOfFileReached);
            // The end of the file closed the session.
            Assert.Throws<ArgumentException>(() => fileHost.PullFileChunk(transfer, 2));
        }

        [Fact]
        public void TwoPullsOfTheSameChunkAtOnceNeverServeTheNextChunkUnderItsOffset()
        {
            Directory.CreateDirectory(directory);
            var share = new BufferedFileHostService(new TempDirectory(directory, "share"));
            IBufferedFileHost fileHost = share;
            // 4 MB spans several chunks, so a wrong chunk would have different bytes.
            var content = new byte[4 * 1024 * 1024];
            new Random(7).NextBytes(content);
            string path = Path.Combine(directory, "scan.tif");
            File.WriteAllBytes(path, content);
            HostedFileId fileId = share.HostFile(path);

            // The race is run 20 times to make an overlap of the two pulls likely.
            for (int attempt = 0; attempt < 20; attempt++)
            {
                FileTransferId transfer = fileHost.CreatePullFileTransferSession(fileId);
                var start = new Barrier(2);
                var served = new List<FileChunk>();
                // LongRunning gives each pull its own thread, so both can wait at the barrier at
                // the same time.
                Task[] pulls = Enumerable.Range(0, 2).Select(i => Task.Factory.StartNew(() =>
                {
                    start.SignalAndWait();
                    try
                    {
                        FileChunk chunk = fileHost.PullFileChunk(transfer, 0);
                        lock (served)
                            served.Add(chunk);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }, TaskCreationOptions.LongRunning)).ToArray();
                Assert.True(Task.WaitAll(pulls, TimeSpan.FromSeconds(10)));

                // Only one of the two gets chunk 0; the other is told it is out of order.
                FileChunk first = Assert.Single(served);
                // Matching the file's first bytes shows the single chunk served is chunk 0 and not
                // a later chunk.
                Assert.Equal(content.Take(first.NumDataBytes), first.Data.Take(first.NumDataBytes));
                // Each attempt closes its session before the next opens a new one.
                fileHost.ClosePullFileTransferSession(transfer);
            }
        }

        [Fact]
        public void APushedFileIsServedOnlyOnceItsPushSessionIsClosed()
        {
            Directory.CreateDirectory(directory);
            IBufferedFileHost fileHost = new BufferedFileHostService(new TempDirectory(directory, "share"));
            HostedFileId fileId = HostedFileId.CreateUniqueHostedFileID("doc.txt");
            FileTransferId push = fileHost.CreatePushFileTransferSession(fileId);
            fileHost.PushFileChunk(push, new FileChunk { FileTransferId = push, Data = new byte[] { 1, 2, 3 }, NumDataBytes = 3 });
            // While the push session is open, the file cannot be pulled.
            Assert.Throws<ArgumentException>(() => fileHost.CreatePullFileTransferSession(fileId));

            fileHost.ClosePushFileTransferSession(push);
            // Once the push is closed, chunk 0 holds the three pushed bytes.
            FileChunk chunk = fileHost.PullFileChunk(fileHost.CreatePullFileTransferSession(fileId), 0);
            Assert.Equal(3, chunk.NumDataBytes);
        }

        [Fact]
        public void TempFilesCanBeWrittenAfterTheTempDirectoryIsEmptied()
        {
            var temp = new TempDirectory(directory, "share");
            temp.EmptyTempDirectory();

            File.WriteAllText(temp.GetTempFilePath("txt"), "hello");
        }
    }
}
