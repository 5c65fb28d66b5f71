/*
 * Manages a per-session scratch folder under a base temp path and hands out unique file and folder
 * paths inside it. The constructor removes any leftover folder of the same name and recreates it,
 * so a session normally starts empty. Task files live in per-task subfolders named from the job
 * number, group number and task number, with a shared, locked counter keeping file names distinct,
 * while untagged files get random names directly in the session folder. Paths are only checked for
 * existence, not reserved, so the caller still has to create the file.
 */
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.Logging;
using System;
using System.IO;

namespace Obnevio.DistributedProcessing.InternalCommon.Utilities
{
    public class TempDirectory : ITempDirectory
    {
        private String baseTempDirectoryPath;
        private String sessionTempDirectoryPath;
        /// <summary>
        /// Last index handed out; shared by all tasks and guarded by fileIndexLock.
        /// </summary>
        private long fileIndex;
        private Object fileIndexLock = new object();
        private ClassLogWriter2 logWriter = new ClassLogWriter2(typeof(TempDirectory));

        public TempDirectory(String baseTempDirectoryPath, string directoryName)
        {
            this.baseTempDirectoryPath = baseTempDirectoryPath;
            if (!Directory.Exists(this.baseTempDirectoryPath))
            {
                Directory.CreateDirectory(this.baseTempDirectoryPath);
            }

            this.sessionTempDirectoryPath = Path.Combine(this.baseTempDirectoryPath, directoryName);

            try
            {
                // Recursive delete of leftovers from an earlier session; if it fails, the error is
                // logged and the CreateDirectory call below keeps the existing folder, so the old
                // files remain.
                if (Directory.Exists(this.sessionTempDirectoryPath))
                {
                    Directory.Delete(this.sessionTempDirectoryPath, true);
                }
            }
            catch (Exception e)
            {
                this.logWriter.WriteGeneralException("ctor", e); // Fall-back until service is started and "EmptyTempDirectory" can be called
            }

            Directory.CreateDirectory(this.sessionTempDirectoryPath);
        }

        public string GetTempFilePath(string extension)
        {
            // Path.GetRandomFileName gives a name like 'abcdefgh.xyz', and ChangeExtension swaps
            // its random extension for the requested one.
            return Path.ChangeExtension(GetTempFilePath(), extension);
        }

        private long GetNextFileIndex()
        {
            lock (this.fileIndexLock)
            {
                // Starts at 1 and wraps to 0 after Int64.MaxValue instead of overflowing.
                this.fileIndex = this.fileIndex == Int64.MaxValue ? 0 : this.fileIndex + 1;
                return this.fileIndex;
            }
        }

        public string GetTempFilePath(TaskId taskId, string extension = "tmp")
        {
            string taskDir = GetTempDirectoryPath(taskId);

            long index = GetNextFileIndex();
            // Example: task number 7, counter value 3 and extension 'tmp' give taskFile_7_3.tmp;
            // an existing file advances the counter until a free name is found.
            string fileName = string.Format("taskFile_{0}_{1}.{2}", taskId.TaskNumber, index, extension);
            string path = Path.Combine(taskDir, fileName);
            while (File.Exists(path))
            {
                index = GetNextFileIndex();
                fileName = string.Format("taskFile_{0}_{1}.{2}", taskId.TaskNumber, index, extension);
                path = Path.Combine(taskDir, fileName);
            }
            return path;
        }

        public string GetTempDirectoryPath(TaskId taskId)
        {
            // The folder name joins JobNo, GroupNum and TaskNumber, e.g. task_12_1_7;
            // CreateDirectory does nothing when the folder exists, so every call also makes sure
            // it is there.
            String taskDir = Path.Combine(sessionTempDirectoryPath,
                                            String.Format("task_{0}_{1}_{2}",
                                            taskId.JobId.JobNo, taskId.JobId.JobGroupId.GroupNum, taskId.TaskNumber));
            Directory.CreateDirectory(taskDir);

            return taskDir;
        }

        public string GetTempFilePath()
        {
            string filePath = GetRandomPath();
            // Regenerates until no file of that name exists in the session folder.
            while (File.Exists(filePath))
            {
                filePath = GetRandomPath();
            }
            return filePath;
        }

        public string GetTempDirectoryPath()
        {
            return sessionTempDirectoryPath;
        }

        /// <summary>
        /// Nothing is caught here, so a locked file makes Directory.Delete throw to the caller
        /// before the folder is recreated.
        /// </summary>
        public void EmptyTempDirectory()
        {
            // Removes the session folder itself, not just its contents, then recreates it empty
            // for later path requests.
            Directory.Delete(sessionTempDirectoryPath, true);
            Directory.CreateDirectory(sessionTempDirectoryPath);
        }

        public void DeleteTaskTempDirectory(TaskId taskId)
        {
            // GetTempDirectoryPath creates the folder if it is missing, so the delete below runs
            // even for a task that never used its folder.
            String taskDir = GetTempDirectoryPath(taskId);

            if (Directory.Exists(taskDir))
            {
                Directory.Delete(taskDir, true);
            }
        }

        private String GetRandomPath()
        {
            String file = Path.GetFileName(Path.GetRandomFileName());
            return Path.Combine(sessionTempDirectoryPath, file);
        }

        /// <summary>
        /// Chooses an unused random folder name under the base path and points the session at it
        /// without creating the folder.
        /// </summary>
        private void SetNewSessionDirectoryPath()
        {
            string sessionDirectory = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
            string sessionPath = Path.Combine(baseTempDirectoryPath, sessionDirectory);

            while (Directory.Exists(sessionPath))
            {
                sessionDirectory = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                sessionPath = Path.Combine(baseTempDirectoryPath, sessionDirectory);
            }
            this.sessionTempDirectoryPath = sessionPath;
        }
    }
}
