// The entry, page, electronic-file and annotation properties that the VolumeMaker of
// Obnevio.DocumentServices writes into a volume.
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Properties that every folder and document of a volume has.</summary>
    public class CommonEntryProperties
    {
        public string Name { get; set; }
        public string Comment { get; set; }
        public DateTime CreationTimeUtc { get; set; } = DateTime.UtcNow;
        public DateTime LastModifiedTimeUtc { get; set; } = DateTime.UtcNow;
        public SecurityIdentifier Creator { get; set; }
        public LfColor? Color { get; set; }
    }

    /// <summary>Optional properties of a volume entry: template, field values, tags and language.</summary>
    public class OptionalEntryProperties
    {
        public string Template { get; set; }
        public FieldValueCollection Fields { get; set; }
        public IDictionary<int, string> Tags { get; set; }
        public string Language { get; set; }
    }

    /// <summary>Optional properties of an annotation written into a volume.</summary>
    public class OptionalAnnotationProperties
    {
        public DateTime CreationTimeUtc { get; set; } = DateTime.UtcNow;
        public DateTime LastModifiedTimeUtc { get; set; } = DateTime.UtcNow;
        public object Creator { get; set; }
    }

    /// <summary>The parts and image attributes of a page written into a volume.</summary>
    public class PageAttributes
    {
        public bool HasImage { get; set; }
        public bool HasText { get; set; }
        public bool HasWordLocations { get; set; }
        public bool HasThumbnail { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public int ImageXResolution { get; set; }
        public int ImageYResolution { get; set; }
        public int ImageDepth { get; set; }
        public PageRotation Rotation { get; set; }
    }

    /// <summary>The content type and extension of a document's electronic file.</summary>
    public class ElecDocumentAttributes
    {
        public string MimeType { get; set; }
        public string Extension { get; set; }
    }
}
