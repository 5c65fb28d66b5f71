/*
 * Writes log files like LogWriter, but each instance gets its own subfolder under the chosen
 * directory, and old log files are pruned there. EnsureWriter calls PreProcessDirectory to append
 * the subfolder name. Just before it opens a file, it calls PreprocessFile, which queues
 * CleanupLogFiles on the thread pool. That pass deletes top-level files matching SearchString
 * whose last write is older than TimeToLive.
 */
using System;
using System.Threading;
using System.IO;
namespace Obnevio.Project
{
    public class LogWriterWithCleanup : LogWriter
    {
        private TimeSpan timeToLive = TimeSpan.FromDays(30);
        /// <summary>
        /// Defaults to a new GUID string per instance, so two writers built with the same directory
        /// log into different subfolders.
        /// </summary>
        private string uniqueDirectory = Guid.NewGuid().ToString();
        private string searchString = "*.log*";

        public LogWriterWithCleanup()
            : base(null, null, false)
        {
        }

        public LogWriterWithCleanup(string directory)
            : base(directory, null, false)
        {
        }

        public LogWriterWithCleanup(string directory, string filename)
            : base(directory, filename, false)
        {
        }

        public LogWriterWithCleanup(string directory, string filename, bool unique)
            : base(directory, filename, unique)
        {
        }

        public string UniqueDirectory
        {
            get
            { 
                return this.uniqueDirectory; 
            }
            set
            { 
                this.uniqueDirectory = value;
            }
        }
        
        public string SearchString
        {
            get
            {
                return this.searchString;
            }
            set
            {
                this.searchString = value;
            }
        }
        
        public TimeSpan TimeToLive
        {
            get
            {
                return timeToLive;
            }
            set
            {
                timeToLive = value;
            }
        }

        /// <summary>
        /// These values are read when a file is opened and when cleanup runs, so set them before
        /// the first write for them to shape that file's folder.
        /// </summary>
        public void SetCleanupParameters(string uniqueDirectory, string searchFilter, TimeSpan timeToLive)
        {
            this.uniqueDirectory = uniqueDirectory;
            this.searchString = searchFilter;
            this.timeToLive = timeToLive;
        }

        protected override string PreProcessDirectory(string directoryToUse)
        {
            // For a temp path and the default name this yields the temp path plus the GUID folder.
            // EnsureWriter then adds the trailing backslash and creates the folder.
            return Path.Combine(directoryToUse, uniqueDirectory);
        }

        protected override void PreprocessFile()
        {
            // Cleanup runs without holding up the file open. It scans LogDirectory, which
            // EnsureWriter has already set to the subfolder path.
            ThreadPool.QueueUserWorkItem(CleanupLogFiles);
            base.PreprocessFile();
        }
        
        protected virtual void CleanupLogFiles(object state)
        {
            try
            {
                // Only the top level of the subfolder is searched, not nested folders.
                string[] files = Directory.GetFiles(this.LogDirectory,
                    this.SearchString,
                    SearchOption.TopDirectoryOnly);

                foreach (string file in files)
                {
                    try
                    {
                        LogException = null;
                        System.IO.FileInfo fi = new System.IO.FileInfo(file);
                        // With the default 30 days, a file last written 31 days ago is deleted and
                        // one written 29 days ago is kept.
                        if (fi.Exists && DateTime.Now - fi.LastWriteTime > timeToLive)
                        {
                            fi.Delete();
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure on one file is recorded and the loop goes on. Setting
                        // LogException raises LogError on the thread-pool thread.
                        LogException = e;
                    }
                }
            }
            catch
            {
                // Do nothing.
            }
        }
    }
}
