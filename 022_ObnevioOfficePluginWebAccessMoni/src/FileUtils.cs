using System;
using System.Diagnostics;
using System.IO;
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
  public static class FileUtils
  {
    public static bool IsModifiedSinceCreation(FileInfo localFileInfo, DateTimeOffset? downloadTime)
    {
      // A read-only file counts as unmodified whatever its timestamps; otherwise any write after
      // creation (the recorded download where there is one) counts, even one that restored the same content.
      return !localFileInfo.IsReadOnly && (downloadTime?.UtcDateTime ?? localFileInfo.CreationTimeUtc) < localFileInfo.LastWriteTimeUtc;
    }

    /// <summary>
    /// Copies source file to a temporary, hidden, random file name in the source file directory.
    /// Throws if sourceFileName is null or empty, or if the file does not exist.
    /// </summary>
    public static FileInfo CopyFileToRandomFileName(string sourceFileName)
    {
      if (string.IsNullOrEmpty(sourceFileName))
        throw new ArgumentNullException(nameof (sourceFileName));
      FileInfo fileInfo = new FileInfo(sourceFileName);
      if (!fileInfo.Exists)
        throw new Exception("File does not exists.");
      // Both times are read before the copy so they can be reapplied to the new file, which then
      // looks no newer than its source.
      DateTime lastWriteTimeUtc = fileInfo.LastWriteTimeUtc;
      DateTime lastWriteTime = fileInfo.LastWriteTime;
      // The random name is prefixed with a tilde in the same directory, so the copy stays on the
      // same volume and sorts apart from the document.
      string destFileName = Path.Combine(Path.GetDirectoryName(sourceFileName), '~' + Path.GetRandomFileName());
      File.Copy(sourceFileName, destFileName);
      return new FileInfo(destFileName)
      {
        Attributes = FileAttributes.Hidden | FileAttributes.Normal | FileAttributes.NotContentIndexed,
        LastWriteTimeUtc = lastWriteTimeUtc,
        LastWriteTime = lastWriteTime
      };
    }

    /// <summary>
    /// If the directory or its files are in use, throw exception.
    /// </summary>
    public static void DeleteDirectory(string path)
    {
      try
      {
        DirectoryInfo directoryInfo = new DirectoryInfo(path);
        if (!directoryInfo.Exists)
          return;
        FileInfo[] files = directoryInfo.GetFiles();
        // Every file is checked before anything is changed, so a directory with one open file is
        // left untouched rather than half deleted.
        foreach (FileInfo file in files)
        {
          if (IsFileOpen(file))
            throw new Exception(string.Format(Resources.File_0_is_being_used_by_another_process, file.Name));
        }
        // Read-only or hidden attributes on files or the directory would make the recursive delete
        // fail, so they are cleared first.
        foreach (FileInfo fileInfo in files)
          fileInfo.Attributes = FileAttributes.Normal;
        directoryInfo.Attributes = FileAttributes.Normal;
        directoryInfo.Delete(true);
      }
      catch (Exception ex)
      {
        // Any failure, including the in-use check, is rethrown with the directory's short name
        // added and the original exception kept as the inner one.
        throw new Exception(string.Format(Resources.ErrorDeletingDirectory_0, Path.GetFileName(path)) + " " + ex.Message, ex);
      }
    }

    /// <summary>
    /// Returns true if the file is in use; false if it is not in use or does not exist.
    /// </summary>
    public static bool IsFileOpen(FileInfo info)
    {
      try
      {
        if (!info.Exists)
          return false;
        FileAccess access;
        // A read-only file cannot be opened for writing, so it is probed for reading only; asking
        // for write access would always fail and report it as open.
        if (info.IsReadOnly)
        {
          access = FileAccess.Read;
        }
        else
        {
          access = FileAccess.ReadWrite;
        }
        // Exclusive sharing fails while any other handle is open, which is what marks the file as
        // in use.
        using (FileStream fileStream = info.Open(FileMode.Open, access, FileShare.None))
          fileStream.Close();
        return false;
      }
      catch (Exception)
      {
        return true;
      }
    }

    public static (string fileName, string commandLineArguments) SplitCommandLine(
      string commandLine)
    {
      if (string.IsNullOrEmpty(commandLine))
        return (string.Empty, string.Empty);
      string fileName;
      string commandLineArguments;
      if (commandLine.StartsWith("\""))
      {
        // Searching from index 1 skips the opening quote; for "\"C:\\a b\\x.exe\" /p" the name is
        // C:\a b\x.exe and the arguments are /p.
        int closingQuote = commandLine.IndexOf('"', 1);
        if (closingQuote > 0)
        {
          fileName = commandLine.Substring(1, closingQuote - 1);
          commandLineArguments = commandLine.Substring(closingQuote + 1).Trim();
        }
        else
        {
          fileName = commandLine.Substring(1);
          commandLineArguments = string.Empty;
        }
      }
      else
      {
        int firstSpace = commandLine.IndexOf(' ');
        // An unquoted line splits at the first space, so a path that contains spaces must be
        // quoted.
        if (firstSpace > 0)
        {
          fileName = commandLine.Substring(0, firstSpace);
          commandLineArguments = commandLine.Substring(firstSpace + 1).Trim();
        }
        else
        {
          fileName = commandLine;
          commandLineArguments = string.Empty;
        }
      }
      return (fileName, commandLineArguments);
    }

    public static Process FindWindowByProcessNameAndTitle(
      string processName,
      string containedInWindowTitle)
    {
      // The process list is searched by name without an extension, so both "winword" and a full
      // path ending in "winword.exe" work.
      processName = Path.GetFileNameWithoutExtension(processName);
      foreach (Process process in Process.GetProcessesByName(processName))
      {
        string mainWindowTitle = process.MainWindowTitle;
        // Processes without a main window have an empty title and are skipped; the first match
        // wins.
        if (!string.IsNullOrEmpty(mainWindowTitle) && mainWindowTitle.Contains(containedInWindowTitle))
          return process;
      }
      return (Process) null;
    }
  }
}
