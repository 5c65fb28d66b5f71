/*
 * Abstract HashAlgorithm base with only a protected constructor; subclasses supply the hashing.
 */
using System.Security.Cryptography;

namespace Obnevio.RepositoryAccess
{
    internal abstract class MD2 : HashAlgorithm
    {
        protected MD2()
        {
        }
    }
}
