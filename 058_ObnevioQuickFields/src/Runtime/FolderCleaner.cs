/*
 * Removes empty folders under a given root on a thread-pool thread and leaves any folder named
 * bxd, with everything below it, untouched. Cleanup queues the work. CleanupThread first collects
 * the tree depth-first onto a stack through AddDirectoriesToStack, then pops it so children are
 * examined before their parents. A folder is deleted only when it still exists, was last written
 * before the cutoff, and has no files or subfolders. All errors are swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Obnevio.Project;

namespace Obnevio.QuickFields.Runtime
{
    public class FolderCleaner
    {
        /// <summary>
        /// The default cutoff is fixed when the instance is built, one day before construction, not
        /// at the time Cleanup runs.
        /// </summary>
        DateTime cleanupTime = DateTime.Now - TimeSpan.FromDays(1);

        public FolderCleaner()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FolderCleaner(DateTime cleanupTime)
        {
            this.cleanupTime = cleanupTime;
        }

        public void Cleanup(string folder)
        {
            ThreadPool.QueueUserWorkItem(CleanupThread, folder);
        }

        private void CleanupThread(object state)
        {
            try
            {
                var stack = new Stack<DirectoryInfo>();
                var directoryToProcess = new DirectoryInfo((string)state);

                // If listing any folder here throws, the exception reaches the outer catch and the
                // whole pass ends before anything is deleted.
                AddDirectoriesToStack(stack, directoryToProcess);

                while (stack.Count != 0)
                {
                    var directory = stack.Pop();
                    // A failure on one folder, such as a locked or vanished folder, skips only
                    // that folder and the loop continues.
                    try
                    {
                        if (directory.Exists && (directory.LastWriteTime < cleanupTime))
                        {
                            DirectoryInfo[] subDirs = directory.GetDirectories();
                            FileInfo[] files = directory.GetFiles();

                            if ((subDirs.Length == 0) && (files.Length == 0))
                            {
                                directory.Delete();

                            }
                        }
                    }
                    catch { }
                }

            }
            catch { }
        }

        /// <summary>
        /// Pushes a folder before recursing into its subfolders. Deeper folders therefore sit
        /// higher on the stack and pop first: for root/a/b the pops run b, a, root. Recursion depth
        /// equals folder depth.
        /// </summary>
        private void AddDirectoriesToStack(Stack<DirectoryInfo> stack, DirectoryInfo directoryToProcess)
        {
            if (directoryToProcess.Exists && (string.Compare(directoryToProcess.Name, "bxd", StringComparison.OrdinalIgnoreCase) != 0)) //Don't get rip bxd folder
            {
                var directories = directoryToProcess.GetDirectories();
                stack.Push(directoryToProcess);

                foreach (var directory in directories)
                    AddDirectoriesToStack(stack, directory);

            }
        }
    }
}
