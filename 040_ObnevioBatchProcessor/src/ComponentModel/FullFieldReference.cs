using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents a metadata field that is referenced by ID and name.
    /// </summary>
    public class FullFieldReference : FieldReference
    {
        /// <summary>
        /// The fieldRank argument of the constructors is not stored.
        /// </summary>
        string fieldName;

        /// <summary>
        /// Constructs a new instance of <see cref="FullFieldReference"/>.
        /// </summary>
        public FullFieldReference()
            : base()
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="FullFieldReference"/>.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldId"></param>
        /// <param name="fieldRank"></param>
        public FullFieldReference(string fieldName, int fieldId, int fieldRank)
        {
            this.fieldName = fieldName;
            this.ReferencedId = fieldId;
        }

        /// <summary>
        /// Gets the field's name.
        /// </summary>
        public string FieldName
        {
            get { return fieldName; }
        }

        public override MetadataReferenceType ReferenceType
        {
            get { return MetadataReferenceType.Full; }
        }

        public override bool IsReferenceTo(Obnevio.BatchProcessor.ComponentModel.FieldProperties fieldProperties)
        {
            // Matches by name, ignoring case. fieldProperties must not be null.
            return string.Equals(fieldName, fieldProperties.Name, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
