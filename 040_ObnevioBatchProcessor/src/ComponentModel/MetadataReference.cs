/*
 * Tag references that decide by different rules whether they point at a given tag. The full
 * reference matches by name, ignoring case. The document class variant matches by id. The legacy
 * variant matches by name like the full one but reports the ByName reference type.
 */
using System;
using Obnevio.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents a full reference to metadata.
    /// </summary>
    public class FullTagReference : TagReference
    {
        private string tagName;

        public FullTagReference()
            : base()
        {
        }

        public FullTagReference(string tagName, int tagId, int tagRank)
        {
            this.tagName = tagName;
            this.ReferencedId = tagId;
        }

        public FullTagReference(TagProperties tag, int tagRank)
            : this(tag.Name, tag.Id, tagRank)
        {
        }

        public string TagName
        {
            get { return tagName; }
        }

        public override MetadataReferenceType ReferenceType
        {
            get { return MetadataReferenceType.Full; }
        }

        /// <summary>
        /// Names compare under the invariant culture ignoring case, so a stored Invoice matches a
        /// tag named INVOICE whatever its id.
        /// </summary>
        public override bool IsReferenceTo(TagProperties tagProperties)
        {
            return string.Equals(tagName, tagProperties.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// This overrides the base type's hook; it replaces the name that IsReferenceTo compares.
        /// </summary>
        protected override void OnAssignTagName(string tagName)
        {
            this.tagName = tagName;
        }
    }

    /// <summary>
    /// Represents a reference to a document class by Id only.
    /// </summary>
    public sealed class DocumentClassTagReference : FullTagReference
    {
        public DocumentClassTagReference() { }

        public DocumentClassTagReference(string tagName, int tagId, int tagRank)
            : base(tagName, tagId, tagRank)
        {
        }

        /// <summary>
        /// Matching is by id only: a tag with id 7 still matches after it is renamed, and the
        /// stored name is ignored.
        /// </summary>
        public override bool IsReferenceTo(TagProperties tagProperties)
        {
            return tagProperties.Id == this.ReferencedId;
        }
    }

    /// <summary>
    /// Represents a reference to a tag created before tags were full referenced.
    /// </summary>
    public sealed class LegacyTagReference : FullTagReference
    {
        /// <summary>
        /// The id is fixed at -1; matching still goes through the inherited name comparison.
        /// </summary>
        public LegacyTagReference(string tagName, int tagRank)
            : base(tagName, -1, tagRank)
        {
        }

        public override MetadataReferenceType ReferenceType
        {
            get { return MetadataReferenceType.ByName; }
        }
    }
}
