/*
 * Abstract HashAlgorithm base with only a protected constructor; subclasses supply the hashing.
 */
using System.Security.Cryptography;

namespace Obnevio.RepositoryAccess
{
    internal abstract class MD5 : HashAlgorithm
    {
        protected MD5()
        {
        }
    }
}
