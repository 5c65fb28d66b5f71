/*
 * Forwards entry-link-type operations to the static EntryLinkType class behind
 * IEntryLinkTypeFactory, passing the session through. Create hands over IEntryLinkTypeInfo as is,
 * but Update casts it to EntryLinkTypeInfo, so only Update fails with InvalidCastException on
 * another implementation. The class keeps no fields.
 */
namespace Obnevio.RepositoryAccess
{
    using System.Collections.Generic;

    public class EntryLinkTypeFactory : IEntryLinkTypeFactory
    {
        /// <inheritdoc/>
        public IEntryLinkTypeInfo Create(IEntryLinkTypeInfo info, bool autoRename, ISession session)
        {
            return EntryLinkType.Create(info, autoRename, session);
        }

        /// <inheritdoc/>
        public void Delete(int linkTypeId, ISession session)
        {
            EntryLinkType.Delete(linkTypeId, session);
        }

        /// <inheritdoc/>
        public IEntryLinkTypeInfoReader EnumAll(ISession session)
        {
            return EntryLinkType.EnumAll(session);
        }

        /// <summary>
        /// Returns EntryLinkType's List&lt;PropResponse&gt; as is, so changes the caller makes land
        /// in that same list object.
        /// </summary>
        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            return EntryLinkType.GetExtendedProperties(session);
        }

        /// <summary>
        /// propertyNames is a list of PropValue, not of strings as in GetProperties.
        /// </summary>
        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            return EntryLinkType.GetExtendedProperties(propertyNames, session);
        }

        /// <inheritdoc/>
        public IEntryLinkTypeInfo GetInfo(int linkTypeId, ISession session)
        {
            return EntryLinkType.GetInfo(linkTypeId, session);
        }

        /// <inheritdoc/>
        public Dictionary<string, string> GetProperties(int linkTypeId, ISession session)
        {
            return EntryLinkType.GetProperties(linkTypeId, session);
        }

        /// <inheritdoc/>
        public Dictionary<string, string> GetProperties(int linkTypeId, IList<string> propertyNames, ISession session)
        {
            return EntryLinkType.GetProperties(linkTypeId, propertyNames, session);
        }

        /// <inheritdoc/>
        public void SetProperties(int linkTypeId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            // toSet and toRemove are forwarded together in one EntryLinkType call.
            EntryLinkType.SetProperties(linkTypeId, toSet, toRemove, session);
        }

        /// <inheritdoc/>
        public void Update(int linkTypeId, IEntryLinkTypeInfo info, ISession session)
        {
            // The cast to EntryLinkTypeInfo throws for any other implementation, and null passes
            // through.
            EntryLinkType.Update(linkTypeId, (EntryLinkTypeInfo)info, session);
        }
    }
}
