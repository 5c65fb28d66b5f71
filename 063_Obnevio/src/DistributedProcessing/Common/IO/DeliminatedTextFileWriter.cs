/*
 * Appends delimited text records to a file in the format DeliminatedTextFileReader parses. Each
 * field is written followed by the field delimiter, and WriteEndRecord adds the record delimiter,
 * so fields a and b with "," and a newline become "a,b," plus a newline. Callers can use
 * WriteRecord, or call WriteField repeatedly and then WriteEndRecord.
 */
using System;
using System.IO;
using System.Text;

namespace Obnevio.DistributedProcessing.Common.IO
{
    public class DeliminatedTextFileWriter : IDisposable
    {
        string fieldDeliminator;
        string recordDeliminator;
        string filePath;
        FileStream fileStream;

        public DeliminatedTextFileWriter(string filePath, string fieldDeliminator, string recordDeliminator)
        {
            this.fieldDeliminator = fieldDeliminator;
            this.recordDeliminator = recordDeliminator;
            this.filePath = filePath;
            // FileMode.Append creates the file if needed and starts writing after any existing
            // content.
            this.fileStream = File.Open(filePath, FileMode.Append, FileAccess.Write);
        }

        public void Close()
        {
            Dispose();
        }

        public void WriteRecord(params string[] fields)
        {
            foreach (string field in fields)
            {
                WriteField(field);
            }

            WriteEndRecord();
        }

        public void WriteField(string field)
        {
            WriteToStream(field);
            WriteToStream(fieldDeliminator);
        }

        public void WriteEndRecord()
        {
            WriteToStream(recordDeliminator);
        }

        private void WriteToStream(string value)
        {
            // GetBytes emits no byte order mark, so each write adds only the UTF-8 bytes of the
            // text.
            byte[] buffer = new UTF8Encoding(true).GetBytes(value);
            fileStream.Write(buffer, 0, buffer.Length);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
        }
    }
}
