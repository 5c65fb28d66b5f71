/*
 * Reads records from a text file in which fields and records are separated by delimiter strings
 * the caller chooses. TryReadRecord fills a growing buffer from the stream in 100-character chunks
 * until the record delimiter appears. It cuts out the text before that delimiter as one record,
 * keeps the rest for the next call, and splits the record on the field delimiter. The expected
 * layout matches what DeliminatedTextFileWriter writes, where every field, including the last, is
 * followed by the field delimiter.
 */
using System;
using System.IO;
using System.Text;

namespace Obnevio.DistributedProcessing.Common.IO
{
    public class DeliminatedTextFileReader : IDisposable
    {
        readonly string FieldDeliminator;
        readonly string RecordDeliminator;
        private StreamReader streamReader;
        private const int FileBufferSize = 100;
        StringBuilder recordBuffer = new StringBuilder();
        char[] fileBuffer = new char[FileBufferSize];

        public DeliminatedTextFileReader(string filePath, string fieldDeliminator, string recordDeliminator)
        {
            FieldDeliminator = fieldDeliminator;
            RecordDeliminator = recordDeliminator;

            streamReader = new StreamReader(filePath);
        }

        public void Close()
        {
            Dispose();
        }

        public bool TryReadRecord(out string[] fields)
        {
            fields = null;
            
            int recordDeliminatorIndex;
            if (this.TryReadIntoRecordBufferTillARecordDelimeterIsSeen(out recordDeliminatorIndex) == false) return false;

            string record = this.ExtractRecordFromRecordBuffer(recordDeliminatorIndex);
            // StringSplitOptions.None keeps empty fields, so "a,,b" gives three fields.
            fields = record.Split(new string[] { FieldDeliminator }, StringSplitOptions.None);
            return true;
        }

        private bool TryReadIntoRecordBufferTillARecordDelimeterIsSeen(out int recordDeliminatorIndex)
        {
            string recordBufferAsString = recordBuffer.ToString();

            recordDeliminatorIndex = recordBufferAsString.IndexOf(RecordDeliminator);

            // Returns false once the stream is exhausted before another record delimiter appears;
            // text after the last delimiter is never returned as a record.
            while (recordDeliminatorIndex == -1)
            {
                int numCharactersWrittenToFileBuffer = streamReader.Read(fileBuffer, 0, fileBuffer.Length);
                if (numCharactersWrittenToFileBuffer <= 0) return false;

                for (int i = 0; i < numCharactersWrittenToFileBuffer; i++)
                {
                    recordBuffer.Append(fileBuffer[i]);
                }

                recordBufferAsString = recordBuffer.ToString();
                recordDeliminatorIndex = recordBufferAsString.IndexOf(RecordDeliminator);
            }

            return true;
        }

        private string ExtractRecordFromRecordBuffer(int recordDeliminatorIndex)
        {
            string recordBufferAsString = recordBuffer.ToString();
            // Drops the field delimiter that trails the last field. Example with "," and a newline
            // record delimiter: for the buffer "a,b," plus newline plus "c", the delimiter is at
            // 4, so the record is Substring(0, 3) = "a,b" and "c" stays buffered.
            string record = recordBufferAsString.Substring(0, recordDeliminatorIndex - FieldDeliminator.Length);
            
            int newBufferStartIndex = recordDeliminatorIndex + RecordDeliminator.Length;

            string newBuffer = recordBufferAsString.Substring(newBufferStartIndex);

            recordBuffer = new StringBuilder(newBuffer);
            return record;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (streamReader != null)
                {
                    streamReader.Dispose();
                    streamReader = null;
                }
            }
        }
    }
}
