/*
 * Abstract HashAlgorithm base with a protected constructor; MD4Managed derives from it.
 */
using System.Security.Cryptography;

namespace Obnevio.RepositoryAccess
{
    internal abstract class MD4 : HashAlgorithm
    {
        protected MD4()
        {
        }
    }
}
