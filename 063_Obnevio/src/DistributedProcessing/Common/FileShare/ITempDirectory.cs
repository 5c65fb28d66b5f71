/*
 * Hands out temporary file and directory paths, optionally scoped to a task, and deletes a task's
 * directory or empties the whole temp directory.
 */
namespace Obnevio.DistributedProcessing.Common.FileShare
{
    public interface ITempDirectory
    {
        string GetTempFilePath();
        string GetTempFilePath(string extension);
        string GetTempDirectoryPath();
        string GetTempFilePath(TaskId taskId, string extension = "tmp");
        string GetTempDirectoryPath(TaskId taskId);
        void DeleteTaskTempDirectory(TaskId taskId);
        void EmptyTempDirectory();
    }
}
