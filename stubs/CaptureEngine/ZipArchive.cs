// Stand-in for the native capture engine's zip-archive class (not the product's code): opens an
// existing archive to read (shared, so one left open does not lock its file) or creates a new one,
// adds files under their file name, and extracts every entry into a folder, through
// System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using BPINTERFACES81Lib;

namespace CaptureEngine
{
    [ComVisible(true)]
    [ProgId("BPObjects81.BPZipArchive")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ZipArchive : IBPZipArchive
    {
        private System.IO.Compression.ZipArchive archive;

        public void OpenArchiveFromFile(string bstrFilename, bool bOpenExisting)
        {
            CloseArchive();
            archive = bOpenExisting ? ZipFile.OpenRead(bstrFilename)
                : new System.IO.Compression.ZipArchive(new FileStream(bstrFilename, FileMode.Create), ZipArchiveMode.Create);
        }

        public void AddFile(string bstrFilename)
        {
            archive.CreateEntryFromFile(bstrFilename, Path.GetFileName(bstrFilename));
        }

        public void ExtractAll(string bstrDirectory)
        {
            archive.ExtractToDirectory(bstrDirectory);
        }

        public void CloseArchive()
        {
            if (archive != null)
            {
                archive.Dispose();
                archive = null;
            }
        }
    }
}
