using System;
using System.Collections.Generic;
using System.Globalization;

using Obnevio.HttpClient;
using Obnevio.HttpClient.Protocol;


namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a mapping between an external template name and a new template name.
    /// </summary>
    /// <remarks>
    /// The result of the attach operation is affected by <see cref="VolumeAttachSettings.TemplateMappings"/> within a <see cref="VolumeAttachSettings"/>.
    /// </remarks>
    [Serializable]
    public struct TemplateMapping
    {
        /// <summary>
        /// Both fields stay null only for a default-constructed struct; the constructor never lets
        /// either be null or empty.
        /// </summary>
        private string externalName;
        private string newName;
        /// <summary>
        /// The name of the template/document type.
        /// </summary>
        public string ExternalName { get { return externalName; } }
        /// <summary>
        /// The new name of the template/document type.
        /// </summary>
        public string NewName { get { return newName; } }

        /// <summary>
        /// Constructor for a TemplateMapping.
        /// </summary>
        /// <param name="externalName">The name of the template/document type in the external file</param>
        /// <param name="newName">The new name of the template/document type</param>
        /// <exception cref="ArgumentException" />
        public TemplateMapping(string externalName, string newName)
        {
            // Empty is rejected as well as null, so a mapping always names a real template on both
            // sides.
            if (string.IsNullOrEmpty(externalName))
                throw new ArgumentException("External name cannot be null or empty.", "externalName");
            if (string.IsNullOrEmpty(newName))
                throw new ArgumentException("New name cannot be null or empty.", "newName");

            this.externalName = externalName;
            this.newName = newName;
        }

        /// <summary/>
        public bool Equals(TemplateMapping other)
        {
            // Equality is ordinal and case-sensitive on both names, so "Invoice" and "invoice" are
            // different mappings.
            return this == other;
        }
        /// <summary/>
        public override bool Equals(object obj)
        {
            if (!(obj is TemplateMapping))
                return false;
            return this == (TemplateMapping)obj;
        }
        /// <summary/>
        public override int GetHashCode()
        {
            // This throws NullReferenceException for default(TemplateMapping), whose fields are
            // null. XOR also gives the same hash when the two names are swapped, and 0 when they
            // are equal, though equality still tells those cases apart.
            return externalName.GetHashCode() ^ newName.GetHashCode();
        }
        /// <summary/>
        public override string ToString()
        {
            // Invariant formatting keeps the output the same under every thread culture, for
            // example "[Old]->[New]".
            return string.Format(CultureInfo.InvariantCulture, "[{0}]->[{1}]", externalName, newName);
        }
        /// <summary/>
        public static bool operator ==(TemplateMapping x, TemplateMapping y)
        {
            // The string == operator compares by value, so two mappings built separately from
            // equal strings are equal.
            return x.externalName == y.externalName && x.newName == y.newName;
        }
        /// <summary/>
        public static bool operator !=(TemplateMapping x, TemplateMapping y)
        {
            return x.externalName != y.externalName || x.newName != y.newName;
        }
    }

    /// <summary>
    /// Defines a read-only collection of TemplateMapping objects.
    /// </summary>
    [Serializable]
    public sealed class TemplateMappingCollection : System.Collections.ObjectModel.ReadOnlyCollection<TemplateMapping>
    {
        /// <summary>
        /// Wraps the caller's list without copying, so the collection shows later changes to that
        /// list.
        /// </summary>
        internal TemplateMappingCollection(List<TemplateMapping> mapping)
            : base(mapping)
        {
        }
    }

    /// <summary>
    /// Represents a mapping between an external template and its field, and a new field name.
    /// </summary>
    /// <remarks>
    /// The result of the attach operation is affected by <see cref="VolumeAttachSettings.FieldMappings"/> in a <see cref="VolumeAttachSettings"/>.
    /// </remarks>
    [Serializable]
    public struct FieldMapping
    {
        /// <summary>
        /// Unlike the other two names, this one may be empty; the constructor turns null into "" so
        /// comparisons and hashing do not have to handle null.
        /// </summary>
        private string externalTemplateName;
        private string externalFieldName;
        private string newFieldName;
        /// <summary>
        /// The name of the template/document type of the field.
        /// Can be empty to indicate a metadata field unassigned to a template.
        /// </summary>
        public string ExternalTemplateName { get { return externalTemplateName; } }
        /// <summary>
        /// The name of the field being mapped.
        /// </summary>
        public string ExternalFieldName { get { return externalFieldName; } }
        /// <summary>
        /// The new name of the field.
        /// </summary>
        public string NewFieldName { get { return newFieldName; } }

        /// <summary>
        /// Constructor for FieldMapping.
        /// </summary>
        /// <param name="externalTemplateName">The name of the template/document type of the external field. Can be empty to indicate a metadata field unassigned to a template.</param>
        /// <param name="externalFieldName">The name of the field being mapped.</param>
        /// <param name="newFieldName">The new name of the field.</param>
        /// <exception cref="ArgumentException" />
        public FieldMapping(string externalTemplateName, string externalFieldName, string newFieldName)
        {
            if (string.IsNullOrEmpty(externalFieldName))
                throw new ArgumentException("External field name cannot be null or empty.", "externalFieldName");
            if (string.IsNullOrEmpty(newFieldName))
                throw new ArgumentException("New field name cannot be null or empty.", "newFieldName");

            // Turning null into "" makes (null, "F", "G") equal to ("", "F", "G"), and keeps
            // GetHashCode from throwing on constructed values.
            this.externalTemplateName = (externalTemplateName == null) ? "" : externalTemplateName;
            this.externalFieldName = externalFieldName;
            this.newFieldName = newFieldName;
        }

        /// <summary/>
        public bool Equals(FieldMapping other)
        {
            return this == other;
        }
        /// <summary/>
        public override bool Equals(object obj)
        {
            if (!(obj is FieldMapping))
                return false;
            return this == (FieldMapping)obj;
        }
        /// <summary/>
        public override int GetHashCode()
        {
            // The hash throws for default(FieldMapping), whose fields are null; a constructed
            // value always has all three set.
            return externalTemplateName.GetHashCode() ^ externalFieldName.GetHashCode() ^ newFieldName.GetHashCode();
        }
        /// <summary/>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}]:[{1}]->[{2}]", externalTemplateName, externalFieldName, newFieldName);
        }
        /// <summary/>
        public static bool operator ==(FieldMapping x, FieldMapping y)
        {
            // All three names must match by ordinal comparison; the template name "" only equals
            // "".
            return x.externalTemplateName == y.externalTemplateName && x.externalFieldName == y.externalFieldName && x.newFieldName == y.newFieldName;
        }
        /// <summary/>
        public static bool operator !=(FieldMapping x, FieldMapping y)
        {
            return x.externalTemplateName != y.externalTemplateName || x.externalFieldName != y.externalFieldName || x.newFieldName != y.newFieldName;
        }
    }

    /// <summary>
    /// Defines a read-only collection of FieldMapping objects.
    /// </summary>
    [Serializable]
    public sealed class FieldMappingCollection : System.Collections.ObjectModel.ReadOnlyCollection<FieldMapping>
    {
        /// <summary>
        /// Wraps the caller's list without copying, so the view stays in step with later changes to
        /// it.
        /// </summary>
        internal FieldMappingCollection(List<FieldMapping> mapping)
            : base(mapping)
        {
        }
    }
    
    /// <summary>
    /// Defines settings for attaching to an external repository volume.
    /// </summary>
    [Serializable]
    public sealed class VolumeAttachSettings
    {
        private string externalPath;
        /// <summary>
        /// Defaults to the repository root; the setter rejects empty values, so this property is
        /// never empty.
        /// </summary>
        private string importPath = "\\";
        private string fixedPath;
        private string removablePath;
        /// <summary>
        /// Images, text and electronic documents all start as fixed; each setter changes only its
        /// own flag.
        /// </summary>
        private bool imageFixed = true, textFixed = true, edocFixed = true;
        /// <summary>
        /// -1 stands for no limit; the setter rejects anything below -1, and 0 is allowed.
        /// </summary>
        private long maxSize = -1;
        /// <summary>
        /// Both strategies start at the enum's zero value; the docs name Fail and New as the
        /// defaults, which depends on how those enums are numbered.
        /// </summary>
        private DocumentConflictStrategy onDocConflict;
        private FolderConflictStrategy onFolderConflict;
        private IndexOption indexOption;
        private List<TemplateMapping> templateMap = new List<TemplateMapping>();
        private List<FieldMapping> fieldMap = new List<FieldMapping>();

        /// <summary>
        /// Gets or sets the path to the headers and metadata/s-files of the external volume.
        /// The path must be relative to <see cref="IEngine.ServerMachineName"/>.
        /// </summary>
        /// <exception cref="ArgumentException" />
        public string ExternalPath
        {
            get { return externalPath; }
            set
            {
                // Null and empty are both rejected, but the field stays null until it is first
                // set.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("ExternalPath cannot be the empty string.", "value");
                externalPath = value;
            }
        }
        /// <summary>
        /// Gets or sets the destination path in the repository where the database contents of the volume will be saved.
        /// If <see cref="ImportPath"/> is an empty string or not set, the destination path will be root folder, '\'.
        /// </summary>
        /// <exception cref="ArgumentException" />
        public string ImportPath
        {
            get { return importPath; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("ImportPath cannot be the empty string.", "value");
                importPath = value;
            }
        }
        /// <summary>
        /// Gets or sets the fixed path for the image files of the external volume.
        /// <see cref="IsImageFixed" /> must be true to use this path.
        /// The path must be relative to <see cref="IEngine.ServerMachineName"/>.
        /// </summary>
        public string FixedPath
        {
            get { return fixedPath; }
            set { fixedPath = value; }
        }
        /// <summary>
        /// Gets or sets the password for the external volume being attached to.
        /// Default value is NULL.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets whether or not to enter all metadata, including metadata
        /// in documents that are not enterprise.
        /// Default value is false.
        /// </summary>
        public bool IncludeAllMetaData { get; set; }

        /// <summary>
        /// Gets or sets whether or not to force the template names to match.
        /// Default value is false.
        /// </summary>
        public bool TemplateNamesMustMatch { get; set; }

        /// <summary>
        /// Gets or sets the fallback path for the removable image files of the external volume.
        /// If the location stored inside the image metadata is not available (ex: removable media),
        /// the paths here will be used as failover.
        /// The path must be relative to <see cref="IEngine.ServerMachineName"/>.
        /// </summary>
        public string RemovablePath
        {
            get { return removablePath; }
            set { removablePath = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the image files in the external volume are fixed.
        /// Default value is true.
        /// </summary>
        public bool IsImageFixed
        {
            get { return imageFixed; }
            set { imageFixed = value; }
        }
        /// <summary>
        /// Gets or sets whether or not the image files in the external volume are read-only.
        /// Attaching to a read-only volume will lock all the image files, text files, and
        /// electronic documents in the attached volume.
        /// Default value is false.
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Gets or sets whether or not the image files in the external volume are write-once.
        /// </summary>
        public bool IsWriteOnce { get; set; }
        /// <summary>
        /// Gets or sets whether or not all the text files in the external volume are fixed.
        /// </summary>
        public bool IsTextFixed
        {
            get { return textFixed; }
            set { textFixed = value; }
        }
        /// <summary>
        /// Gets or sets whether or not all the electronic document files in the external volume are fixed.
        /// </summary>
        public bool IsEDocFixed
        {
            get { return edocFixed; }
            set { edocFixed = value; }
        }
        /// <summary>
        /// Gets or sets the max size that the volume can grow to.
        /// Default is -1 for no limit.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException" />
        public long MaximumSize
        {
            get { return maxSize; }
            set
            {
                // Only -1 and non-negative values are allowed, so -1 is the one sentinel value.
                if (value < -1)
                    throw new ArgumentOutOfRangeException("value");
                maxSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the strategy to use when a document with the same metadata exists
        /// on attach.
        /// Default is <see cref="Obnevio.RepositoryAccess.DocumentConflictStrategy.Fail"/>.
        /// </summary>
        public DocumentConflictStrategy OnDocumentConflict
        {
            get { return onDocConflict; }
            set { onDocConflict = value; }
        }
        /// <summary>
        /// Gets or sets the strategy to use when a folder with the same metadata exists
        /// on attach.
        /// The Fail option is not valid for a folder conflict.
        /// Default is <see cref="Obnevio.RepositoryAccess.FolderConflictStrategy.New"/>.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException" />
        public FolderConflictStrategy OnFolderConflict
        {
            get { return onFolderConflict; }
            set
            {
                // Fail is refused only through this setter; the field's starting zero value is not
                // checked here.
                if (value == FolderConflictStrategy.Fail)
                    throw new ArgumentOutOfRangeException();
                onFolderConflict = value;
            }
        }
        /// <summary>
        /// Gets or sets the index option when attaching to the external volume.
        /// </summary>
        public IndexOption IndexOption
        {
            get { return indexOption; }
            set { indexOption = value; }
        }

        /// <summary>
        /// Gets a collection of external template name mappings.
        /// </summary>
        public TemplateMappingCollection TemplateMappings
        {
            // Returns a fresh read-only view over the live list; it is not a copy, so later Add
            // and Remove calls show through it.
            get { return new TemplateMappingCollection(templateMap); }
        }
        /// <summary>
        /// Gets a collection of external field name mappings.
        /// </summary>
        public FieldMappingCollection FieldMappings
        {
            get { return new FieldMappingCollection(fieldMap); }
        }

        /// <summary>
        /// Adds a template name mapping. The result of the attach
        /// operation is affected by TemplateMapping Add
        /// and Remove functions.
        /// </summary>
        /// <param name="mapping">the TemplateMapping object mapping an external template name to a new template name</param>
        public void AddTemplateMapping(TemplateMapping mapping)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The external name is the key: a second mapping for the same name replaces the first,
            // keeping its position instead of adding a duplicate.
            for (int i = 0; i < templateMap.Count; i++)
            {
                if (templateMap[i].ExternalName == mapping.ExternalName)
                {
                    templateMap[i] = mapping;
                    return;
                }
            }
            templateMap.Add(mapping);
        }

        /// <summary>
        /// Removes a template name mapping. The result of the attach
        /// operation is affected by TemplateMapping Add
        /// and Remove functions.
        /// </summary>
        /// <param name="externalName">the name of the template in the external file</param>
        /// <returns>true if the mapping was removed, false if the external name was not found</returns>
        public bool RemoveTemplateMapping(string externalName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Null is treated as "", which can never match, because TemplateMapping rejects empty
            // external names.
            if (externalName == null)
                externalName = "";
            for (int i = 0; i < templateMap.Count; i++)
            {
                if (templateMap[i].ExternalName == externalName)
                {
                    templateMap.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a field name mapping. The result of the attach
        /// operation is affected by FieldMapping Add
        /// and Remove functions.
        /// </summary>
        /// <param name="mapping">the FieldMapping object mapping an external field name to a new field name</param>
        public void AddFieldMapping(FieldMapping mapping)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The key is the pair of template name and field name, so the same field name under
            // another template is a separate entry.
            for (int i = 0; i < fieldMap.Count; i++)
            {
                if (fieldMap[i].ExternalTemplateName == mapping.ExternalTemplateName)
                {
                    if (fieldMap[i].ExternalFieldName == mapping.ExternalFieldName)
                    {
                        fieldMap[i] = mapping;
                        return;
                    }
                }
            }
            fieldMap.Add(mapping);
        }

        /// <summary>
        /// Removes a field name mapping. The result of the attach
        /// operation is affected by FieldMapping Add
        /// and Remove functions.
        /// </summary>
        /// <param name="externalTemplateName">the name of the template in the external file</param>
        /// <param name="externalFieldName">the name of the field in the external file</param>
        /// <returns>true if the mapping was removed, false if the mapping was not found</returns>
        /// <exception cref="ArgumentNullException" />
        public bool RemoveFieldMapping(string externalTemplateName, string externalFieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Unlike RemoveTemplateMapping, null throws here rather than being treated as "". Use
            // "" to remove a mapping that has no template.
            if (externalTemplateName == null)
                throw new ArgumentNullException("externalTemplateName");
            if (externalFieldName == null)
                throw new ArgumentNullException("externalFieldName");

            // Only the first match is removed; AddFieldMapping keeps the pair keys unique, so
            // there is at most one.
            for (int i = 0; i < fieldMap.Count; i++)
            {
                if (fieldMap[i].ExternalTemplateName == externalTemplateName)
                {
                    if (fieldMap[i].ExternalFieldName == externalFieldName)
                    {
                        fieldMap.RemoveAt(i);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
