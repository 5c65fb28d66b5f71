// Batch Processor connection model: the entries, pages, stores and locks a connection provider (Obnevio.Connection.Web) works with.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>Kind of a repository entry.</summary>
    public enum EntryType
    {
        Document,
        Folder,
        /// <summary>A document stored from a file (the store options name it as a document).</summary>
        File
    }

    /// <summary>A repository entry: its id, name, path and metadata.</summary>
    [Serializable]
    public class EntryProperties
    {
        public int Id { get; set; } = -1;
        public string Name { get; set; }
        public string Path { get; set; }
        public EntryType EntryType { get; set; }
        public FieldValueStore FieldValues { get; set; } = new FieldValueStore();
        public TagValueStore TagValues { get; set; } = new TagValueStore();
        public VolumeProperties Volume { get; set; }
        /// <summary>The entry's template; the empty template (no template) until one is set.</summary>
        public TemplateProperties Template { get; set; } = new TemplateProperties();
        public bool IsMetadataReadOnly { get; set; }
        /// <summary>The entry's global id in the repository.</summary>
        public Guid EntryGuid { get; set; }
        /// <summary>The repository the entry is in.</summary>
        public string Repository { get; set; }
    }

    /// <summary>A document entry, with the pages to store into it.</summary>
    [Serializable]
    public class DocumentProperties : EntryProperties
    {
        readonly PageStore pageStore = new PageStore();

        public DocumentProperties()
        {
            EntryType = EntryType.Document;
        }

        /// <summary>Number of pages the stored document already has; new pages follow them.</summary>
        public int PageNumber { get; set; }
        public PageStore PageStore { get { return pageStore; } }
        /// <summary>The signature to sign the stored document with; null for none.</summary>
        public SignatureProperties Signature { get; set; }
        /// <summary>The folder the document is stored in.</summary>
        public FolderProperties ParentFolder { get; set; }
        /// <summary>The fields the document has beyond those of its template.</summary>
        public List<FieldProperties> AdditionalFields { get; } = new List<FieldProperties>();

        /// <summary>
        /// Reads a document as it is published (a Document element: its name, then in
        /// DocumentProperties its folder path, volume, tags, field values, template and additional
        /// fields, then its Pages with their files); the reader ends after the element.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            reader.MoveToContent();
            if (reader.Name != "Document")
                return;
            XElement document = (XElement)XNode.ReadFrom(reader);
            Name = (string)document.Attribute("Name") ?? Name;
            XElement properties = document.Element("DocumentProperties");
            if (properties != null)
            {
                XElement folder = properties.Element("Folder");
                if (folder != null)
                {
                    if (ParentFolder == null)
                        ParentFolder = new FolderProperties();
                    ParentFolder.Name = (string)folder.Element("Path") ?? String.Empty;
                }
                XElement volume = properties.Element("Volume");
                if (volume != null)
                    Volume = new VolumeProperties(IdOf(volume), volume.Value);
                foreach (XElement tag in Children(properties, "Tags", "Tag"))
                {
                    if (tag.Attribute("Name") != null)
                        TagValues[new TagProperties(IdOf(tag), (string)tag.Attribute("Name"))] = tag.Value;
                }
                XElement fields = properties.Element("Fields");
                if (fields != null)
                {
                    using (System.Xml.XmlReader fieldReader = fields.CreateReader())
                        FieldValues.ReadXml(fieldReader, version, provider);
                }
                XElement template = properties.Element("Template");
                if (template != null)
                    Template = new TemplateProperties(IdOf(template), template.Value);
                foreach (XElement field in Children(properties, "AdditionalFields", "Field"))
                    AdditionalFields.Add(new FieldProperties { Id = IdOf(field), Name = (string)field.Attribute("Name") });
            }
            foreach (XElement page in Children(document, "Pages", "Page"))
                PageStore.Add(new LfPage { ImagePath = (string)page.Element("ImageFile"), TextPath = (string)page.Element("TextFile"), LocationsPath = (string)page.Element("LocationFile") });
        }

        static IEnumerable<XElement> Children(XElement parent, string listName, string itemName)
        {
            XElement list = parent.Element(listName);
            return list == null ? new XElement[0] : list.Elements(itemName);
        }

        static int IdOf(XElement element)
        {
            int id;
            return Int32.TryParse((string)element.Attribute("Id"), out id) ? id : -1;
        }
    }

    /// <summary>A folder entry.</summary>
    [Serializable]
    public class FolderProperties : EntryProperties
    {
        public FolderProperties()
        {
            EntryType = EntryType.Folder;
        }
    }

    /// <summary>One processed page: its image, text and word-location files.</summary>
    [Serializable]
    public class LfPage
    {
        public string ImagePath { get; set; }
        public string TextPath { get; set; }
        public string LocationsPath { get; set; }
        public string AnnotationPath { get; set; }
    }

    /// <summary>The pages of a document to store.</summary>
    [Serializable]
    public class PageStore : List<LfPage>
    {
    }

    /// <summary>What an entry update refreshes.</summary>
    [Flags]
    public enum UpdateEntryFlags
    {
        Default = 0,
        Fields = 1,
        Tags = 2,
        Template = 4,
        PageCount = 8,
        Volume = 16
    }

    /// <summary>How an item was matched again against the repository.</summary>
    [Flags]
    public enum UpdateResults
    {
        None = 0,
        NameUpdated = 1,
        IDUpdated = 2,
        NoMatch = 4,
        /// <summary>The item returned replaces the one given.</summary>
        DestroyingUpdate = 8
    }

    /// <summary>Which further properties of an item an update changed.</summary>
    [Flags]
    public enum UpdateProperties
    {
        None = 0
    }

    /// <summary>An updated item with what changed, or the error that kept it from being updated.</summary>
    public class UpdateResult<T>
    {
        public UpdateResult(T item, Exception error)
        {
            Item = item;
            Error = error;
        }

        public UpdateResult(T item, UpdateResults results, UpdateProperties properties)
        {
            Item = item;
            Results = results;
            Properties = properties;
        }

        public T Item { get; private set; }
        public Exception Error { get; private set; }
        public UpdateResults Results { get; private set; }
        public UpdateProperties Properties { get; private set; }
        public bool Success { get { return Error == null && (Results & UpdateResults.NoMatch) == 0; } }
    }

    /// <summary>The certificate signature to put on a stored document.</summary>
    [Serializable]
    public class SignatureProperties
    {
        public string Thumbprint { get; set; }
        public byte[] Image { get; set; }
        public string ImageMimeType { get; set; }
        public string Reason { get; set; }
    }

    public class CreateFolderOptions
    {
    }

    /// <summary>How a document is created in the repository.</summary>
    public class CreateDocumentOptions
    {
        /// <summary>The id of the link type that relates a new document to the existing one of its name; 0 for none.</summary>
        public int Link { get; set; }
        public bool VersionMergedDocuments { get; set; }
        public bool VersionNewDocuments { get; set; }
        /// <summary>Whether the document is merged into the existing one of the same name rather than created.</summary>
        public bool ReplaceExisting { get; set; }
        /// <summary>Whether a document whose name is taken is created under a new name.</summary>
        public bool AutoRename { get; set; } = true;
        /// <summary>Whether the stored document's text is indexed for search.</summary>
        public bool IndexDocument { get; set; } = true;
        /// <summary>Whether the folders of the document's path must already exist.</summary>
        public bool VerifyFolderExists { get; set; }
        /// <summary>Whether a blank document name is an error (else the default name is taken).</summary>
        public bool ReportBlankNames { get; set; } = true;
    }

    /// <summary>Told of each step while a document is stored.</summary>
    public interface IDocumentStoreEvents
    {
        void FireOnPageStored(string documentName, int pageNumber);
    }

    /// <summary>Stores documents and folders into a repository; made by the connection factory.</summary>
    public interface IDocumentStore : IDisposable
    {
        Obnevio.BatchProcessor.Runtime.DocumentStoreResult<FolderProperties> CreateFolder(FolderProperties folder, CreateFolderOptions options);
        Obnevio.BatchProcessor.Runtime.DocumentStoreResult<DocumentProperties> CreateDocument(DocumentProperties document, FolderProperties parentFolder, CreateDocumentOptions options, bool silent, IDocumentStoreEvents storeEvents);
        /// <summary>Stores a document, merging its pages and field values into an existing one by the options; pageStored is called after each page.</summary>
        Obnevio.BatchProcessor.Runtime.DocumentStoreResult<DocumentProperties> CreateDocument(DocumentProperties document, FolderProperties parentFolder, CreateDocumentOptions options, UpdatePageOptions pageOptions, MetadataUpdateOptions metaOptions, bool silent, Obnevio.BatchProcessor.Scanning.Output.ScanningOutputEvents.OnPageStoredEventHandler pageStored);
        /// <summary>Forgets what the store kept from earlier documents.</summary>
        void ClearCache();
    }

    /// <summary>A lock on a repository entry, released when disposed.</summary>
    public abstract class EntryLock : IDisposable
    {
        protected EntryLock(EntryProperties entry)
        {
            Entry = entry;
        }

        public EntryProperties Entry { get; private set; }

        /// <summary>Releases the lock on the entry; true when it was released.</summary>
        protected abstract bool ReleaseLock();

        public void Dispose()
        {
            ReleaseLock();
        }
    }

    public delegate void ProgressUpdateHandler(int progress, int total, string message);

    /// <summary>Reports the progress of a long repository operation.</summary>
    public interface IConnectionProgress
    {
        event ProgressUpdateHandler Started;
        event ProgressUpdateHandler Update;
        event EventHandler Ended;
    }

    /// <summary>Reads and updates a repository user's attributes and groups.</summary>
    public interface ITrusteeInfoProvider
    {
    }
}

namespace Obnevio.BatchProcessor
{
    /// <summary>A repository error carried as a COM error code.</summary>
    public class LFSOException : Exception
    {
        public LFSOException(System.Runtime.InteropServices.COMException inner)
            : base(inner.Message, inner)
        {
            HResult = inner.ErrorCode;
        }

        public int ErrorCode { get { return HResult; } }

        /// <summary>The repository's error code for a wrong user name or password.</summary>
        const int InvalidPasswordCode = 9117;

        /// <summary>Whether the repository refused the sign-in (a wrong user name or password).</summary>
        public bool IsLoginException
        {
            get { return (ErrorCode & 0xFFFF) == InvalidPasswordCode; }
        }

        /// <summary>Whether a COM error carries a repository error code (facility ITF, as the repository's codes do).</summary>
        public static bool IsLFSOException(System.Runtime.InteropServices.COMException e)
        {
            return e != null && (e.ErrorCode & 0x7FFF0000) == 0x00040000;
        }
    }
}
