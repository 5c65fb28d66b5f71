using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;
using System.Text;

namespace MileVia.Security.Principal
{
    /// <summary>
    /// A security identifier in the SDDL form "S-R-A-S1-S2-..." (revision, 48-bit identifier
    /// authority, up to 15 32-bit sub-authorities) and its binary form (revision byte, count byte,
    /// authority as 6 big-endian bytes, sub-authorities as little-endian 32-bit values). Repository
    /// trustees use identifiers of their own authority, so this does not rely on the operating system.
    /// </summary>
    [Serializable]
    public sealed class LFSecurityIdentifier : LFIdentityReference, IComparable<LFSecurityIdentifier>
    {
        /// <summary>Binary length of an identifier with no sub-authority.</summary>
        public static readonly int MinBinaryLength = 8;

        /// <summary>Binary length of an identifier with 15 sub-authorities.</summary>
        public static readonly int MaxBinaryLength = 68;

        private const int MaxSubAuthorities = 15;

        private readonly byte revision;
        private readonly long authority;
        private readonly uint[] subAuthorities;

        /// <summary>Parses the SDDL string form, e.g. "S-1-5-21-1-2-3-500".</summary>
        public LFSecurityIdentifier(string sddlForm)
        {
            if (sddlForm == null)
                throw new ArgumentNullException("sddlForm");
            string[] parts = sddlForm.Trim().Split('-');
            if (parts.Length < 3 || !string.Equals(parts[0], "S", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Value was invalid.", "sddlForm");
            if (parts.Length - 3 > MaxSubAuthorities)
                throw new ArgumentException("Value was invalid.", "sddlForm");
            try
            {
                revision = byte.Parse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture);
                authority = parts[2].StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                    ? long.Parse(parts[2].Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture)
                    : long.Parse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture);
                subAuthorities = new uint[parts.Length - 3];
                for (int i = 0; i < subAuthorities.Length; i++)
                    subAuthorities[i] = uint.Parse(parts[i + 3], NumberStyles.None, CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                throw new ArgumentException("Value was invalid.", "sddlForm", ex);
            }
            catch (OverflowException ex)
            {
                throw new ArgumentException("Value was invalid.", "sddlForm", ex);
            }
            if (revision != 1 || authority < 0 || authority > 0xFFFFFFFFFFFFL)
                throw new ArgumentException("Value was invalid.", "sddlForm");
        }

        /// <summary>Reads the binary form starting at <paramref name="offset"/>.</summary>
        public LFSecurityIdentifier(byte[] binaryForm, int offset)
        {
            if (binaryForm == null)
                throw new ArgumentNullException("binaryForm");
            if (offset < 0 || binaryForm.Length - offset < MinBinaryLength)
                throw new ArgumentOutOfRangeException("offset");
            revision = binaryForm[offset];
            int count = binaryForm[offset + 1];
            if (revision != 1 || count > MaxSubAuthorities)
                throw new ArgumentException("Value was invalid.", "binaryForm");
            if (binaryForm.Length - offset < MinBinaryLength + 4 * count)
                throw new ArgumentOutOfRangeException("binaryForm");
            for (int i = 0; i < 6; i++)
                authority = (authority << 8) | binaryForm[offset + 2 + i];
            subAuthorities = new uint[count];
            for (int i = 0; i < count; i++)
                subAuthorities[i] = BitConverter.ToUInt32(binaryForm, offset + 8 + 4 * i);
        }

        /// <summary>A well-known identifier, as the framework's <see cref="SecurityIdentifier"/> builds it.</summary>
        public LFSecurityIdentifier(WellKnownSidType sidType, SecurityIdentifier domainSid)
            : this(new SecurityIdentifier(sidType, domainSid).Value)
        {
        }

        /// <summary>The SDDL string form.</summary>
        public override string Value
        {
            get
            {
                StringBuilder sb = new StringBuilder("S-");
                sb.Append(revision.ToString(CultureInfo.InvariantCulture)).Append('-');
                sb.Append(authority < 0x100000000L
                    ? authority.ToString(CultureInfo.InvariantCulture)
                    : "0x" + authority.ToString("X12", CultureInfo.InvariantCulture));
                foreach (uint sub in subAuthorities)
                    sb.Append('-').Append(sub.ToString(CultureInfo.InvariantCulture));
                return sb.ToString();
            }
        }

        /// <summary>Length of the binary form in bytes.</summary>
        public int BinaryLength
        {
            get { return MinBinaryLength + 4 * subAuthorities.Length; }
        }

        /// <summary>The identifier authority (e.g. 5 for NT authority).</summary>
        public long IdentifierAuthority
        {
            get { return authority; }
        }

        /// <summary>The sub-authorities, in order.</summary>
        public IList<uint> SubAuthorities
        {
            get { return Array.AsReadOnly(subAuthorities); }
        }

        /// <summary>Writes the binary form into <paramref name="binaryForm"/> at <paramref name="offset"/>.</summary>
        public void GetBinaryForm(byte[] binaryForm, int offset)
        {
            if (binaryForm == null)
                throw new ArgumentNullException("binaryForm");
            if (offset < 0 || binaryForm.Length - offset < BinaryLength)
                throw new ArgumentOutOfRangeException("offset");
            binaryForm[offset] = revision;
            binaryForm[offset + 1] = (byte)subAuthorities.Length;
            for (int i = 0; i < 6; i++)
                binaryForm[offset + 2 + i] = (byte)(authority >> (8 * (5 - i)));
            for (int i = 0; i < subAuthorities.Length; i++)
                BitConverter.GetBytes(subAuthorities[i]).CopyTo(binaryForm, offset + 8 + 4 * i);
        }

        /// <summary>The binary form as a new array.</summary>
        public byte[] GetBinaryForm()
        {
            byte[] bytes = new byte[BinaryLength];
            GetBinaryForm(bytes, 0);
            return bytes;
        }

        /// <summary>The framework identifier with the same value.</summary>
        public SecurityIdentifier ToSid()
        {
            return new SecurityIdentifier(GetBinaryForm(), 0);
        }

        /// <summary>The repository identifier with the value of a framework identifier.</summary>
        public static LFSecurityIdentifier ToLFSid(SecurityIdentifier sid)
        {
            if (sid == null)
                return null;
            byte[] bytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(bytes, 0);
            return new LFSecurityIdentifier(bytes, 0);
        }

        public override bool IsValidTargetType(Type targetType)
        {
            return targetType == typeof(LFSecurityIdentifier) || targetType == typeof(LFNTAccount);
        }

        /// <summary>The identifier itself, or the account name the operating system has for it.</summary>
        public override LFIdentityReference Translate(Type targetType)
        {
            if (targetType == null)
                throw new ArgumentNullException("targetType");
            if (targetType == typeof(LFSecurityIdentifier) || targetType == typeof(LFIdentityReference))
                return this;
            if (targetType == typeof(LFNTAccount))
                return new LFNTAccount(((NTAccount)ToSid().Translate(typeof(NTAccount))).Value);
            throw new ArgumentException("Unsupported target type.", "targetType");
        }

        /// <summary>Whether this is the well-known identifier of the type (one that needs no domain, e.g. Everyone).</summary>
        public bool IsWellKnown(WellKnownSidType type)
        {
            return string.Equals(Value, new SecurityIdentifier(type, null).Value, StringComparison.OrdinalIgnoreCase);
        }

        public override IdentityReference ConvertToIdentityReference()
        {
            return ToSid();
        }

        public int CompareTo(LFSecurityIdentifier other)
        {
            if (ReferenceEquals(other, null))
                return 1;
            int c = authority.CompareTo(other.authority);
            if (c != 0)
                return c;
            c = subAuthorities.Length.CompareTo(other.subAuthorities.Length);
            for (int i = 0; c == 0 && i < subAuthorities.Length; i++)
                c = subAuthorities[i].CompareTo(other.subAuthorities[i]);
            return c;
        }
    }
}
