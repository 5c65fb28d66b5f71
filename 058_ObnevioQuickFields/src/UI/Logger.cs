using System;
using System.IO;

namespace Obnevio.QuickFields.UI
{
    internal class Logger
    {
        private const string logFilename = @"LFScan.log";

        public static void Log(string message)
        {
            string logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Obnevio/Obnevio Scanning");
            string path = Path.Combine(logFolder, logFilename);
            // Only the time of day is written, e.g. "14:03:07.25: message", so entries from
            // different days cannot be told apart.
            string content = $"{DateTime.Now.ToString("HH:mm:ss.ff")}: {message}";

            // The folder is created if it does not exist; the file is opened and closed on each call.
            Directory.CreateDirectory(logFolder);
            File.AppendAllLines(path, new[] { content });
        }
    }
}
