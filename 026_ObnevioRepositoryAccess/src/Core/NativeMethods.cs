using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Windows account lookups of the operating system (advapi32), for Windows trustees.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// These are the Windows SID_NAME_USE values. The members count up from 1 in this order, so
        /// none may be inserted or reordered.
        /// </summary>
        internal enum SID_NAME_USE
        {
            User = 1,
            Group,
            Domain,
            Alias,
            WellKnownGroup,
            DeletedAccount,
            Invalid,
            Unknown,
            Computer,
            Label,
        }

        /// <summary>
        /// With SetLastError, Marshal.GetLastWin32Error gives the cause after a false return. cbSid
        /// and cchReferencedDomainName go in as buffer sizes; when a buffer is too small, they come
        /// back as the size needed.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool LookupAccountName(string lpSystemName, string lpAccountName, [Out] byte[] Sid, ref uint cbSid,
            StringBuilder ReferencedDomainName, ref uint cchReferencedDomainName, out SID_NAME_USE peUse);

        /// <summary>
        /// With CharSet.Unicode, cchName and cchReferencedDomainName count characters, not bytes.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool LookupAccountSid(string lpSystemName, [In] byte[] Sid, StringBuilder Name, ref uint cchName,
            StringBuilder ReferencedDomainName, ref uint cchReferencedDomainName, out SID_NAME_USE peUse);
    }
}
