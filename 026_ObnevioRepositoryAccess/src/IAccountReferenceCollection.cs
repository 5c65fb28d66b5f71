using MileVia.Security.Principal;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// An interface for a collection of account references.
    /// </summary>
    public interface IAccountReferenceCollection : IList<IAccountReference>, IReadOnlyList<IAccountReference>, IList
    {
        /// <summary>
        /// Copies the elements of the collection to an array, 
        /// starting at a particular starting array index.
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the 
        /// elements copied from the collection.</param>
        void CopyTo(IAccountReference[] array);

        /// <summary>
        /// Copies the elements of the collection to an array, 
        /// starting at a particular starting array index.
        /// </summary>
        /// <param name="index">The zero-based index in the source collection at 
        /// which copying begins.</param>
        /// <param name="array">The one-dimensional array that is the destination of the 
        /// elements copied from the collection.</param>
        /// <param name="arrayIndex">The zero-based index in the destination array at 
        /// which copying begins.</param>
        /// <param name="count">The number of elements to copy.</param>
        void CopyTo(int index, IAccountReference[] array, int arrayIndex, int count);
    }

    /// <summary>
    /// Factory for adding Windows Sids to an AccountReferenceCollection
    /// </summary>
    /// <remarks>
    /// Use with AccountReferenceCollection.SetFactory
    /// </remarks>
    public interface IAccountReferenceFactory
    {
        /// <summary>
        /// Determines whether a ObnevioSid is an account, as opposed to an AccessGroupTypeSid or Invalid.
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        bool IsAccountSid(LFSecurityIdentifier sid);

        /// <summary>
        /// Determines if a ObnevioSid refers to an ICL LDAP account.
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        bool IsLdapAccountSid(LFSecurityIdentifier sid);

        /// <summary>
        /// Determines if a ObnevioSid refers to a Windows account
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        bool IsWindowsAccountSid(LFSecurityIdentifier sid);

        /// <summary>
        /// Determines if a ObnevioSid refers to an LFDS account.
        /// </summary>
        /// <param name="sid"></param>
        /// <remarks>
        /// The LFDS account may have AccountType of Account or InMemoryGroup, but to be
        /// considered an LFDS account, it has to have a <see cref="SidAccountType"/> of LFDS.
        /// </remarks>
        /// <returns></returns>
        bool IsLFDSAccountSid(LFSecurityIdentifier sid);
    }
}
