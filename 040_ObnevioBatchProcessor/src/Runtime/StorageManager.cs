using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Replaces the XML kept for a page found by its one-based position among the document's
        /// stored pages (in id order); a position past the last page stores it as a new page.
        /// </summary>
        public void UpdatePageByPageNumber(string documentId, int pageNumber, string pageXml)
        {
            if (String.IsNullOrEmpty(documentId) || pageNumber < 1)
                return;
            string[] pageIds = GetStoredPageIds(documentId);
            string pageId = pageNumber <= pageIds.Length ? pageIds[pageNumber - 1] : GetNextAvailablePageId(documentId);
            AddPage(documentId, pageId, pageXml);
        }

        string[] GetStoredPageIds(string documentId)
        {
            string folder = DocumentFolder(documentId);
            List<int> ids = new List<int>();
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.xml"))
                {
                    int id;
                    if (Int32.TryParse(Path.GetFileNameWithoutExtension(file), NumberStyles.None, CultureInfo.InvariantCulture, out id))
                        ids.Add(id);
                }
            }
            ids.Sort();
            return ids.ConvertAll(id => id.ToString(CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>Writes the engine's XML of a completed document to its storage file, keeping a stored one unless told to replace it.</summary>
        public void CompleteDocument(string documentId, string documentXml, bool replaceExisting)
        {
            if (String.IsNullOrEmpty(documentId))
                return;
            string file = Path.Combine(DocumentFolder(documentId), DocumentFileName);
            if (replaceExisting || !File.Exists(file))
                StoreDocument(documentId, documentXml);
        }

        /// <summary>The ids of the documents kept in storage (those with a document file), in id order.</summary>
        public string[] GetRecoverableDocuments()
        {
            List<string> ids = new List<string>();
            if (Directory.Exists(StorageDirectory))
            {
                foreach (string folder in Directory.GetDirectories(StorageDirectory))
                {
                    if (File.Exists(Path.Combine(folder, DocumentFileName)))
                        ids.Add(Path.GetFileName(folder));
                }
            }
            ids.Sort(CompareIds);
            return ids.ToArray();
        }

        public bool HasRecoverableDocuments()
        {
            return GetRecoverableDocuments().Length > 0;
        }

        /// <summary>The XML kept for a stored document (see <see cref="RecoverDocument(string, bool)"/>).</summary>
        public string RecoverDocument(string documentId)
        {
            return RecoverDocument(documentId, false);
        }

        /// <summary>
        /// The XML kept for a stored document. When silent, a document that is missing or can't be
        /// read gives null instead of an exception.
        /// </summary>
        public string RecoverDocument(string documentId, bool silent)
        {
            return ReadStored(Path.Combine(DocumentFolder(documentId ?? String.Empty), DocumentFileName), silent);
        }

        const string QueueFolderName = "Queue";
        const string QueuedDocumentPrefix = "D";
        const string QueuedPagePrefix = "P";

        string QueueFolder
        {
            get { return Path.Combine(StorageDirectory, QueueFolderName); }
        }

        /// <summary>Keeps the engine's XML of a scanned document until it is processed; returns its queue id.</summary>
        public string EnqueueDocument(string documentXml)
        {
            return Enqueue(QueuedDocumentPrefix, documentXml);
        }

        /// <summary>Keeps the engine's XML of a scanned page until it is processed; returns its queue id.</summary>
        public string EnqueuePage(string pageXml)
        {
            return Enqueue(QueuedPagePrefix, pageXml);
        }

        string Enqueue(string prefix, string xml)
        {
            Directory.CreateDirectory(QueueFolder);
            int number = 1;
            foreach (string id in GetQueueObjects())
                number = Math.Max(number, QueueNumber(id) + 1);
            string objectId = prefix + number.ToString(CultureInfo.InvariantCulture);
            File.WriteAllText(Path.Combine(QueueFolder, objectId + ".xml"), xml ?? String.Empty, Encoding.UTF8);
            return objectId;
        }

        /// <summary>Whether a queue id names a document (else a page).</summary>
        public bool IsDocumentId(string objectId)
        {
            return objectId != null && objectId.StartsWith(QueuedDocumentPrefix, StringComparison.Ordinal);
        }

        /// <summary>The ids of the queued documents and pages, in the order they were queued.</summary>
        public string[] GetQueueObjects()
        {
            List<string> ids = new List<string>();
            if (Directory.Exists(QueueFolder))
            {
                foreach (string file in Directory.GetFiles(QueueFolder, "*.xml"))
                {
                    string id = Path.GetFileNameWithoutExtension(file);
                    if (QueueNumber(id) > 0)
                        ids.Add(id);
                }
            }
            ids.Sort((a, b) => QueueNumber(a).CompareTo(QueueNumber(b)));
            return ids.ToArray();
        }

        public bool HasQueueObjects()
        {
            return GetQueueObjects().Length > 0;
        }

        /// <summary>Takes a queued object out of the queue and returns its XML.</summary>
        public string RecoverQueuedObject(string objectId)
        {
            return RecoverQueuedObject(objectId, false);
        }

        /// <summary>
        /// Takes a queued object out of the queue and returns its XML. When silent, an object that
        /// is missing or can't be read gives null instead of an exception.
        /// </summary>
        public string RecoverQueuedObject(string objectId, bool silent)
        {
            string file = Path.Combine(QueueFolder, (objectId ?? String.Empty) + ".xml");
            string xml = ReadStored(file, silent);
            if (File.Exists(file))
                File.Delete(file);
            return xml;
        }

        static string ReadStored(string file, bool silent)
        {
            try
            {
                return File.ReadAllText(file, Encoding.UTF8);
            }
            catch (IOException)
            {
                if (!silent)
                    throw;
            }
            catch (UnauthorizedAccessException)
            {
                if (!silent)
                    throw;
            }
            return null;
        }

        static int QueueNumber(string objectId)
        {
            int number;
            if (objectId != null && objectId.Length > 1 &&
                (objectId.StartsWith(QueuedDocumentPrefix, StringComparison.Ordinal) || objectId.StartsWith(QueuedPagePrefix, StringComparison.Ordinal)) &&
                Int32.TryParse(objectId.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out number))
                return number;
            return 0;
        }

        static int CompareIds(string a, string b)
        {
            int x, y;
            if (Int32.TryParse(a, out x) && Int32.TryParse(b, out y))
                return x.CompareTo(y);
            return String.CompareOrdinal(a, b);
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
