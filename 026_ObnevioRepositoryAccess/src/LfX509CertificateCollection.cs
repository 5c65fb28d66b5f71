/*
 * Typed list of LfX509Certificate over CollectionBase; the indexer casts stored items back, and
 * Add appends without checks.
 */
using System.Collections;

namespace Obnevio.RepositoryAccess
{
    public class LfX509CertificateCollection : CollectionBase
    {
        public LfX509Certificate this[int index]
        {
            get { return (LfX509Certificate)InnerList[index]; }
        }

        public void Add(LfX509Certificate certificate)
        {
            InnerList.Add(certificate);
        }
    }
}
