/*
 * Holds a read-only snapshot of one repository entry as values fixed in the constructor: every
 * property has a private setter, and only the constructors assign them. Identity comes from the
 * inherited Id and Name, so ObnevioItem.Equals treats two entries as equal when those two match,
 * whatever their path, repository or flags. The shorter constructor forwards to the full one with
 * an empty repository name.
 */
namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// This class defines an entry item in the repository.
    /// Entry item is a general concept that is the parent class of a volume,
    /// a folder and a document.
    /// This class is an abstraction about volume, folder and document for the Metadata component.
    /// </summary>
    public sealed class ObnevioEntryItem : ObnevioItem
    {
        /// <summary>
        /// Empty when the instance came from the constructor without a repository name; callers
        /// cannot tell that apart from an empty name passed in.
        /// </summary>
        public string RepoName { get; private set; }
        public bool IsWeb { get; private set; }
        /// <summary>
        /// The flags are stored independently; nothing here stops, say, IsFolder and IsRecordSeries
        /// from both being true.
        /// </summary>
        public bool IsRoot { get; private set; }
        public bool IsShortcut { get; private set; }
        public bool IsFolder { get; private set; }
        public bool IsRecordSeries { get; private set; }
        public bool IsRecordFolder { get; private set; }
        public int TemplateColor { get; private set; }
        public int ClassificationLevel { get; private set; }
        public string VolumeName { get; private set; }
        public string Template { get; private set; }
        public string Extension { get; private set; }
        public string Path { get; private set; }
        //  Construtors
        public ObnevioEntryItem(int id,
                                                        string name,
                                                        string path,
                                                        string extension,
                                                        string template,
                                                        bool isWeb,
                                                        bool isRoot,
                                                        bool isShortcut,
                                                        bool isFolder,
                                                        bool isRecordSeries,
                                                        bool isRecordFolder,
                                                        int templateColor,
                                                        int classificationLevel,
                                                        string volumeName) :
            this(string.Empty, id, name, path, extension, template, isWeb, isRoot, isShortcut, isFolder, isRecordSeries, isRecordFolder, templateColor, classificationLevel, volumeName)
        {
        }

        // Construtors
        public ObnevioEntryItem(string repoName,
                                    int id,
                                    string name,
                                    string path,
                                    string extension,
                                    string template,
                                    bool isWeb,
                                    bool isRoot,
                                    bool isShortcut,
                                    bool isFolder,
                                    bool isRecordSeries,
                                    bool isRecordFolder,
                                    int templateColor,
                                    int classificationLevel,
                                    string volumeName)
        {
            // Each property is set once from its matching argument, so the assignment order
            // carries no meaning.
            this.RepoName = repoName;
            // Id and Name overwrite the defaults set by the protected ObnevioItem constructor,
            // which runs first.
            this.Id = id;
            this.Name = name;
            this.Path = path;
            this.IsWeb = isWeb;
            this.IsRoot = isRoot;
            this.IsShortcut = isShortcut;
            this.IsFolder = isFolder;
            this.IsRecordSeries = isRecordSeries;
            this.IsRecordFolder = isRecordFolder;
            this.TemplateColor = templateColor;
            // The classification is stored as a plain int and is meant to match
            // ObnevioClassificationLevel.Level.
            this.ClassificationLevel = classificationLevel;
            // The volume name, extension and template, like the path above, are kept exactly as
            // given, with no trimming or null checks.
            this.VolumeName = volumeName;
            this.Extension = extension;
            this.Template = template;
        }

    }
}
