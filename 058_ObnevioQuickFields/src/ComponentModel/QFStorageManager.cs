/*
 * Chooses document folders: when a data directory is given on the command line, every document
 * uses that one folder, created on request; otherwise the base storage manager decides.
 */
using System.IO;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.QuickFields.ComponentModel
{
    public class QFStorageManager : StorageManager
    {
        public override string GenerateDocumentFolder(string documentId, string type, bool checkDirectory)
        {
            string dataDirectory = ((QFApplicationBase)BPApplication.Instance).CommandLine.DataDirectory;

            if (!string.IsNullOrEmpty(dataDirectory))
            {
                // The directory is created only when the caller asks for the check.
                if (checkDirectory && !Directory.Exists(dataDirectory))
                {
                    Directory.CreateDirectory(dataDirectory);
                }
                return dataDirectory;
            }

            return base.GenerateDocumentFolder(documentId, type, checkDirectory);
        }

    }
}
