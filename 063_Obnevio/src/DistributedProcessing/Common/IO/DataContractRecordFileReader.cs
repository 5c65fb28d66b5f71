/*
 * Reads data contract records back from an XML file one at a time. The constructor opens the file
 * and moves to the first record element. Each TryReadRecord call advances to the next element
 * named after the requested type, deserializes it and leaves the reader past it, so records come
 * back in file order. Any exception is logged and reported as false.
 */
namespace Obnevio.DistributedProcessing.Common.IO
{
    using System;
    using System.Xml;
    using Obnevio.DistributedProcessing.Common.Logging;
    using Obnevio.DistributedProcessing.Common.Utilities;

    public class DataContractRecordFileReader : IDisposable
    {
        private string filePath;
        private XmlReader xmlReader;
        private string recordElementName;
        private ClassLogWriter2 logWriter = new ClassLogWriter2(typeof(DataContractRecordFileReader));

        public DataContractRecordFileReader(string filePath, string recordElementName = "Record")
        {
            this.recordElementName = recordElementName;
            this.filePath = filePath;
            xmlReader = XmlReader.Create(filePath);
            // If no record element exists, the reader lands at end of file and later reads return
            // false.
            xmlReader.ReadToFollowing(this.recordElementName);
        }

        protected bool TryReadRecord<T>(out T value)
        {
            try
            {
                return TryReadRecord_(out value);
            }
            catch (Exception generalException)
            {
                logWriter.WriteGeneralException("TryReadRecord", generalException);
            }

            value = default(T);
            return false;
        }

        private bool TryReadRecord_<T>(out T value)
        {
            value = default(T);

            var dataContractName = typeof(T).Name;

            // Checks the current node first, since ReadOuterXml may leave the reader already on
            // the next record; an unconditional ReadToFollowing would skip it.
            while (xmlReader.Name != dataContractName || xmlReader.NodeType != XmlNodeType.Element)
            {
                if (xmlReader.ReadToFollowing(dataContractName) == false) return false;
            }

            value = DataContractSerializerUtility.Deserialize<T>(xmlReader.ReadOuterXml());
            return true;
        }

        public void Close()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                    xmlReader = null;
                }
            }
        }
    }
}
