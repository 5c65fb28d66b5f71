using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Keeps the scanned documents of a running session on disk, so that they survive a crash:
    /// each document gets a folder &lt;id&gt; in <see cref="StorageDirectory"/> holding document.xml
    /// (the engine's document XML, then the document as saved) and one &lt;page id&gt;.xml per page.
    /// </summary>
    public class StorageManager
    {
        const string DocumentFileName = "document.xml";
        string storageDirectory;

        public string StorageDirectory
        {
            get
            {
                if (String.IsNullOrEmpty(storageDirectory))
                    storageDirectory = Path.Combine(Path.GetTempPath(), "BatchProcessorStorage");
                return storageDirectory;
            }
            set { storageDirectory = value; }
        }

        string DocumentFolder(string documentId)
        {
            return Path.Combine(StorageDirectory, documentId);
        }

        /// <summary>Returns an id no stored document uses yet (1, 2, 3, ...).</summary>
        /// <summary>
        /// The folder a document of the given type is kept in, created when asked to check it.
        /// </summary>
        public virtual string GenerateDocumentFolder(string documentId, string type, bool checkDirectory)
        {
            string folder = DocumentFolder(documentId);
            if (checkDirectory)
                Directory.CreateDirectory(folder);
            return folder;
        }

        public string GetNextAvailableDocumentId()
        {
            Directory.CreateDirectory(StorageDirectory);
            int id = 1;
            while (Directory.Exists(DocumentFolder(id.ToString(CultureInfo.InvariantCulture))))
                id++;
            string documentId = id.ToString(CultureInfo.InvariantCulture);
            Directory.CreateDirectory(DocumentFolder(documentId));
            return documentId;
        }

        /// <summary>Writes the document XML of a new document; returns the file it was written to.</summary>
        public string StoreDocument(string documentId, string documentXml)
        {
            string folder = DocumentFolder(documentId);
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, DocumentFileName);
            File.WriteAllText(file, documentXml ?? String.Empty, Encoding.UTF8);
            return file;
        }

        /// <summary>Returns an id no page of the document uses yet (1, 2, 3, ...).</summary>
        public string GetNextAvailablePageId(string documentId)
        {
            string folder = DocumentFolder(documentId);
            int id = 1;
            while (File.Exists(Path.Combine(folder, id.ToString(CultureInfo.InvariantCulture) + ".xml")))
                id++;
            return id.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Writes the XML of a new page of a document; returns the file it was written to.</summary>
        public string AddPage(string documentId, string pageId, string pageXml)
        {
            string folder = DocumentFolder(documentId);
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, pageId + ".xml");
            File.WriteAllText(file, pageXml ?? String.Empty, Encoding.UTF8);
            return file;
        }

        /// <summary>Replaces the XML kept for a page after the engine changed it.</summary>
        public void UpdatePage(string documentId, string pageId, string pageXml)
        {
            if (String.IsNullOrEmpty(documentId) || String.IsNullOrEmpty(pageId))
                return;
            AddPage(documentId, pageId, pageXml);
        }

        /// <summary>Writes the document's session XML to its storage file, giving it an id on first save.</summary>
        public void SaveDocument(IStorageItem document)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (String.IsNullOrEmpty(document.Id))
                document.Id = GetNextAvailableDocumentId();
            string folder = DocumentFolder(document.Id);
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, DocumentFileName);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(file, settings))
            {
                ISessionXmlSerialize serialize = document as ISessionXmlSerialize;
                if (serialize != null)
                    serialize.WriteXml(writer, null);
                else
                    writer.WriteElementString("StoredDocument", document.Id);
            }
            document.XmlFile = file;
        }

        /// <summary>Deletes everything kept for a document.</summary>
        public void DeleteStoredDocument(string documentId)
        {
            if (String.IsNullOrEmpty(documentId))
                return;
            string folder = DocumentFolder(documentId);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
