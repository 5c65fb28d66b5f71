using System.Collections;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The EntryLinkTypeFactory is used to get EntryLinkTypeInfo objects in a lightweight manner, and to
    /// enumerate all entry link types.
    /// </summary>
    public interface IEntryLinkTypeFactory
    {
        /// <summary>
        /// Returns the created type. autoRename is the same kind of flag IFieldFactory.Create
        /// takes.
        /// </summary>
        IEntryLinkTypeInfo Create(IEntryLinkTypeInfo info, bool autoRename, ISession session);

        void Delete(int linkTypeId, ISession session);

        /// <summary>
        /// Returns a reader rather than a materialised list.
        /// </summary>
        IEntryLinkTypeInfoReader EnumAll(ISession session);

        /// <summary>
        /// Takes no link type ID, unlike GetProperties, so its results are not tied to one link
        /// type.
        /// </summary>
        System.Collections.Generic.List<PropResponse> GetExtendedProperties(System.Collections.Generic.IList<PropValue> propertyNames, ISession session);

        System.Collections.Generic.List<PropResponse> GetExtendedProperties(ISession session);

        IEntryLinkTypeInfo GetInfo(int linkTypeId, ISession session);

        System.Collections.Generic.Dictionary<string, string> GetProperties(int linkTypeId, System.Collections.Generic.IList<string> propertyNames, ISession session);

        System.Collections.Generic.Dictionary<string, string> GetProperties(int linkTypeId, ISession session);

        /// <summary>
        /// Additions and removals go in one call, as in IEntryLinkFactory.SetProperties.
        /// </summary>
        void SetProperties(int linkTypeId, System.Collections.Generic.IDictionary<string, string> toSet, System.Collections.Generic.IList<string> toRemove, ISession session);

        /// <summary>
        /// The ID is passed separately from info, so the type updated is the one linkTypeId names.
        /// </summary>
        void Update(int linkTypeId, IEntryLinkTypeInfo info, ISession session);
    }

    /// <summary>
    /// Entry link types are used to identify the purpose of entry links.
    /// <para />
    /// IEntryLinkTypeInfo provides methods to work with entry link types, to enable creating, reading, updating, and deleting entry link types and their properties.
    /// For information about entry links and entry link types, please see the View Additional Information section of the Obnevio Client Reference guide.
    /// </summary>
    public interface IEntryLinkTypeInfo : IObnevioObject
    {

        /// <summary>
        /// Description and both labels are settable. Id is read-only.
        /// </summary>
        string Description { get; set; }

        int Id { get; }

        string SourceLabel { get; set; }

        string TargetLabel { get; set; }

        void Delete();
    }
}
