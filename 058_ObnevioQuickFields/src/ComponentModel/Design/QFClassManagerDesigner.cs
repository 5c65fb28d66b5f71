/*
 * Records undo entries when document classes are added to, removed from or reordered within the
 * class manager, and replays them through static handlers that find items by key. The three
 * single-parent OnChild hooks each push a named entry onto the session's global undo stack.
 * OnInitialize registers a handler under the same name, so each constant must match between Add
 * and Register. Removal needs the most data: DocumentClassUndoData snapshots the whole class,
 * including its process lists, sample images, document properties and profile, and
 * CreateDocumentClass later builds a fresh QF8DocumentClass from it. The designer also limits
 * pasting to document classes and supplies a shared configuration theme and an image viewer panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.UI;
using Obnevio.Project;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class QFClassManagerDesigner : ClassManagerDesigner
    {
        /// <summary>
        /// One theme instance is shared by every designer of this type and is what CustomTheme
        /// returns.
        /// </summary>
        private static ConfigurationTheme theme = new ConfigurationTheme();
        /// <summary>
        /// Viewer panel names returned by ViewerPanels; the same array instance is handed to every
        /// caller.
        /// </summary>
        private static string[] instructionViewerPanel = new string[] { "Image" };
        /// <summary>
        /// The undo handlers are static delegates, so replaying an entry needs no designer
        /// instance; each is registered in OnInitialize under its matching name constant.
        /// </summary>
        private static UndoHandler<string> addedHandler = new UndoHandler<string>(UndoDocumentClassAdded);
        private static UndoHandler<DocumentClassUndoData> removedHandler = new UndoHandler<DocumentClassUndoData>(UndoDocumentClassRemoved);
        private static UndoHandler<KeyValuePair<string, int>> movedHandler = new UndoHandler<KeyValuePair<string, int>>(UndoDocumentClassMoved);
        /// <summary>
        /// The same constant is used in the UndoManager.Add call and in the Register call for each
        /// kind of change, which is how an entry is paired with its handler.
        /// </summary>
        private const string DocumentClassAdded = "Document Class Added";
        private const string DocumentClassRemoved = "Document Class Removed";
        private const string DocumentClassMoved = "Document Class Moved";

        public override string[] ViewerPanels { get { return instructionViewerPanel; } }

        public override bool SupportCustomTheme { get { return true; } }

        public override BPTheme CustomTheme { get { return theme; } }

        /// <summary>
        /// Resolves the session's global undo stack on every access. It is null when there is no
        /// current session or the session has no undo manager, and each caller checks for null, so
        /// nothing is recorded or registered then.
        /// </summary>
        private Obnevio.ComponentModel.IUndo<string> UndoManager
        {
            get
            {
                if (BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.UndoManager != null)
                    return BPManager.Instance.CurrentSession.UndoManager.GlobalUndo;

                return null;
            }
        }

        public override void OnChildAdded(ISessionItem child)
        {
            // Base handling runs first, then the new child's key is recorded; undoing looks the
            // item up by that key and deletes it.
            base.OnChildAdded(child);

            if (UndoManager != null)
                UndoManager.Add(DocumentClassAdded, child.Key);
        }

        public override void OnChildRemoved(ISessionItem child, int previousIndex)
        {
            base.OnChildRemoved(child, previousIndex);

            // The cast requires removed children to be QF8DocumentClass instances. The snapshot
            // keeps previousIndex so that undo reinserts the class at the position it had.
            DocumentClassUndoData data = new DocumentClassUndoData((QF8DocumentClass)child, previousIndex);
            if (UndoManager != null)
                UndoManager.Add(DocumentClassRemoved, data);
        }

        public override void OnChildMoved(ISessionItem child, int previousIndex)
        {
            base.OnChildMoved(child, previousIndex);

            // Only the key and the old index are stored; undo finds the item by key and moves it
            // back within its parent.
            KeyValuePair<string, int> data = new KeyValuePair<string, int>(child.Key, previousIndex);
            if (UndoManager != null)
                UndoManager.Add(DocumentClassMoved, data);
        }

        /// <summary>
        /// Moving a document class under a different parent is not supported here; this overload
        /// always throws.
        /// </summary>
        public override void OnChildMoved(ISessionItem child, ISessionItem previousParent, int previousIndex)
        {
            throw ER.NewInvalidOperationException();
        }

        protected override void OnInitialize(ISessionItem value)
        {
            base.OnInitialize(value);

            // Without a session undo manager no handlers are registered, matching the child hooks,
            // which then record nothing.
            if (UndoManager != null)
            {
                UndoManager.Register<string>(DocumentClassAdded, addedHandler);
                UndoManager.Register<DocumentClassUndoData>(DocumentClassRemoved, removedHandler);
                UndoManager.Register<KeyValuePair<string, int>>(DocumentClassMoved, movedHandler);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only document class items can be pasted here, and only when the base designer also
        /// allows it.
        /// </summary>
        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            return sessionItemType == SessionItemType.DocumentClass && base.CanPasteItem(sessionItemType, clipboardItem);
        }

        /// <summary>
        /// Undoing an add deletes the item found by its recorded key. The parent is selected first,
        /// so selection moves off the item before it is removed.
        /// </summary>
        private static void UndoDocumentClassAdded(string data)
        {
            ISessionItem item = BPManager.Instance.ItemFinder.FindItem(data);

            ISessionItem parent = (ISessionItem)item.Parent;
            BPManager.Instance.ItemProcessor.SelectItem(parent);
            BPManager.Instance.ItemProcessor.DeleteItem(item);
        }

        private static void UndoDocumentClassRemoved(DocumentClassUndoData data)
        {
            // Builds a new document class from the snapshot, inserts it into the current session's
            // class manager at the index it had when removed, then selects it.
            QF8DocumentClass documentClass = DocumentClassUndoData.CreateDocumentClass(data);

            BPManager.Instance.ItemProcessor.AddItem(BPManager.Instance.CurrentSession.ClassManager, documentClass, data.Index);
            BPManager.Instance.ItemProcessor.SelectItem(documentClass);
        }

        private static void UndoDocumentClassMoved(KeyValuePair<string, int> data)
        {
            // Moves the item back to its recorded index within its current parent, then selects
            // and refreshes the parent. Example: a class moved from index 0 to 2 stored the pair
            // (key, 0), so undo moves it back to 0.
            ISessionItem item = BPManager.Instance.ItemFinder.FindItem(data.Key);

            BPManager.Instance.ItemProcessor.MoveItem(item, item.Parent, data.Value);
            BPManager.Instance.ItemProcessor.SelectItem(item.Parent);
            BPManager.Instance.ItemProcessor.UpdateItem(item.Parent);
        }

        /// <summary>
        /// Class for storing data to undo a sample image.
        /// </summary>
        private class SampleImageUndoData
        {
            /// <summary>
            /// Keeps only the three file paths of a sample; CreateDocumentClass builds a new
            /// SampleImage from them.
            /// </summary>
            public SampleImageUndoData(string imageFile, string textFile, string locFile)
            {
                this.SampleImage = imageFile;
                this.SampleText = textFile;
                this.SampleLoc = locFile;
            }

            public string SampleImage { get; set; }
            public string SampleText { get; set; }
            public string SampleLoc { get; set; }
        }

        /// <summary>
        /// Snapshot of a removed document class, taken in the constructor and turned back into a
        /// new class by CreateDocumentClass. Scalar settings are read directly, while each process
        /// list is captured as per-process undo data so every process can later be recreated from
        /// its type and properties.
        /// </summary>
        private class DocumentClassUndoData
        {
            private Type type;
            private int index;
            private string key;
            // We want to copy document class id so that the undo data can restore the same document class not just with the same 
            // key but also with the same internal document class id, so containers will recognize it.
            private byte documentClassId;
            private RepositoryInfo repositoryInformation;
            private ProcessProxyUndoData[] identifications;
            private ProcessProxyUndoData[] imageProcesses;
            private ProcessProxyUndoData[] postProcesses;
            private RevisionProcessUndoData[] revisionProcesses;
            private string name;
            private bool enabled;
            private DocumentPropertiesUndoData documentProperties;
            /// <summary>
            /// One entry per sample image, in the collection's enumeration order.
            /// </summary>
            private List<SampleImageUndoData> sampleImages = new List<SampleImageUndoData>();
            /// <summary>
            /// The default sample is remembered by its image and text paths and matched against the
            /// restored samples by those two values.
            /// </summary>
            private string defaultSampleImage;
            private string defaultSampleText;
            private string count;
            private int documentLength;
            private SessionConnectionProfile profile;
            private SendingDocumentOptions sendingOption;
            private MetadataUpdateOptions metaOption;

            /// <summary>
            /// index is the position the class had in the class manager before removal; it is
            /// passed through unchanged to AddItem on undo.
            /// </summary>
            public DocumentClassUndoData(QF8DocumentClass documentClass, int index)
            {
                this.type = documentClass.GetType();
                this.name = documentClass.Name;
                this.enabled = documentClass.Enabled;
                this.index = index;
                this.documentClassId = documentClass.DocumentClassId;
                this.key = documentClass.Key;
                this.repositoryInformation = documentClass.Repository;
                this.documentProperties = new DocumentPropertiesUndoData(documentClass.DocumentProperties);
                // Identifications, image processes and post processes are captured the same way:
                // each entry is cast to ProcessProxy, its properties and local child processes are
                // read through the ProcessRemovedUndoData helpers, and its list position i is
                // stored with them.
                identifications = new ProcessProxyUndoData[documentClass.Identifications.Count];
                for (int i = 0; i < identifications.Length; ++i)
                {
                    ProcessProxy proxy = (ProcessProxy)documentClass.Identifications[i];
                    Dictionary<string, object> properties = ProcessListDesigner.ProcessRemovedUndoData.GetProperties(proxy);
                    List<ProcessListDesigner.ProcessRemovedUndoData> localChildren = ProcessListDesigner.ProcessRemovedUndoData.GetLocalProcesses(proxy);
                    identifications[i] = new ProcessProxyUndoData(proxy.GetType(), proxy.Key, proxy.Name, i, documentClass.Identifications, properties, localChildren, proxy.IsTemporary);
                }

                imageProcesses = new ProcessProxyUndoData[documentClass.ImageProcesses.Count];
                for (int i = 0; i < imageProcesses.Length; ++i)
                {
                    ProcessProxy proxy = (ProcessProxy)documentClass.ImageProcesses[i];
                    Dictionary<string, object> properties = ProcessListDesigner.ProcessRemovedUndoData.GetProperties(proxy);
                    List<ProcessListDesigner.ProcessRemovedUndoData> localChildren = ProcessListDesigner.ProcessRemovedUndoData.GetLocalProcesses(proxy);
                    imageProcesses[i] = new ProcessProxyUndoData(proxy.GetType(), proxy.Key, proxy.Name, i, documentClass.ImageProcesses, properties, localChildren, proxy.IsTemporary);
                }

                postProcesses = new ProcessProxyUndoData[documentClass.PostProcesses.Count];
                for (int i = 0; i < postProcesses.Length; ++i)
                {
                    ProcessProxy proxy = (ProcessProxy)documentClass.PostProcesses[i];
                    Dictionary<string, object> properties = ProcessListDesigner.ProcessRemovedUndoData.GetProperties(proxy);
                    List<ProcessListDesigner.ProcessRemovedUndoData> localChildren = ProcessListDesigner.ProcessRemovedUndoData.GetLocalProcesses(proxy);
                    postProcesses[i] = new ProcessProxyUndoData(proxy.GetType(), proxy.Key, proxy.Name, i, documentClass.PostProcesses, properties, localChildren, proxy.IsTemporary);
                }
                // Revision processes are stored without local children; their named properties are
                // copied one by one, and Dictionary.Add throws if GetPropertyNames yields the same
                // name twice.
                revisionProcesses = new RevisionProcessUndoData[documentClass.RevisionProcesses.Count];
                for (int i = 0; i < revisionProcesses.Length; ++i)
                {
                    RevisionProcess process = documentClass.RevisionProcesses[i];
                    Dictionary<string, object> properties = new Dictionary<string, object>();
                    foreach (string propName in process.GetPropertyNames())
                    {
                        properties.Add(propName, process.GetProperty(propName));
                    }
                    revisionProcesses[i] = new RevisionProcessUndoData(process.GetType(), process.Key, process.Name, i, properties);
                }
                // Each sample keeps its image, text and loc paths.
                foreach (SampleImage sampleImage in documentClass.SampleImages)
                {
                    sampleImages.Add(new SampleImageUndoData(sampleImage.ImageFile, sampleImage.TextFile, sampleImage.LocFile));
                }
                // Only the default's image and text paths are kept, since those two are what
                // CreateDocumentClass compares.
                defaultSampleImage = documentClass.SampleImages.DefaultSampleImage.ImageFile;
                defaultSampleText = documentClass.SampleImages.DefaultSampleImage.TextFile;
                count = documentClass.Count;
                documentLength = documentClass.DocumentLength;
                profile = documentClass.Profile;
                sendingOption = documentClass.SendingDocumentOptions;
                metaOption = documentClass.MetadataUpdateOptions;
            }

            public RepositoryInfo Repository { get { return this.repositoryInformation; } }
            public string Key { get { return this.key; } }
            public int Index { get { return this.index; } }
            public ProcessProxyUndoData[] Identifications { get { return this.identifications; } }
            public ProcessProxyUndoData[] ImageProcesses { get { return this.imageProcesses; } }
            public ProcessProxyUndoData[] PostProcesses { get { return this.postProcesses; } }

            public RevisionProcessUndoData[] RevisionProcesses { get { return this.revisionProcesses; } }

            public string Name { get { return this.name; } }
            public bool Enabled { get { return this.enabled; } }
            public DocumentPropertiesUndoData DocumentProperties { get { return this.documentProperties; } }
            public List<SampleImageUndoData> SampleImages { get { return this.sampleImages; } }
            public string DefaultSampleImage { get { return this.defaultSampleImage; } }
            public string DefaultSampleText { get { return this.defaultSampleText; } }
            public string Count { get { return this.count; } }
            public int DocumentLength { get { return documentLength; } }
            public SessionConnectionProfile Profile { get { return profile; } }
            public SendingDocumentOptions SendingOption { get { return sendingOption; } }
            public MetadataUpdateOptions MetadataUpdateOptions { get { return metaOption; } }

            /// <summary>
            /// Builds a new QF8DocumentClass from a snapshot. The order is kept deliberately: the
            /// id is set right after the name, tag definitions come from the repository before tag
            /// values are assigned, and the key is set only after all sub-processes have been
            /// added.
            /// </summary>
            public static QF8DocumentClass CreateDocumentClass(DocumentClassUndoData blueprint)
            {
                QF8DocumentClass documentClass = new QF8DocumentClass();
                documentClass.Name = blueprint.Name;
                // We will set document class id first so that it will be setup with the same document class id.
                documentClass.DocumentClassId = blueprint.documentClassId;
                // Set repository info
                documentClass.Repository.Assign(blueprint.Repository);
                // Set document properties
                QFDocumentProperties properties1 = documentClass.DocumentProperties;
                // Document properties are first rebuilt into a separate object by
                // CreateDocumentProperties, and its values are then copied one by one onto the
                // properties object the new class already owns.
                QFDocumentProperties properties = DocumentPropertiesUndoData.CreateDocumentProperties(blueprint.DocumentProperties);
                properties1.DocumentName = properties.DocumentName;
                properties1.Fields.Template = properties.Fields.Template;
                properties1.Fields.FieldValueStore = properties.Fields.FieldValueStore;
                // Have to set up the tags, so the stored tags can be valid, and then set the tag store after the tags are set up
                documentClass.Tags.Definitions = new List<TagProperties>(documentClass.Repository.Tags);
                properties1.Tags.TagValueStore = properties.Tags.TagValueStore;
                properties1.FolderPath = properties.FolderPath;
                properties1.Volume = properties.Volume;
                // Set sample images to document class
                documentClass.SampleImages.Clear();
                // The sample collection was cleared just above, so the restored class holds
                // exactly the snapshot's samples. Each is added with true as its fourth
                // constructor argument.
                foreach (SampleImageUndoData sampleData in blueprint.SampleImages)
                {
                    SampleImage sampleImage = new SampleImage(sampleData.SampleImage, sampleData.SampleText, sampleData.SampleLoc, true);
                    documentClass.SampleImages.Add(sampleImage);
                    // A sample becomes the default when both its image and text paths match the
                    // stored default; if several match, the last one wins. Example: samples
                    // a.tif/a.txt and b.tif/b.txt with stored default b.tif/b.txt make the second
                    // sample the default.
                    if (sampleData.SampleImage == blueprint.DefaultSampleImage && sampleData.SampleText == blueprint.defaultSampleText)
                    {
                        documentClass.SampleImages.DefaultSampleImage = sampleImage;
                    }
                }
                // Stuff the document class with sub processes
                foreach (ProcessProxyUndoData data in blueprint.Identifications)
                {
                    // CreateProcessProxy may return null; such processes are skipped, so a rebuilt
                    // list can be shorter than the snapshot's list.
                    ProcessProxy proxy = ProcessProxyUndoData.CreateProcessProxy(data);
                    if (proxy != null)
                        documentClass.Identifications.Add(proxy);
                }

                foreach (ProcessProxyUndoData data in blueprint.ImageProcesses)
                {
                    ProcessProxy proxy = ProcessProxyUndoData.CreateProcessProxy(data);
                    if (proxy != null)
                        documentClass.ImageProcesses.Add(proxy);
                }
                foreach (ProcessProxyUndoData data in blueprint.PostProcesses)
                {
                    ProcessProxy proxy = ProcessProxyUndoData.CreateProcessProxy(data);
                    if (proxy != null)
                        documentClass.PostProcesses.Add(proxy);
                }
                foreach (RevisionProcessUndoData data in blueprint.RevisionProcesses)
                {
                    // A null result, returned when the revision process type cannot be created, is
                    // skipped in the same way.
                    RevisionProcess process = RevisionProcessUndoData.CreateRevisionProcess(data);
                    if (process != null)
                        documentClass.RevisionProcesses.Add(process);
                }
                documentClass.Key = blueprint.Key;
                documentClass.Count = blueprint.Count;
                documentClass.DocumentLength = blueprint.DocumentLength;
                // The snapshot's profile values are assigned into the class's own profile object.
                documentClass.Profile.Assign(blueprint.Profile);
                documentClass.SendingDocumentOptions = blueprint.SendingOption;
                documentClass.MetadataUpdateOptions = blueprint.MetadataUpdateOptions;
                // The snapshot's profile instance itself is also added to the current session's
                // profile collection.
                QFManager.CurrentSession.ProfileCollection.AddProfile(blueprint.profile);
                // Enabled is applied through an item designer, and only when one is created and
                // supports the enabled property; otherwise the stored flag is not applied.
                BPItemDesigner designer = BPItemDesigner.CreateItemDesigner(documentClass);
                if (designer != null && designer.SupportsEnabledProperty)
                {
                    designer.Enabled = blueprint.Enabled;
                }
                return documentClass;
            }
        }

        /// <summary>
        /// Holds the document-level values of a removed class. Fields, tags and volume are kept as
        /// the objects read from the properties, and CreateDocumentProperties builds a new
        /// QFDocumentProperties from them.
        /// </summary>
        private class DocumentPropertiesUndoData
        {
            private string documentName;
            private string folderPath;
            private BPFields fields;
            private Tags tags;
            private VolumeProperties volume;

            public DocumentPropertiesUndoData(QFDocumentProperties documentProperties)
            {
                documentName = documentProperties.DocumentName;
                folderPath = documentProperties.FolderPath;
                fields = documentProperties.Fields;
                tags = documentProperties.Tags;
                volume = documentProperties.Volume;
            }

            public string DocumentName { get { return documentName; } }

            public string FolderPath { get { return folderPath; } }

            public BPFields Fields { get { return fields; } }

            public Tags Tags { get { return tags; } }

            public VolumeProperties Volume { get { return volume; } }

            /// <summary>
            /// Name, folder and template are set directly, field values are matched to the new
            /// template by name, tag values are assigned into the new tag store, and the volume
            /// object is set as stored.
            /// </summary>
            public static QFDocumentProperties CreateDocumentProperties(DocumentPropertiesUndoData blueprint)
            {
                QFDocumentProperties documentProperties = new QFDocumentProperties();
                documentProperties.DocumentName = blueprint.DocumentName;
                documentProperties.FolderPath = blueprint.FolderPath;
                documentProperties.Fields.Template = blueprint.Fields.Template;
                // Maps each template field's name to its FieldProperties; Add throws if the
                // template has two fields with the same name.
                Dictionary<string, FieldProperties> fieldsDictionary = new Dictionary<string, FieldProperties>();
                foreach (FieldProperties field in documentProperties.Fields.Template.Fields)
                {
                    fieldsDictionary.Add(field.Name, field);
                }
                // We Cannot just copy field value store because it uses FieldProperties as keys, and those field
                // properties may contains other data which is not related to the actual field template we create
                // in this function, so the name is not correct.
                foreach (KeyValuePair<string, object[]> valuePair in blueprint.Fields.FieldValueStore)
                {
                    // Values whose name is not in the new template are dropped. Example: a store
                    // holding "Date" and "Total" against a template with only "Date" sets just the
                    // Date value.
                    if (fieldsDictionary.ContainsKey(valuePair.Key))
                    {
                        documentProperties.Fields.SetFieldValue(fieldsDictionary[valuePair.Key], valuePair.Value);
                    }
                }
                documentProperties.Tags.TagValueStore.Assign(blueprint.Tags.TagValueStore);
                documentProperties.Volume = blueprint.Volume;
                return documentProperties;
            }
        }

        /// <summary>
        /// Proxy snapshot type for this designer; both construction and CreateProcessProxy forward
        /// unchanged to ProcessRemovedUndoData.
        /// </summary>
        private class ProcessProxyUndoData : ProcessListDesigner.ProcessRemovedUndoData
        {
            public ProcessProxyUndoData(Type type, string key, string name, int index, ProcessList parent, Dictionary<string, object> properties, List<ProcessListDesigner.ProcessRemovedUndoData> localProcesses, bool isTemporary)
                : base(type, key, name, index, parent, properties, localProcesses, isTemporary)
            { }

            public static ProcessProxy CreateProcessProxy(ProcessProxyUndoData data)
            {
                return ProcessListDesigner.ProcessRemovedUndoData.CreateProcessProxy(data);
            }
        }

        private class RevisionProcessUndoData : ProcessListDesigner.ProcessRemovedUndoData
        {
            /// <summary>
            /// Revision processes are stored with no parent list, an empty list of local processes
            /// and a temporary flag of false.
            /// </summary>
            public RevisionProcessUndoData(Type type, string key, string name, int index, Dictionary<string, object> properties)
                : base(type, key, name, index, null, properties, new List<ProcessListDesigner.ProcessRemovedUndoData>(), false) { }

            /// <summary>
            /// Creates the process through its type's parameterless constructor; if creation or the
            /// cast fails, null is returned and CreateDocumentClass skips it. Key, name and then
            /// each stored property are applied in dictionary order.
            /// </summary>
            public static RevisionProcess CreateRevisionProcess(RevisionProcessUndoData data)
            {
                RevisionProcess process = null;
                try
                {
                    process = (RevisionProcess)Activator.CreateInstance(data.Type);
                }
                catch
                {
                    return null;
                }
                process.Key = data.Key;
                process.Name = data.Name;
                foreach (KeyValuePair<string, object> pair in data.Properties)
                {
                    process.SetProperty(pair.Key, pair.Value);
                }
                return process;
            }
        }
    }
}
