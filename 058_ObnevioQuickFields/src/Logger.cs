/*
 * Appends each message as one line, prefixed with a local time of day to hundredths of a second,
 * to a log file under the common application data folder, creating that folder first.
 */
using System;
using System.IO;

namespace Obnevio.QuickFields
{
    internal class Logger
    {
        private const string logFilename = "LFScan.log";
        public static void Log(string message)
        {
            var filePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"Obnevio\Obnevio Scanning"), logFilename);
            var logMessge = string.Format("{0}: {1}", DateTime.Now.ToString("HH:mm:ss.ff"), message);
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.AppendAllLines(filePath, new[] { logMessge });
        }
    }
}
