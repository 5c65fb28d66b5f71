/*
 * Holds one tracked document directory: its full path, its creation time, its files keyed by file
 * name, and when that file list last changed.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
  public class DocumentDirectory
  {
    /// <summary>The files within the directory</summary>
    public Dictionary<string, FileInfo> DirectoryFiles { get; set; }

    public DateTime DirectoryFilesLastUpdatedUtc { get; set; }

    public DateTime CreationTimeUtc { get; set; }

    public string DirectoryFullName { get; set; }
  }
}
