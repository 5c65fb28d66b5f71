/*
 * Wraps a read-only list of trustee identifiers together with a session, so that the recycle bin
 * listing for each entry can be fetched by its position.
 */
using MileVia.Security.Principal;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    public sealed class LFRecycleBinTrusteeCollection : LFSecurityIdentifierCollection
    {
        private ISession mySession;

        internal LFRecycleBinTrusteeCollection(IList<LFSecurityIdentifier> sids, ISession session)
            : base(sids)
        {
            this.mySession = session;
        }

        public RecycleBinListing GetRecycleBin(int index)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Sorts entries by Id ascending; the base indexer throws for an index outside the
            // collection.
            return RecycleBin.GetListing(RecycleBinColumn.Id, SortDirection.Ascending, this[index], mySession);
        }
    }
}
