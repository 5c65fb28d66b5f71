using MileVia.Security.Principal;
using System;
using System.IO;
using System.Management;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess.Admin
{
    [Serializable]
    public class ObnevioNamedUser
    {
        private NamedUserStatus status;

        /// <summary>
        /// The account name of the User&apos;s Active Directory login.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The SID of the Obnevio named user.
        /// </summary>
        public LFSecurityIdentifier Sid
        {
            get;
            set;
        }

        /// <summary>
        /// The status defines the privileges the named user has.
        /// </summary>
        public NamedUserStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the repository that the named user can access.
        /// All repositories on the server can be treated together by leaving the repository name empty.
        /// Do not mix NamedUser entries with different repository names.
        /// If a NamedUser entry is made for a specific repository, the user can only access that repository.
        /// </summary>
        public string RepositoryName
        {
            get;
            set;
        }

        /// <summary>
        /// The license name that will be consumed for this specific named user. 
        /// If set empty, the default named user license will be consumed.
        /// This member only applies to http request protocol.
        /// </summary>
        public string NamedUserLicenseName
        {
            get;
            internal set;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ObnevioNamedUser))
                return false;

            return this == (ObnevioNamedUser)obj;
        }

        /// <summary>
        /// The hash mixes the same three fields that == compares, so equal users always hash alike;
        /// Name and NamedUserLicenseName take no part in either.
        /// </summary>
        public override int GetHashCode()
        {
            int code = 0;

            if (Sid != null)
            {
                code ^= Sid.GetHashCode();
            }

            // Shifting each field's hash by a different amount keeps equal values in different
            // fields from cancelling each other under XOR.
            code ^= this.Status.GetHashCode() << 4;
            // A null RepositoryName hashes as an empty string, though == still tells null and
            // empty apart.
            code ^= (this.RepositoryName ?? "").GetHashCode() << 12;

            return code;
        }

        public bool Equals(ObnevioNamedUser other)
        {
            return this == other;
        }

        /// <summary>
        /// Two users are equal when Sid, RepositoryName and Status all match; two nulls are equal,
        /// and null never equals an instance.
        /// </summary>
        public static bool operator ==(ObnevioNamedUser lhs, ObnevioNamedUser rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
                return true;

            if (lhs is null || rhs is null)
                return false;

            // The repository names are compared case-sensitively here, while lookups in the
            // database ignore case.
            return lhs.Sid == rhs.Sid && lhs.RepositoryName == rhs.RepositoryName && lhs.Status == rhs.Status;
        }

        public static bool operator !=(ObnevioNamedUser lhs, ObnevioNamedUser rhs)
        {
            return !(lhs == rhs);
        }
    }
}
