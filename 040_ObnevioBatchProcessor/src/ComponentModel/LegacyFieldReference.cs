using Obnevio.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public sealed class LegacyFieldReference : FullFieldReference
    {
        /// <summary>
        /// Constructs a new instance of <see cref="LegacyFieldReference"/>.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldRank"></param>
        public LegacyFieldReference(string fieldName, int fieldRank) : base(fieldName, -1, fieldRank) { }

        /// <summary>
        /// Built with id -1, so it has to be resolved by name, as the ByName type says.
        /// </summary>
        public override MetadataReferenceType ReferenceType
        {
            get { return MetadataReferenceType.ByName; }
        }
    }
}
