using System;
using System.Security.Principal;

namespace MileVia.Security.Principal
{
    /// <summary>
    /// An identity known to the repository: a security identifier (<see cref="LFSecurityIdentifier"/>)
    /// or an account name (<see cref="LFNTAccount"/>). Unlike <see cref="IdentityReference"/> its
    /// security identifiers are not limited to Windows ones (repository trustees have their own).
    /// </summary>
    [Serializable]
    public abstract class LFIdentityReference : IEquatable<LFIdentityReference>
    {
        /// <summary>The string form: an SDDL SID string, or a "domain\name" account name.</summary>
        public abstract string Value { get; }

        /// <summary>Whether <see cref="Translate"/> can give an identity of the type.</summary>
        public abstract bool IsValidTargetType(Type targetType);

        /// <summary>Translates to another repository identity type (LFSecurityIdentifier or LFNTAccount).</summary>
        public abstract LFIdentityReference Translate(Type targetType);

        /// <summary>The security identifier of this identity.</summary>
        public LFSecurityIdentifier LFToSecurityIdentifier()
        {
            return (LFSecurityIdentifier)Translate(typeof(LFSecurityIdentifier));
        }

        /// <summary>The same identity as a framework <see cref="IdentityReference"/>.</summary>
        public abstract IdentityReference ConvertToIdentityReference();

        /// <summary>Wraps a framework identity (SecurityIdentifier or NTAccount).</summary>
        public static LFIdentityReference ConvertToLFIdentityReference(IdentityReference identity)
        {
            if (identity == null)
                return null;
            SecurityIdentifier sid = identity as SecurityIdentifier;
            if (sid != null)
                return LFSecurityIdentifier.ToLFSid(sid);
            NTAccount account = identity as NTAccount;
            if (account != null)
                return new LFNTAccount(account.Value);
            throw new ArgumentException("Unsupported identity type " + identity.GetType().Name + ".", "identity");
        }

        /// <summary>Unwraps to a framework identity.</summary>
        public static IdentityReference ConvertToIdentityReference(LFIdentityReference identity)
        {
            return identity == null ? null : identity.ConvertToIdentityReference();
        }

        public bool Equals(LFIdentityReference other)
        {
            return !ReferenceEquals(other, null) && other.GetType() == GetType()
                && string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LFIdentityReference);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Value);
        }

        public override string ToString()
        {
            return Value;
        }

        public static bool operator ==(LFIdentityReference left, LFIdentityReference right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(LFIdentityReference left, LFIdentityReference right)
        {
            return !(left == right);
        }
    }

    /// <summary>
    /// An account by name ("domain\name"). Translating it to a SID asks the operating system.
    /// </summary>
    [Serializable]
    public sealed class LFNTAccount : LFIdentityReference
    {
        private readonly string name;

        public LFNTAccount(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            this.name = name;
        }

        public LFNTAccount(string domainName, string accountName)
            : this(string.IsNullOrEmpty(domainName) ? accountName : domainName + "\\" + accountName)
        {
        }

        public override string Value
        {
            get { return name; }
        }

        public override bool IsValidTargetType(Type targetType)
        {
            return targetType == typeof(LFNTAccount) || targetType == typeof(LFSecurityIdentifier);
        }

        /// <summary>The account itself, or its security identifier as the operating system knows it.</summary>
        public override LFIdentityReference Translate(Type targetType)
        {
            if (targetType == typeof(LFNTAccount) || targetType == typeof(LFIdentityReference))
                return this;
            if (targetType == typeof(LFSecurityIdentifier))
                return LFSecurityIdentifier.ToLFSid((SecurityIdentifier)new NTAccount(name).Translate(typeof(SecurityIdentifier)));
            throw new ArgumentException("Unsupported target type.", "targetType");
        }

        public override IdentityReference ConvertToIdentityReference()
        {
            return new NTAccount(name);
        }
    }
}
