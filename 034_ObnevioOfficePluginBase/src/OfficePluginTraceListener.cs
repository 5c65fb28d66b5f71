/*
 * Writes trace output to a file and rolls it into numbered archive files after roughly a fixed
 * number of writes. Each overridden write path checks the counter first, rolling when it exceeds
 * the limit, then writes and bumps the counter. Rolling closes the writer, renames the file to the
 * next archive name and reopens a fresh file at the original path. The constructor also rolls a
 * non-empty file already at that path.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.OfficePlugin.Base
{
    internal class OfficePluginTraceListener : TextWriterTraceListener
    {
        private const string DefaultName = "Office Plugin Listener";
        private const int DefaultEventCount = 2000;

        /// <summary>
        /// To ensure stability where multiple roll of same process might cause only one file produced
        /// </summary>
        private static int RollCount;
        private int eventCount = DefaultEventCount;
        /// <summary>
        /// Counts write calls, not bytes or lines, hence approximate; every roll resets it to zero.
        /// </summary>
        private int approximateWrites;        
        private string fileName = string.Empty;
        public string FileName
        {
            get
            {
                return fileName;
            }
        }

        public OfficePluginTraceListener(string fileName)
            : base(fileName, OfficePluginTraceListener.DefaultName)
        {
            this.fileName = fileName;
            string dir = LongPath.GetDirectoryName(this.fileName);
            try
            {
                if (!LongDirectory.Exists(dir))
                {
                    LongDirectory.CreateDirectory(dir);
                }
            }
            catch (IOException)
            {
                // lost race.  This isn't a big deal, we'll check the name exists later
            }

            //Ensure we don't reuse an old name- if the file already exists
            //due to time of day change, etc, roll it too.
            if (LongFile.Exists(this.fileName) && LongFile.GetLength(this.fileName) > 0)
            {
                RollFile(this.fileName);
            }
        }

        private void CheckAndPerformRoll()
        {
            // The check runs before the write and uses >, so with the limit of 2000 a file
            // receives 2001 writes. Once the count is 2001, the next call rolls first, resets to 0
            // and then writes.
            if (approximateWrites > this.eventCount)
            {
                RollFile();
            }
        }

        private void RollFile()
        {
            // The archive path comes from the underlying FileStream, so the writer must be a
            // StreamWriter over a file. The new writer appends at the same path as UTF-8 without a
            // byte order mark.
            string baseStreamName =((FileStream)((StreamWriter)Writer).BaseStream).Name;
            Writer.Close();

            RollFile(baseStreamName);

            Writer = new StreamWriter(baseStreamName, true, new UTF8Encoding(false), 4096);
        }

        private void RollFile(string file)
        {
            DateTime rollTime = DateTime.Now;
            string archiveName = GetArchiveName(file);
            MoveFile(file, archiveName, rollTime);
            this.approximateWrites = 0;
        }

        private void MoveFile(string file, string archiveName, DateTime rollTime)
        {
            try
            {
                if (LongFile.Exists(archiveName))
                {
                    // An older archive with the same name is deleted so the move can succeed.
                    LongFile.Delete(archiveName);
                }

                LongFile.SetCreationTime(file, rollTime);
                LongFile.Move(file, archiveName);
            }
            catch(IOException) //can't read/write/etc to the file, unlikely but there, punt
            {
                // On an I/O failure the move is retried once with a GUID appended after the
                // extension. If that also fails, the file stays in place and the reopened writer
                // appends to it.
                archiveName += System.Guid.NewGuid().ToString();
                try
                {
                    LongFile.Move(file, archiveName);
                }
                catch (IOException)
                {
                    //swallow
                }
            }
        }

        private string GetArchiveName(string file)
        {
            string folder = LongPath.GetDirectoryName(file);
            string baseName = Path.GetFileNameWithoutExtension(file);
            string extension = LongPath.GetExtension(file);
            // RollCount is static, so every listener in the process draws from one sequence. With
            // RollCount 3, C:\logs\op.log becomes C:\logs\op(0003).log.
            string archiveName = string.Format("{0}({1})", baseName, RollCount.ToString("D4"));
            RollCount++;

            return Path.Combine(folder, archiveName + extension);
        }

        private bool ShouldRoll(int rollEvents)
        {
            return approximateWrites > rollEvents;
        }

        protected override string[] GetSupportedAttributes()
        {
            return new string[] { "archiveFolder", "filePattern" };
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            CheckAndPerformRoll();
            base.TraceData(eventCache, source, eventType, id, data);
            this.approximateWrites++;
        }

        public override void Write(object o)
        {
            CheckAndPerformRoll();
            base.Write(o);
            this.approximateWrites++;
        }

        public override void WriteLine(string message)
        {
            CheckAndPerformRoll();
            base.WriteLine(message);
            this.approximateWrites++;
        }
    }
}
