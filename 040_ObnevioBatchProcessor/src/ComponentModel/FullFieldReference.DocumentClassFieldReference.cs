namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents a metadata field that is referenced by ID and name.
    /// </summary>
    public sealed class DocumentClassFieldReference : FullFieldReference
    {
        /// <summary>
        /// Constructs a new instance of <see cref="DocumentClassFieldReference"/>.
        /// </summary>
        public DocumentClassFieldReference() { }

        /// <summary>
        /// Constructs a new instance of <see cref="DocumentClassFieldReference"/>.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldId"></param>
        /// <param name="fieldRank"></param>
        public DocumentClassFieldReference(string fieldName, int fieldId, int fieldRank) :
            base(fieldName, fieldId, fieldRank)
        { }

        /// <summary>
        /// Matches by id instead of by name, unlike the base class.
        /// </summary>
        public override bool IsReferenceTo(Obnevio.BatchProcessor.ComponentModel.FieldProperties fieldProperties)
        {
            return fieldProperties.Id == ReferencedId;
        }
    }
}
