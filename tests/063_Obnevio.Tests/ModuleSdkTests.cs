using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obnevio.DistributedComputingCluster.Modules.RepositoryAccessDTO;
using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.ModuleHost;
using Obnevio.DistributedProcessing.Common.Modules;
using Obnevio.DistributedProcessing.Common.Node;
using Obnevio.DistributedProcessing.Common.Utilities;
using Obnevio.DistributedProcessing.InternalCommon.Utilities;
using Obnevio.RepositoryAccess;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    // Example module: counts the words of text files. One task per file; each executor writes a
    // report file and hosts it as job output; the accumulator sums the counts.
    public class WordCountData : ModuleData
    {
        public string Text;
        public int Words;
    }

    public class WordCountTotal : ModuleData
    {
        public int Words;
    }

    public static class WordCount
    {
        /// <summary>
        /// A fixed GUID, so producer, executor, accumulator and manifest all name the same task
        /// type.
        /// </summary>
        public static readonly TaskType TaskType = new TaskType(new Guid("5a1f0d1e-0000-4000-8000-000000000001"), "Word count");
    }

    public class WordCountProducer : BaseProducer
    {
        public override TaskType TaskType => WordCount.TaskType;

        public override TaskGroup ProduceTasks(RunningTask task, IJobModuleData jobModuleData)
        {
            var group = new TaskGroup();
            // JobIntermediates must be a string, or the cast throws. Each piece between '|'
            // becomes one task, and an empty string still gives one task with empty text.
            foreach (string text in ((string)jobModuleData.JobIntermediates).Split('|'))
                group.Tasks.Add(new SerializableTask { Id = new TaskId(task.Id.JobId, group.Tasks.Count + 1), TaskType = TaskType, TaskData = new WordCountData { Text = text } });
            return group;
        }
    }

    public class WordCountExecutor : BaseExecutor
    {
        public override TaskType TaskType => WordCount.TaskType;

        public override void Execute(ref RunningTask task)
        {
            // base.Execute runs before the task data is read. A task of another type ends in
            // ArgumentException, as the test below shows.
            base.Execute(ref task);
            var data = GetModuleDataFromTask<WordCountData>(task);
            // Only spaces separate words and runs of them count once, so "one two three" gives 3.
            data.Words = data.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length;
            string report = TempDirectory.GetTempFilePath(task.Id, "txt");
            File.WriteAllText(report, data.Words.ToString());
            HostedFileId fileId;
            // The report is listed as job output only when hosting it succeeded.
            if (HostOutputFile(report, task.Id.JobId, out fileId))
                task.Config.JobOutputFiles.Add(fileId);
        }
    }

    public class WordCountAccumulator : BaseAccumulator
    {
        public override TaskType TaskType => WordCount.TaskType;

        public override void Accumulate(RunningTask taskFromExecutor, IJobModuleData jobModuleData)
        {
            VerifyTaskTypes(taskFromExecutor);
            // The first call creates the total and later calls add to it; for the test's job that
            // is 3 + 2.
            var total = InitializeJobIntermediaryIfNecessary(ref jobModuleData, new WordCountTotal());
            total.Words += ((WordCountData)taskFromExecutor.TaskData).Words;
            // Assigned on every call, so JobOutput always holds the running total.
            jobModuleData.JobOutput = total;
        }
    }

    public class ModuleSdkTests : IDisposable
    {
        /// <summary>
        /// Created in the initializer so every test finds the folder and Dispose can delete it.
        /// </summary>
        private readonly string directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dcc-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        private class JobModuleData : IJobModuleData
        {
            public ModuleData JobOutput { get; set; }
            public JobConfig JobConfig { get; set; }
            public object JobIntermediates { get; set; }
        }

        /// <summary>
        /// Plays the module host's callback into its node: output files go to the node's share.
        /// </summary>
        private class HostCallback : IModuleHostCallback
        {
            public readonly BufferedFileHostService Share;
            public HostCallback(BufferedFileHostService share) { Share = share; }
            /// <summary>
            /// The file is tied to the job in the Worker role, so dropping the job releases it.
            /// </summary>
            public HostedFileId HostOutputFile(string filePath, JobId jobId)
            {
                HostedFileId fileId = Share.HostFile(filePath);
                Share.AssociateJobWithFile(jobId, NodeRole.Worker, fileId);
                return fileId;
            }
            public void TaskComplete(SerializableTask task) => throw new NotSupportedException();
            public GetFileResponse StartGetFileOperation(GetFileArgs getFileArgs) => throw new NotSupportedException();
            public GetFileResponse WaitOnGetFileOperation(AsyncOperationId asyncOperationId) => throw new NotSupportedException();
            public void EndGetFileOperation(AsyncOperationId asyncOperationId) => throw new NotSupportedException();
            public void HostOutputFile_(string filePath, JobId jobId, HostedFileId hostedFileId) => throw new NotSupportedException();
            public void DisassociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileId) => Share.DisassociateJobWithFile(jobId, nodeRole, hostedFileId);
        }

        [Fact]
        public void ProducerExecutorAndAccumulatorOfAModuleRunAJob()
        {
            var manifest = new TaskManifest(WordCount.TaskType, typeof(WordCountExecutor), typeof(WordCountProducer), typeof(WordCountAccumulator));
            var tempDirectory = new TempDirectory(directory, "temp");
            var callback = new HostCallback(new BufferedFileHostService(tempDirectory));
            var jobId = new JobId(1, SessionId.CreateNew(), new JobGroupId(1));
            var job = new JobModuleData { JobConfig = new JobConfig(), JobIntermediates = "one two three|four five" };

            // The parts are created from the manifest's types.
            var producer = ((ITaskProducer)Activator.CreateInstance(manifest.TaskProducer)).CreateNewTaskProducer();
            producer.SetSystemCallbacks(new ProducerSystemCallbacks { ModuleLicense = new ModuleLicense() });
            TaskGroup group = producer.ProduceTasks(RunningTask.CreateFromSerializableTask(new SerializableTask { Id = new TaskId(jobId, 0), TaskType = manifest.TaskType }), job);
            Assert.Equal(2, group.Tasks.Count);

            var accumulator = ((IAccumulator)Activator.CreateInstance(manifest.Accumulator)).CreateNewAccumulator(new ModuleLicense());
            var accumulated = new JobModuleData { JobConfig = job.JobConfig };
            foreach (SerializableTask serializableTask in group.Tasks)
            {
                // A new executor is made for each task.
                ITaskExecutor executor = ((ITaskExecutor)Activator.CreateInstance(manifest.TaskExecutor)).CreateNewExecutor(tempDirectory, callback, new ModuleLicense());
                RunningTask task = RunningTask.CreateFromSerializableTask(serializableTask);
                executor.Execute(ref task);
                string report;
                // The report is fetched back through the share by the id the executor listed.
                Assert.True(callback.Share.TryGetFileAndAssociateItWithJobs(WcfContractsTests.LocalAddress(1), task.Config.JobOutputFiles.Single(), new List<JobId> { jobId }, NodeRole.Scheduler, out report));
                Assert.Equal(((WordCountData)task.TaskData).Words.ToString(), File.ReadAllText(report));
                accumulator.Accumulate(task, accumulated);
            }

            // 3 words in "one two three" plus 2 in "four five".
            Assert.Equal(5, ((WordCountTotal)accumulated.JobOutput).Words);
        }

        [Fact]
        public void ModulePartsRefuseWhatIsNotTheirs()
        {
            // A producer type given as the executor is refused.
            Assert.Throws<ArgumentException>(() => new TaskManifest(WordCount.TaskType, typeof(WordCountProducer), typeof(WordCountProducer), typeof(WordCountAccumulator)));

            var otherTask = RunningTask.CreateFromSerializableTask(new SerializableTask { TaskType = new TaskType(Guid.NewGuid(), "Other"), TaskData = new WordCountData { Text = "x" } });
            ITaskExecutor executor = new WordCountExecutor().CreateNewExecutor(null, null, new ModuleLicense());
            Assert.Throws<ArgumentException>(() => executor.Execute(ref otherTask));
            Assert.Throws<ArgumentException>(() => new WordCountAccumulator().Accumulate(otherTask, new JobModuleData()));
        }

        /// <summary>
        /// A task operation whose repository server reports the given serial number.
        /// </summary>
        private class RepositoryTask : WordCountExecutor
        {
            private readonly string serverSerial;
            /// <summary>
            /// ModuleLicense is set here because this executor is not made through
            /// CreateNewExecutor.
            /// </summary>
            public RepositoryTask(string serverSerial, ModuleLicense license) { this.serverSerial = serverSerial; ModuleLicense = license; }
            /// <summary>
            /// The serial check sees the value given to the constructor.
            /// </summary>
            protected override string GetServerSerial(string serverHostName, int port, bool isSecure) => serverSerial;
            public bool TryConnect(RunningTask task, out Session session)
            {
                InitializeTaskModuleOperation(task);
                return TryCreateLfsSession(new DccLfsConnectionArgs { ServerHostName = "localhost", RepositoryName = "Repo" }, out session);
            }
        }

        [Fact]
        public void ARepositoryServerWhoseSerialTheLicenceDoesNotListIsRefused()
        {
            // The allowed serial is padded and upper case. The server's serial below differs from
            // it by more than case and spacing.
            var license = new ModuleLicense(false, false, 0, true, new List<string> { " SN-ALLOWED " });
            RunningTask task = RunningTask.CreateFromSerializableTask(new SerializableTask { TaskType = WordCount.TaskType });
            Session session;

            Assert.False(new RepositoryTask("sn-other", license).TryConnect(task, out session));
            // A refused connection leaves no session and records one terminating error that names
            // the server's serial.
            Assert.Null(session);
            TaskError error = task.Config.TerminatingTaskErrors.Single();
            Assert.Contains("does not permit connections", error.ExceptionDetails);
            Assert.Contains("sn-other", error.ExceptionDetails);
        }
    }
}
