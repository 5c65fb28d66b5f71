/*
 * Holds the file path and session id of an auto-saved session, so the session can be reopened
 * through QFManager or its file and folder removed from disk.
 */
using System;
using Obnevio.BatchProcessor.Runtime;
using BPINTERFACES81Lib;
using Obnevio.BatchProcessor.UI;

namespace Obnevio.QuickFields.Runtime
{
    public struct AutoSaveFile
    {
        private string filepath;
        private Guid sessionId;

        public AutoSaveFile(string filepath, Guid sessionId)
        {
            this.filepath = filepath;
            this.sessionId = sessionId;
        }

        public string FilePath
        {
            get { return this.filepath; }
            set { this.filepath = value; }
        }

        public Guid SessionId
        {
            get { return this.sessionId; }
            set { this.sessionId = value; }
        }

        public bool Open()
        {
            return QFManager.Instance.OpenAutoSavedSession(this.sessionId, this.filepath);
        }

        public void Delete()
        {
            // The file is deleted first, then its containing folder. Only IOException is caught,
            // so other exceptions from these calls reach the caller.
            try
            {
                System.IO.FileInfo file = new System.IO.FileInfo(this.filepath);
                System.IO.DirectoryInfo directory = file.Directory;
                file.Delete();
                directory.Delete();
            }
            catch (System.IO.IOException)
            {
                // fail silently--if the directory or file isn't empty, we don't want to delete it
            }
        }
    }
}
