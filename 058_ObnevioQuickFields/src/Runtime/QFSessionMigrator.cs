/*
 * Converts a session file by running QFMigrator.exe from the entry assembly's folder, writing the
 * result to a randomly named file in a Quick Fields folder under the temp path. Returns true only
 * when that file is non-empty and the process exits with code 0. When the migrator is absent,
 * false is returned without running anything.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using Obnevio.Project;

namespace Obnevio.QuickFields.Runtime
{
    public static class QFSessionMigrator
    {
        public static bool TryMigrateSession(string sessionFile, out string outputFile)
        {
            outputFile = string.Empty;

            string migratorAppFile = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            migratorAppFile = Path.Combine(migratorAppFile, "QFMigrator.exe");
            if (File.Exists(migratorAppFile))
            {
                string dir = Path.Combine(Path.GetTempPath(), "Quick Fields");
                FileInfo tempFileInfo = new FileInfo(Path.Combine(dir, Path.GetRandomFileName()));
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                try
                {
                    // Embedded double quotes and trailing backslashes are stripped so the path
                    // cannot end the quoted argument early; under Windows argument parsing, a
                    // backslash right before the closing quote would escape it.
                    string safeSessionFile = (sessionFile ?? string.Empty).Replace("\"", string.Empty).TrimEnd('\\');
                    string outputArguments = string.Format("-e -y \"{0}\" -o \"{1}\"", safeSessionFile, tempFileInfo.FullName);

                    var processInfo = new ProcessStartInfo(migratorAppFile, outputArguments);
                    var process = Process.Start(processInfo);
                    process.WaitForExit();

                    // Refresh re-reads the file state after the child process wrote it. If no
                    // output file exists, reading Length throws, the error is shown, and false is
                    // returned.
                    tempFileInfo.Refresh();

                    if (tempFileInfo.Length == 0L)
                        return false;

                    // outputFile is set even when the exit code is nonzero, though false is then
                    // returned.
                    outputFile = tempFileInfo.FullName;
                    return process.ExitCode == 0;
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex, true);
                }

            }

            return false;
        }
    }
}
