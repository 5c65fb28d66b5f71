using System;
using System.IO;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// Folders of the add-ins under the user's local application data.
    /// </summary>
    public static class IOUtil
    {
        /// <summary>
        /// %LocalAppData%\Obnevio\OP_Temp: local copies of repository documents.
        /// </summary>
        public static string OP_LocalApplicationDataPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Obnevio", "OP_Temp");
            }
        }

        /// <summary>
        /// %LocalAppData%\Obnevio\OP_Temp\Temp: the folder of the add-ins' temporary files (saved
        /// e-mails and attachments), created when asked for.
        /// </summary>
        public static string OP_TempPath
        {
            get
            {
                string path = Path.Combine(OP_LocalApplicationDataPath, "Temp");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// %LocalAppData%\Obnevio\OP_Temp\Logs: the trace log folder.
        /// </summary>
        public static string OP_TraceLogPath
        {
            get
            {
                return Path.Combine(OP_LocalApplicationDataPath, "Logs");
            }
        }

        /// <summary>
        /// The repository id of a cloud host name, its first label ("r-123" of
        /// "r-123.eu.example.com"), and the region, the label after it when the name has four or
        /// more labels (else empty).
        /// </summary>
        /// <summary>The name shortened to at most maxLength characters, with "..." in the middle.</summary>
        public static string GetShortName(string name, int maxLength = 40)
        {
            if (string.IsNullOrEmpty(name) || name.Length <= maxLength || maxLength < 5)
                return name;
            int head = (maxLength - 3) / 2;
            int tail = maxLength - 3 - head;
            return name.Substring(0, head) + "..." + name.Substring(name.Length - tail);
        }

        /// <summary>The name with each character a file name may not hold replaced.</summary>
        public static string ReplaceIllegalPathChar(string name, string replacement)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            System.Text.StringBuilder result = new System.Text.StringBuilder(name.Length);
            char[] invalid = Path.GetInvalidFileNameChars();
            foreach (char c in name)
            {
                if (Array.IndexOf(invalid, c) >= 0 || c == '\\' || c == '/' || c == ':' || c == '*' || c == '?' || c == '"' || c == '<' || c == '>' || c == '|')
                    result.Append(replacement);
                else
                    result.Append(c);
            }
            return result.ToString();
        }

        /// <summary>Whether the file exists and another program holds it open so it cannot be opened for writing.</summary>
        public static bool IsFileLocked(string path)
        {
            if (!File.Exists(path))
                return false;
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        /// <summary>A new, unused file path in the add-ins' local folder (OP_Temp\Temp).</summary>
        public static string GetTempFilePath()
        {
            string dir = Path.Combine(OP_LocalApplicationDataPath, "Temp");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, Guid.NewGuid().ToString("N") + ".tmp");
        }

        /// <summary>A new, unused path for a file of this name in the add-ins' local folder (its own folder in OP_Temp\Temp).</summary>
        public static string GetTempFilePath(string fileName)
        {
            string dir = Path.Combine(OP_LocalApplicationDataPath, "Temp", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, fileName);
        }

        /// <summary>
        /// Copies the file (as the system's CopyFile: failIfExists keeps a file already at the
        /// destination); a file copied onto itself stays as it is.
        /// </summary>
        public static void CopyFile(string source, string destination, bool failIfExists)
        {
            if (string.Equals(Path.GetFullPath(source), Path.GetFullPath(destination), StringComparison.OrdinalIgnoreCase))
                return;
            string dir = Path.GetDirectoryName(destination);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.Copy(source, destination, !failIfExists);
        }

        /// <summary>The file name of a document's local copy: its name (without characters a file name may not hold) and extension.</summary>
        public static string GetLocalFileName(string name, string extension)
        {
            string fileName = RemoveIllegalFileNameChar(name);
            return string.IsNullOrEmpty(extension) ? fileName : fileName + "." + extension.TrimStart('.');
        }

        /// <summary>The sub-folder of a document's local copy: its id and name, so two documents of one name do not meet.</summary>
        public static string GetSubFolderName(string name, int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_" + name;
        }

        /// <summary>The name without the characters a file name may not hold.</summary>
        public static string RemoveIllegalFileNameChar(string name)
        {
            return ReplaceIllegalPathChar(name, string.Empty);
        }

        /// <summary>The name without the characters a file name may not hold (an e-mail subject made a file name).</summary>
        public static string RemoveInvalidChars(string name)
        {
            return RemoveIllegalFileNameChar(name);
        }

        /// <summary>Deletes the file when it is there; a file in use stays (false).</summary>
        public static bool DeleteFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return true;
            try
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>The common program files folder (where the help documentation is installed).</summary>
        public static string GetCommonFilesPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
        }

        public static string TryGetRepoId(string serverName, out string region)
        {
            region = string.Empty;
            if (string.IsNullOrEmpty(serverName))
                return string.Empty;
            string[] labels = serverName.Split('.');
            if (labels.Length >= 4)
                region = labels[1];
            return labels[0];
        }
    }
}
