/*
 * Writes an XML file of records whose fields are data contract serialized objects. The constructor
 * writes the document start and opens the collection element. For every record, subclasses then
 * call WriteRecordStartElement, WriteField for each field and WriteRecordEndElement, in that
 * order. Disposing closes whatever elements are still open, finishes the document and closes the
 * file.
 */
namespace Obnevio.DistributedProcessing.Common.IO
{
    using System;
    using System.Xml;
    using Obnevio.DistributedProcessing.Common.Logging;
    using Obnevio.DistributedProcessing.Common.Utilities;

    public class DataContractRecordFileWriter : IDisposable
    {
        private string filePath;
        private XmlWriter xmlWriter;
        private string recordElementName;

        public DataContractRecordFileWriter(string filePath, string collectionElementName = "Records", string recordElementName = "Record")
        {
            this.filePath = filePath;
            this.recordElementName = recordElementName;

            var xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;
            // Closing the XML writer also closes the file it wrote to.
            xmlWriterSettings.CloseOutput = true;

            xmlWriter = XmlWriter.Create(filePath, xmlWriterSettings);
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement(collectionElementName);
        }

        protected void WriteRecordStartElement()
        {
            xmlWriter.WriteStartElement(recordElementName);
        }

        protected void WriteRecordEndElement()
        {
            xmlWriter.WriteEndElement();
        }

        protected void WriteField<T>(T field)
        {
            // WriteRaw inserts the serialized text as is, without escaping, so it becomes child
            // content of the open record element.
            xmlWriter.WriteRaw(DataContractSerializerUtility.SerializeWithoutPrefix(field));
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
                if (xmlWriter != null)
                {
                    // Each step's exceptions are swallowed separately, so a failure while ending
                    // the document still lets Close run and the field be cleared.
                    try
                    {
                        xmlWriter.WriteEndDocument();
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        xmlWriter.Close();
                    }
                    catch (Exception)
                    {
                    }
                    xmlWriter = null;
                }
            }
        }
    }
}
