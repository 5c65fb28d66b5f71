using Obnevio.RepositoryAccess.Activity;
using Obnevio.RepositoryAccess.Admin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.IO;
using System.Collections;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Fixed-size record marshaled field by field in declaration order. With CharSet.Unicode every
    /// ByValTStr slot takes two bytes per character. Under default packing the marshaled size works
    /// out to 2120 bytes. Reordering, resizing or retyping any field moves the offset of every
    /// field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    [Serializable]
    internal struct LFSerializedConnectionStruct2
    {
        /// <summary>
        /// Holds five UTF-16 characters, 10 bytes at offset 0. ByValTStr keeps room for a
        /// terminating null, so at most four characters survive marshaling and longer text is cut
        /// off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string Header;

        /// <summary>
        /// Stores exactly two bytes inline, at offsets 10 and 11, with no length prefix.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.U1)]
        public System.Byte[] Salt;

        /// <summary>
        /// Holds 128 characters, 256 bytes at offset 12. At most 127 characters are kept, and the
        /// rest is truncated on marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string UserName;

        /// <summary>
        /// Takes 256 bytes at offset 268, with the same 127-character limit as UserName.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Repository;

        /// <summary>
        /// Holds 256 characters, 512 bytes at offset 524. At most 255 characters are kept.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Host;

        /// <summary>
        /// Takes 512 bytes at offset 1036 and ends at 1548, where the first one-byte flag begins.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string HRef;

        /// <summary>
        /// Marshaled as a single byte rather than the four-byte Win32 BOOL that a bool field gets
        /// by default. Dropping this MarshalAs would grow the field to four bytes and shift
        /// everything after it.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean TokenEncrypted;

        /// <summary>
        /// Starts at offset 1552, after three padding bytes that align this Int32 behind the
        /// one-byte flag at 1548. The marshaler never sets this field from Token; the two are
        /// independent.
        /// </summary>
        public System.Int32 TokenLength;

        /// <summary>
        /// Takes 256 bytes at offset 1556, with at most 127 characters kept.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Token;

        /// <summary>
        /// One byte at offset 1812, followed by three padding bytes before PasswordLength.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean PasswordEncrypted;

        /// <summary>
        /// Starts at offset 1816. Like TokenLength, it is stored as given and is not derived from
        /// the string that follows.
        /// </summary>
        public System.Int32 PasswordLength;

        /// <summary>
        /// This is the only odd-sized text slot: 127 characters, 254 bytes at offset 1820. At most
        /// 126 characters are kept, and the field ends at 2074, not on a four-byte boundary.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 127)]
        public string Password;

        /// <summary>
        /// One byte at offset 2074. In this struct the byte at 2075 is padding.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean FromCD;

        /// <summary>
        /// Starts at offset 2076, aligned to four after FromCD. LFSerializedConnectionStruct3 puts
        /// this field last instead.
        /// </summary>
        public System.Int32 ServerFeatures;

        /// <summary>
        /// A Guid marshals as 16 bytes with four-byte alignment, here occupying 2080 to 2096.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public System.Guid RepositoryGuid;

        /// <summary>
        /// Port, NotificationPort and IdleTimeout take four bytes each, at offsets 2096, 2100 and
        /// 2104.
        /// </summary>
        public System.Int32 Port;

        public System.Int32 NotificationPort;

        public System.Int32 IdleTimeout;

        /// <summary>
        /// ReadOnly and Shared are one byte each, at offsets 2108 and 2109. Because they are
        /// adjacent, Trailer follows with no padding.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean ReadOnly;

        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean Shared;

        /// <summary>
        /// Holds five characters, 10 bytes at offset 2110. The record ends at 2120, a multiple of
        /// four, so no tail padding is added.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string Trailer;
    };

    /// <summary>
    /// Fields from Header through FromCD match LFSerializedConnectionStruct2 at identical offsets,
    /// and the marshaled size is the same 2120 bytes. A Reserved byte is added and ServerFeatures
    /// moves to the end. As a result every field from RepositoryGuid on sits at a different offset,
    /// and bytes laid out for one struct read through the other line up only up to FromCD. Size
    /// alone cannot tell the two apart.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    [Serializable]
    internal struct LFSerializedConnectionStruct3
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string Header;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.U1)]
        public System.Byte[] Salt;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string UserName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Repository;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Host;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string HRef;

        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean TokenEncrypted;

        public System.Int32 TokenLength;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Token;

        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean PasswordEncrypted;

        public System.Int32 PasswordLength;

        /// <summary>
        /// Also 127 characters here. The shared prefix with LFSerializedConnectionStruct2 lines up
        /// only while both slots have this size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 127)]
        public string Password;

        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean FromCD;

        /// <summary>
        /// Fills offset 2075, the byte that is padding in LFSerializedConnectionStruct2. This lets
        /// the Guid start at the next four-byte boundary.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean Reserved;

        /// <summary>
        /// Occupies offsets 2076 to 2092, four bytes earlier than in LFSerializedConnectionStruct2.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public System.Guid RepositoryGuid;

        /// <summary>
        /// Port, NotificationPort and IdleTimeout sit at offsets 2092, 2096 and 2100.
        /// </summary>
        public System.Int32 Port;

        public System.Int32 NotificationPort;

        public System.Int32 IdleTimeout;

        /// <summary>
        /// ReadOnly is at offset 2104 and Shared at 2105, so Trailer starts at 2106 with no
        /// padding.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean ReadOnly;

        [MarshalAs(UnmanagedType.I1)]
        public System.Boolean Shared;

        /// <summary>
        /// Takes 10 bytes at offset 2106 and ends at 2116, already aligned for the Int32 after it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string Trailer;

        /// <summary>
        /// The last field, occupying 2116 to 2120. It follows Trailer here, whereas in
        /// LFSerializedConnectionStruct2 it follows FromCD.
        /// </summary>
        public System.Int32 ServerFeatures;
    }
    /// Identifies a server version.

    internal enum LFVersion
    {
        /// <summary>
        /// Zero, so default(LFVersion) and any unset field read as Unknown. Unknown compares lower
        /// than every release.
        /// </summary>
        Unknown = 0x0,
        /// <summary>
        /// Each value in decimal is the release digits from the name with a zero appended. For
        /// example, 0x334 = 820 for LF_82 and 0x3FC = 1020 for LF_102. Values rise from member to
        /// member, so relational comparisons order releases correctly.
        /// </summary>
        LF_82 = 0x334,
        LF_83 = 0x33E,
        LF_90 = 0x384,
        LF_91 = 0x38E,
        LF_92 = 0x398,
        LF_100 = 0x3E8,
        LF_102 = 0x3FC,
        LF_103 = 0x406,
        LF_104 = 0x410,
        LF_110 = 0x44C,
        LF_120 = 0x4B0,
        /// <summary>
        /// The exception to that pattern: 0x4B2 = 1202, with nothing appended, only 2 above LF_120
        /// (1200).
        /// </summary>
        LF_1202 = 0x4B2,
        /// <summary>
        /// Alias of LF_1202. Both names compare equal, and when 0x4B2 is formatted Enum.ToString
        /// may return either name. Adding a higher member does not raise LF_Latest; its value has
        /// to be changed as well.
        /// </summary>
        LF_Latest = 0x4B2,
        // Other spellings of the same versions, as older code names them.
        Unspecified = Unknown,
        LF83 = LF_83,
        LF830 = LF_83,
        v830 = LF_83,
        Power = LF_100,
        LF_1030 = LF_103,
        LF_12 = LF_120,
    }
    /// Describes which authentication type to use for simple LDAP binds.

    [Serializable]
    public enum LdapAuthenticationType
    {
        /// Specifies simple authentication with transmission over clear text.
        SimpleAuthentication = 0x0,
        /// Specifies that digest authentication is used; access is denied if the server does not support digest authentication.
        DigestAuthentication = 0x1,
    }
    /// Describes a directory search, indicating which kind of directory entries to return.

    [Flags]
    public enum LfDirectorySearchFlags
    {
        /// Do not specify an object type; this results in a search for all users, groups, and locations matching the search string.
        None = 0x0,
        /// Specifies a directory search for users on the LDAP server.
        Users = 0x1,
        /// Specifies a directory search for groups on the LDAP server.
        Groups = 0x2,
        /// Specifies a directory search for locations on the LDAP server.
        Locations = 0x4,
    }
    /// LDAP schema types supported by LDAPBase.

    [Serializable]
    public enum LdapSchemaType
    {
        /// Basic schema type, used for Lightweight Directory Access
        Generic = 0x0,
        /// AD LDS schema type, for use with Microsoft Active Directory.
        ActiveDirectory = 0x1,
        /// eDirectory schema type, for use with Novell eDirectory.
        NovellEDirectory = 0x2,
        /// RFC 2307 schema type for schema objects compliant with <a href="http://tools.ietf.org/html/rfc2307">RFC 2307</a>.
        Rfc2307 = 0x3,
    }

    /// <summary>
    /// No member has the value 0, so default(LegacyFieldType) is not a named value. Values run from
    /// 1 to 6 and then jump to 0x11 (17), leaving 7 to 16 unnamed.
    /// </summary>
    internal enum LegacyFieldType
    {
        String = 0x1,
        Long = 0x2,
        Short = 0x3,
        Char = 0x4,
        Date = 0x5,
        DateTime = 0x6,
        /// DEPRECATED
        CharList = 0x11,
    }
    /// Represents a product licensing regime.

    public enum LicenseRegime
    {
        /// <summary>
        /// Zero, so an unset LicenseRegime reads as Classic. The values are sequential and are not
        /// meant to be combined.
        /// </summary>
        Classic = 0x0,
        Rio = 0x1,
        Avante = 0x2,
    }
    /// Represents an option by which a label is reapplied to a field if a field with the same value and label already exists

    public enum LabelConflictStrategy
    {
        /// Add the given label, creating a duplicate field value if one already exists.
        Add = 0x0,
        /// Set the given label, overriding the label on the existing field value if necessary.
        Set = 0x1,
        // Other name of Add, as older code names it.
        LeaveExisting = Add,
    }
    /// Represents an LDAP property's value

    internal enum LdapPropertyType
    {
        /// <summary>
        /// Zero, so an unset LdapPropertyType reads as Null.
        /// </summary>
        Null = 0x0,
        Binary = 0x1,
        Bool = 0x2,
        Long = 0x3,
        Date = 0x4,
        Integer = 0x5,
        String = 0x6,
        UnicodeString = 0x7,
    }
    /// Specifies the ending style of a line.

    [Serializable]
    public enum LineEndingStyle
    {
        /// No line ending.
        None = 0x0,
        /// Open Arrow.
        Open = 0x1,
        /// Closed Arrow.
        Closed = 0x2,
        /// Open Arrow, Reversed.
        OpenReversed = 0x3,
        /// Closed Arrow, Reversed.
        ClosedReversed = 0x4,
        /// Butt.
        Butt = 0x5,
        /// Diamond.
        Diamond = 0x6,
        /// Round.
        Round = 0x7,
        /// Square.
        Square = 0x8,
        /// Slash.
        Slash = 0x9,
    }
    /// Specifies the style of how a line is drawn.

    [Serializable]
    public enum LineStyle
    {
        /// The line is solid.
        Solid = 0x0,
        /// The line is made of dashes.
        Dashed1 = 0x1,
        /// The line is made of dots.
        Dashed2 = 0x2,
        /// The line are a combination of dashes and dots, alternating in the order of dash followed by a dash.
        Dashed3 = 0x3,
        /// The line are a combination of dashes and dots, alternating in the order of a dash and a dot.
        Dashed4 = 0x4,
        /// The line are a combination of dashes and dots, alternating in the order of a dash, a dot, and a dot.
        Dashed5 = 0x5,
        /// The line are a combination of dashes and dots, alternating in the order of a dash, a dot, and a dot again.
        Dashed6 = 0x6,
        /// The line is drawn in a cloud style, in this instance with angular edges to meet the cursor speed.
        Cloud1 = 0x7,
        /// The line is drawn in a cloud style, in this instance with puffy edges to meet the cursor speed.
        Cloud2 = 0x8,
        /// Equivalent of <see cref="F:Obnevio.RepositoryAccess.LineStyle.Dashed1"/> of platform audiences in Obnevio 9.
        Dashes = 0x1,
        /// Equivalent of <see cref="F:Obnevio.RepositoryAccess.LineStyle.Dashed2"/> of platform audiences in Obnevio 9.
        Dots = 0x2,
        /// Equivalent of <see cref="F:Obnevio.RepositoryAccess.LineStyle.Dashed3"/> of platform audiences in Obnevio 9.
        DashDot = 0x3,
        /// Equivalent of <see cref="F:Obnevio.RepositoryAccess.LineStyle.Dashed4"/> of platform audiences in Obnevio 9.
        DashDotDot = 0x4,
    }
    /// Specifies the type of cursor to be used for thumbnail listing.

    [Serializable]
    public enum ListingCursorType
    {
        /// A cursor that can be scrolled in any direction.
        Scrollable = 0x0,
        /// A cursor that can only be scrolled forward
        ForwardOnly = 0x1,
    }
    /// Specifies the format to be used for locale formatting when emailing entries.

    [Serializable]
    public enum LocaleFormat
    {
        /// The format to use for short dates.
        ShortDate = 0x0,
        /// The format to use for the long dates.
        LongDate = 0x1,
        /// The format to use for short date and time.
        ShortDateTime = 0x2,
        /// The format to use for long date and time.
        LongDateTime = 0x3,
        /// The format to use for short times.
        ShortTime = 0x4,
        /// The format to use for long times.
        LongTime = 0x5,
        /// The format to use for general numbers.
        GeneralNumber = 0x6,
        /// The format to use for scientific notation.
        Scientific = 0x7,
        /// The format to use for percentages.
        Percent = 0x8,
        /// The format to use for currency.
        Currency = 0x9,
        /// A decimal number.
        Decimal = 0xA,
        /// A double-precision number.
        Double = 0xB,
        /// A double-precision number as a percentage.
        DoublePercent = 0xC,
        /// A double-precision number with thousands separators.
        DoubleThousands = 0xD,
        /// A long number as it is stored.
        StorageLong = 0xE,
        /// The .NET pattern of short dates.
        DotNetShortDatePattern = 0xF,
        /// The .NET pattern of short date and time.
        DotNetShortDateTimePattern = 0x10,
        /// The .NET pattern of short times.
        DotNetShortTimePattern = 0x11,
        /// The pattern of long dates.
        LongDatePattern = 0x12,
        /// The pattern of long date and time.
        LongDateTimePattern = 0x13,
    }
    /// Represents keys for Shared Locations in Obnevio Server

    public enum LocationDataFormat
    {
        /// Use no location data formatting.
        None = 0x0,
        /// Format location data as binary.
        Binary = 0x1,
        /// Format location data as JSON.
        JSON = 0x2,
    }
    /// Represents the data that a lock contains

    [Serializable]
    public enum LockExtent
    {
        /// The lock does not contain any document data.
        None = 0x0,
        /// The lock contains the pages of the document.
        Page = 0x1,
        /// The lock contains the electronic files (EDOcs) of the document.
        Edoc = 0x2,
        /// The lock contains the metadata of the document.
        Metadata = 0x4,
        /// The lock contains all of the document's data.
        All = 0x7,
    }
    /// Specifies the lifetime scope of a lock.

    [Serializable]
    public enum LockLifetimeScope
    {
        /// The lock is persistent. Changes made to a locked entry with a persistent lock will be saved even after the lock has been released.
        Persistent = 0x0,
        /// The lock is temporary. Changes made to a locked entry with a temporary lock will be discarded when the lock has been released.
        Session = 0x1,
    }
    /// Specifies the type of lock to request.

    [Serializable]
    public enum LockType
    {
        /// A shared lock only prevents its extent from being modified in any way.
        Shared = 0x0,
        /// An exclusive lock prevents its extent from being modified and also prevents other sessions from obtaining any lock on its extent.
        Exclusive = 0x1,
    }
    /// Object types that can cause LongOperationError.

    [Serializable]
    public enum LongOperationErrorObjectType
    {
        /// Cause of LongOperationError is an entry.
        Entry = 0x0,
        /// Causes of LongOperationError are fields.
        Field = 0x1,
    }
    /// Specifies the available statuses for a named user

    public enum NamedUserStatus
    {
        /// None.
        None = 0x0,
        /// The named user is in read-only mode.
        ReadOnly = 0x1,
        /// The named user is in read/write mode.
        ReadWrite = 0x2,
        /// The named user is in restricted mode.
        Restricted = 0x3,
        // Other name of None, as older code names it.
        Unknown = None,
    }
    /// Specifies whether a page has OCR applied to it.

    [Serializable]
    public enum OcrState
    {
        /// The document does not contain any pages to OCR.
        EmptyDocument = 0x0,
        /// The document does not have any pages with OCR applied.
        None = 0x1,
        /// The document has some pages but not all pages with OCR applied.
        SomePages = 0x2,
        /// All of the pages in the document have OCR applied.
        AllPages = 0x3,
    }
    /// Contains more specific information about operations (basically, extra details). Should correspond directly to OperationType names, although that's not strictly a requirement.

    [Serializable]
    public enum OperationType
    {
        /// Unknown operation. Useful as an initialization value.
        Unknown = -0x1,
        /// Querying LDAP for all objects on the server.
        LdapQueryAll = 0x0,
        /// Querying LDAP for all direct children of an object on the server.
        LdapQueryChildren = 0x1,
        /// Searching the system using given search filter.
        Search = 0x2,
        /// Querying the Obnevio system for lists of objects.
        LfQuery = 0x3,
        /// Executing volume export tool.
        VolumeExport = 0x4,
        /// Executing volume import tool.
        VolumeImport = 0x5,
        /// Executing volume update tool.
        VolumeUpdate = 0x6,
        /// Executing briefcase export.
        BriefcaseExport = 0x7,
        /// Executing briefcase import.
        BriefcaseImport = 0x8,
        /// An EntryCopyOperation is running.
        EntryCopy = 0x9,
        /// An EntryDeleteOperation is running.
        EntryDelete = 0xA,
        /// An EntryMigrateOperation is running.
        EntryMigrate = 0xB,
        /// An EntryRestoreOperation is running.
        EntryRestore = 0xC,
        /// Deleting unused files.
        SystemDeleteFiles = 0xD,
        /// Purging recycle bin items.
        SystemPurgeRecycleBin = 0xE,
        /// Removing expired locks.
        SystemRemoveExpiredLocks = 0xF,
        /// Generating thumbnails for volume pages.
        SystemGenerateThumbnails = 0x10,
        /// Sending email notifications.
        SystemSendEmails = 0x11,
        /// Verifying checksums for volume staging pages.
        VolumeVerifyChecksums = 0x12,
        /// <summary>
        /// No member has the value 0x13 (19), so that number is unnamed. Because Unknown is -1,
        /// default(OperationType) is 0, which is LdapQueryAll rather than Unknown. A field meant to
        /// start as Unknown has to be assigned it explicitly.
        /// </summary>
        AuditLogArchival = 0x14,
        /// Executing deletion of a volume.
        VolumeDelete = 0x15,
    }
    /// The option or options explaining why the page could not be deleted.

    [Serializable]
    [Flags]
    public enum PageDeletionOptions
    {
        /// No options.
        None = 0x0,
        /// Delete the page without moving it to the recycle bin.
        ForcePurge = 0x1,
    }
    /// Identifies one of the kinds of data that can be fetched for a page in a version.

    [Serializable]
    public enum PagePart
    {
        /// The image of the page.
        Image = 0x0,
        /// The text of the page.
        Text = 0x1,
        /// The pointers of the page.
        Locations = 0x2,
        /// The thumbnail of the page.
        Thumbnail = 0x3,
    }
    /// Specifies the options for where/how to insert a page when restoring it from the recycle bin.

    [Serializable]
    public enum PageRestoreOption
    {
        /// Insert the page to the target version - let the system figure out where the page should be placed.
        Default = -0x1,
        /// Insert the page in its original position in the target version.
        Original = 0x0,
        /// Insert the page at the beginning of the target version.
        Start = 0x1,
        /// Insert the page at the end of the target version.
        End = 0x2,
        /// Insert the page after a target page number.
        Target = 0x3,
    }
    /// Describes the upright rendering of the page.

    public enum PageRotation
    {
        /// No rotation (0 degrees). The page reads left to right in normal portrait or landscape ways
        None = 0x0,
        /// Upside-down (180 degrees).
        UpsideDown = 0x1,
        /// Reading from top to bottom of page, the page is rotated counterclockwise 90 degrees.
        Counterclockwise = 0x2,
        /// Reading from top to bottom of page, the page is rotated clockwise 90 degrees.
        Clockwise = 0x3,
    }
    /// Represents persistent lock columns.

    [Serializable]
    public enum PersistentLockColumn
    {
        /// The lock token of the persistent lock.
        Token = 0x1,
        /// The SID of the lockholder.
        Sid = 0x2,
        /// The path of the locked entry.
        Path = 0x3,
        /// The name of the locked entry.
        EntryName = 0x4,
        /// The ID of the locked entry.
        EntryId = 0x5,
        /// The MIME type of the lock.
        MimeType = 0x6,
        /// The file extension of the lock.
        Extension = 0x7,
        /// The optional comment of the lock.
        Comment = 0x8,
        /// The creation time of the lock.
        CreationTime = 0x9,
        /// The lock extent of the lock.
        LockExtent = 0xA,
    }
    /// <para>Represents (system) rights that can be assigned individually to users or groups.</para>
    ///               <para>Note that individual rights are fundamentally different than <span class="selflink">template rights</span>.</para>

    [Serializable]
    [Flags]
    public enum Privileges
    {
        /// <summary>
        /// Zero. Enum.HasFlag(Privileges.None) is true for every value, so test for no privileges
        /// with == None.
        /// </summary>
        None = 0x0,
        Trustee = 0x1,
        Volume = 0x2,
        Metadata = 0x4,
        EntryAccess = 0x8,
        ReadAccess = 0x10,
        RecordManager = 0x20,
        Connection = 0x40,
        ViewAudit = 0x80,
        BypassPropertyPasswords = 0x100,
        ConfigureAudit = 0x200,
        ConfigureSettings = 0x400,
        ConfigureSearch = 0x800,
        SetPrivileges = 0x1000,
        ViewActivityLog = 0x2000,
        PurgeEntries = 0x4000,
        BypassFilters = 0x8000,
        ExternalTable = 0x10000,
        BypassBrowse = 0x20000,
        SeeAllUserAreas = 0x40000,
        /// DEPRECATED
        ClassificationLevels = 0x80000,
        /// <summary>
        /// Shares bit 19 (0x80000) with the deprecated ClassificationLevels. A value holding either
        /// flag holds both, HasFlag returns true for both names, and formatting the value may print
        /// either name.
        /// </summary>
        ModifyAllUserAreas = 0x80000,
        Stamp = 0x100000,
        FilterExpressions = 0x200000,
        Tag = 0x400000,
        CreateField = 0x800000,
        EntryLink = 0x1000000,
        RepositoryProperties = 0x2000000,
        Certificates = 0x4000000,
        SetEntryComment = 0x8000000,
        DeleteVersion = 0x10000000,
        /// <summary>
        /// Bit 29. The members from Trustee (bit 0) to here each take one bit and together fill
        /// bits 0 to 29 with no gap. All = 0x3FFFFFFF is exactly those 30 bits. A new privilege at
        /// 0x40000000 would fall outside All unless All is widened.
        /// </summary>
        Discussions = 0x20000000,
        /// Same bit as PurgeEntries: empties and restores the recycle bin.
        ManageRecycleBin = PurgeEntries,
        /// All privileges.
        All = 0x3FFFFFFF,
    }
    /// Represents hit and snippet options to retrieve from ranked searches.

    [Flags]
    public enum RankedSearchHitOptions
    {
        /// No hit or snippet options enabled.
        None = 0x0,
        /// Return the entry ID and snippet for the metadata or electronic document hit that comes first.
        ReturnFirstContextHit = 0x1,
        /// Returns the <see cref="T:Obnevio.RepositoryAccess.HitSummary"/> search string and snippet for the script for each entry in the search results.
        ReturnHitSummary = 0x2,
    }
    /// Represents recycle bin search columns.

    [Serializable]
    public enum RecycleBinColumn
    {
        /// The path of the parent objects.
        ParentPath = 0x0,
        /// The name of the deleted object.
        Name = 0x1,
        /// The id of the deleted object.
        Id = 0x2,
        /// The unique identifier of the deleted object.
        Guid = 0x3,
        /// The type of the deleted object.
        Type = 0x4,
        /// The created date and time of the deleted object.
        CreatedDateTime = 0x5,
        /// The deleted date and time of the deleted object.
        DeletedDateTime = 0x6,
        /// The user SID of the deleter.
        DeleterSid = 0x7,
        /// The user name of the deleter.
        DeleterName = 0x8,
        /// The type of the deleted object.
        RecycleBinType = Type,
        /// The MIME type of the deleted electronic document.
        EdocMimeType = 0x9,
        /// The file extension of the deleted electronic document or page.
        Extension = 0xA,
        /// The type of the deleted recycled object.
        ObjectType = 0xB,
        /// The page count of the deleted document.
        PageCount = 0xC,
        /// The file size of the deleted electronic document or page.
        FileSize = 0xD,
        /// The page number of the deleted page.
        PageNumber = 0xE,
        /// The file id of the deleted page or electronic document.
        FileId = 0xF,
        /// The index of the deleted page in the document.
        IndexId = 0x10,
    }
    /// Represents the object type of entries in the recycle bin.

    [Serializable]
    public enum RecycleBinObjectType
    {
        /// A deleted document or folder.
        DeletedEntry = 0x0,
        /// A deleted page.
        DeletedPage = 0x1,
        /// A deleted electronic document.
        DeletedEdoc = 0x2,
    }
    /// Describes the type of reference to an account

    internal enum ReferenceType
    {
        /// Unknown.
        Unknown = 0x0,
        /// The reference is to an LDAP account on the default LDAP server.
        LdapAccount = 0x1,
        /// A string encoding of the SID.
        Sid = 0x2,
        /// The reference is to a Obnevio account
        LfAccount = 0x3,
    }
    /// Describes the response stream mode configured on the Obnevio server.

    internal enum ResponseStreamMode
    {
        /// Buffer entire response before sending response.
        BufferEntireResponse = 0x0,
        /// Stream response to client when each part is ready.
        StreamResponse = 0x1,
    }
    /// Options for how to handle reversioning of the new version.

    [Serializable]
    [Flags]
    public enum RevertOptions
    {
        /// <summary>
        /// Zero. HasFlag(RevertOptions.None) is always true, so check for no options with == None.
        /// </summary>
        None = 0x0,
        /// Check if there is any metadata on the to-be-deleted fields, and ignore the loss of those fields when reverting to the previous version.
        OverrideFieldLoss = 0x1,
    }
    /// The ways in which a search is executed on the server.

    [Serializable]
    public enum SearchExecutionMode
    {
        /// The default execution mode. The results of the search are sorted and stored in memory as SearchHits. This mode has significant performance benefits when using search operators.
        Materialized = 0x0,
        /// In this mode, no SearchHits are stored, and the server will wait until the client needs a search hit in order to sort a merged stream of results. This mode works best when making a search that doesn't need sorted search results, such as a query that only has ANDs or ORs in it.
        Streaming = 0x1,
    }
    /// Specifies the status of a search to be executed.

    [Serializable]
    public enum SearchStatus
    {
        /// The search is currently being executed.
        InProgress = 0x1,
        /// The search has successfully finished.
        Done = 0x2,
        /// There are indexes that must be recreated to perform the search; search results may be partial.
        IndexesCorrupt = 0x3,
        /// The search failed to execute all its iterations and so was not able to complete.
        Error = 0x4,
        /// The search was canceled.
        Canceled = 0x5,
        /// No search is executed.
        NoSearch = 0x6,
    }
    /// Contains fields to specify what kind of information should be fetched by GetSessionInfo.

    [Serializable]
    [Flags]
    public enum SessionInfoFields
    {
        /// <summary>
        /// Zero. HasFlag(None) holds for every value, so test for an empty request with == None.
        /// </summary>
        None = 0x0,
        /// Fetch the tasks that are active for the session.
        Tasks = 0x1,
    }
    /// Options for verifying a signature.

    [Flags]
    public enum SignatureVerificationFlags
    {
        /// <summary>
        /// Zero. HasFlag(None) holds for every value, so test for no verification options with ==
        /// None.
        /// </summary>
        None = 0x0,
        /// Recursively examine the signature chain until the root CA certificate is reached.
        CheckRecursively = 0x1,
        /// Verify that the document's current version is the same as the version that was signed.
        VerifyCurrentVersion = 0x2,
        /// Skip determining if the certificate is valid according to any applicable CRL policies and Root CA trust settings.
        IgnoreKeyValidity = 0x4,
        /// Determine if the signing date falls withing the valid date range of the signing certificate.
        CheckSignatureDateForExpiration = 0x8,
        /// Compare the signed version with the latest version of the document.
        CompareToLatestVersion = VerifyCurrentVersion,
        /// Skip checking the document for changes since it was signed.
        SkipTamperCheck = 0x10,
    }
    /// Represents sort directions

    [Serializable]
    public enum SortDirection
    {
        /// Sort by ascending order.
        Ascending = 0x0,
        /// Sort descending order.
        Descending = 0x1,
    }
    /// Specifies the type of database management system, which gets set during Repository's Create.

    public enum SqlDbmsType
    {
        /// <summary>
        /// Zero, so a SqlDbmsType that was never set reads as Pervasive rather than as an absent
        /// value.
        /// </summary>
        Pervasive = 0x0,
        /// Full version of Microsoft SQL Server.
        SqlServer = 0x1,
        /// Desktop version of Microsoft SQL server.
        SqlServerDesktop = 0x2,
        /// Oracle's database
        Oracle = 0x3,
        /// SQLite's database
        SQLite = 0x4,
        /// Postgres database
        PostgreSQL = 0x5,
    }
    /// Specifies the different annotation types in Obnevio

    internal enum StampAnnotType
    {
        /// Sticky note annotation.
        StickyNote = 0x1,
        /// Rubber stamp annotation.
        Stamp = 0x2,
        /// Image Highlight annotation.
        Highlight = 0x3,
        /// Image Blackout annotation.
        BlackoutImage = 0x4,
        /// Text-based Highlight annotation.
        HighlightText = 0x5,
        /// Text-based Blackout annotation.
        BlackoutText = 0x6,
        /// Unique stamp annotation (i.e. Secure Watermark).
        StampUnique = 0x7,
        /// Public stamp annotation (i.e. Standard Stamp).
        StampPublic = 0x15,
    }
    /// Represents system search columns.

    [Serializable]
    public enum SystemColumn
    {
        /// $None; Column doesn't exist.
        None = 0x0,
        /// $Id; Column for entry's ID (system-generated) that's unique per volume.
        Id = 0x1,
        /// $Name; Column for entry's name.
        Name = 0x2,
        /// $Template; Column for template (metadata definition) name.
        TemplateName = 0x4,
        /// $Volume; Column for volume the entry resides on.
        VolumeName = 0x5,
        /// $LinkTo; Column for target name of shortcut.
        LinkTo = 0x6,
        /// $Flags; Column for various internal flags.
        Flags = 0x7,
        /// $CreationDate; Column for date and time this entry was migrated to the Its current volume (hard-coded for DB migration).
        CreationDate = 0x8,
        /// $LastModified; Column for date and time this entry's metadata or pages were last modified.
        LastModified = 0x9,
        /// $PageCount; Column for number of pages.
        PageCount = 0xA,
        /// $HighestPage; Column for highest page number.
        HighestPage = 0xB,
        /// $MimeType; Column for mime type of elec. document.
        MimeType = 0xC,
        /// $Extension; Column for file extension of elec. document.
        Extension = 0xD,
        /// $AccessRights; Column for user's access rights to this entry.
        AccessRights = 0xE,
        /// $LinkType; Column for target type of shortcut.
        LinkType = 0xF,
        /// $VolumeId; Column for ID of volume the entry resides on.
        VolumeId = 0x1A,
        /// $TemplateId; Column for metadata definition ID.
        TemplateId = 0x1B,
        /// $OcrPageCount; Column for number of pages that OCR'ed (i.e. have full text).
        OcrPageCount = 0x1C,
        /// $Version; Column for version number / version ID of entry.
        Version = 0x1F,
        /// $IsLatestVersion; Column for whether this (historical) entry version is the latest version of entry.
        IsLatestVersion = 0x20,
        /// $HasChildren; Column for whether folder entry has child entries.
        HasChildFolders = 0x22,
        /// $ParentId; Column for ID of entry's parent.
        ParentId = 0x23,
        /// $Path; Column for path given in form /x/y/... With position right after ParentId, this entry is used in the unlocked-version migration.
        Path = 0x24,
        /// $SearchHits; Column for number of times search hit occurred in full-text elec. documents.
        HitCount = 0x25,
        /// $DisplayName; Column for display name.
        DisplayName = 0x26,
        /// $EntryType; Column for what kind of entry: document, folder, link target, etc.
        EntryType = 0x27,
        /// $IsIndexed; Column for whether entry has ever been indexed.
        IsIndexed = 0x28,
        /// $CreatorSID; Column for user SID of entry creator.
        CreatorSid = 0x2A,
        /// $Color; Column for shared color definition ID of entry.
        Color = 0x2B,
        /// $Language; Column for text language.
        Language = 0x2C,
        /// $EntryLinks; Column for folder paths of links to this entry.
        EntryLinks = 0x30,
        /// $Tags; Column for Name of tags assigned to this entry.
        Tags = 0x31,
        /// $Uuid; Column for entry's universal ID (system-generated) that's unique across volumes and repositories.
        Uuid = 0x33,
        /// $DocSize; Column for elec. document file size.
        ElecFileSize = 0x34,
        /// $CreatorName; Column for user name of entry creator.
        CreatorName = 0x35,
        /// $PLockOwnerName; Column for user name of persistent lockholder.
        PLockOwnerName = 0x36,
        /// $PLockOwnerSID; Column for user SID of persistent lockholder.
        PLockOwnerSid = 0x37,
        /// $PLockComment; Column for comment for persistent lockholder.
        PLockComment = 0x38,
        /// $NotIndexable; Column for whether the document in this entry cannot be indexed.
        IsNotIndexable = 0x39,
        /// $Comment; Column for entry's comment.
        Comment = 0x3A,
        /// $LockedByName; Column for user name of the lockholder.
        LockOwnerName = 0x3B,
        /// $LockedBySID; Column for user SID of the lockholder.
        LockOwnerSid = 0x3C,
        /// Column indicating whether entry is locked or not (denotes no access if entry is locked).
        LockType = 0x3D,
        /// $RecordFolderId; Deprecated - not available since Repositories5.
        RecordFolderId = 0x3E,
        /// $SeriesCode; Deprecated - not available since Repositories5.
        SeriesCode = 0x3F,
        /// $CutoffCycle; Deprecated - not available since Repositories5.
        CutoffCycle = 0x40,
        /// $ReviewCycle; Deprecated - not available since Repositories5.
        ReviewCycle = 0x41,
        /// $LocationName; Deprecated - not available since Repositories5.
        LocationName = 0x42,
        /// $RetentionSchedule; Deprecated - not available since Repositories5.
        RetentionSchedule = 0x43,
        /// $CutoffCriterion; Deprecated - not available since Repositories5.
        CutoffCriterion = 0x44,
        /// $EventDate; Deprecated - not available since Repositories5.
        EventDate = 0x45,
        /// $CutoffDate; Deprecated - not available since Repositories5.
        CutoffDate = 0x46,
        /// $CutoffEligDate; Deprecated - not available since Repositories5.
        CutoffEligDate = 0x47,
        /// $LastReviewDate; Deprecated - not available since Repositories5.
        LastReviewDate = 0x48,
        /// $NextReviewDate; Deprecated - not available since Repositories5.
        NextReviewDate = 0x49,
        /// $IsFrozen; Deprecated - not available since Repositories5.
        IsFrozen = 0x4A,
        /// $IsClosed; Deprecated - not available since Repositories5.
        IsClosed = 0x4B,
        /// $IsCutoff; Deprecated - not available since Repositories5.
        IsCutoff = 0x4C,
        /// $IsVital; Deprecated - not available since Repositories5.
        IsVital = 0x4D,
        /// $DispositionType; Deprecated - not available since Repositories5.
        DispositionType = 0x4E,
        /// $Location; Deprecated - not available since Repositories5.
        Location = 0x4F,
        /// $DispositionAction; Deprecated - not available since Repositories5.
        DispositionAction = 0x50,
        /// $OwnerSID; Column for user SID of entry's owner.
        OwnerSid = 0x51,
        /// $OwnerName; Column for user name of entry's owner.
        OwnerName = 0x52,
        /// $FilingDate; Column for entry's filing date.
        FilingDate = 0x53,
        /// $FinalDispositionDate; Deprecated - not available since Repositories5.
        FinalDispositionDate = 0x54,
        /// $FilterExpression; Column for access filter assigned to this entry.
        FilterExpression = 0x55,
        /// $DoesInheritFilter; Column for whether this entry can inherit access filter from parent.
        DoesInheritFilter = 0x56,
        /// $ETag; Column for entry's entity tag, a revision indication usually used for web services.
        ETag = 0x57,
        /// $ModifierName; Column for user name of entry's modifier.
        ModifierName = 0x58,
        /// $ModifierSID; Column for user SID of entry's modifier.
        ModifierSid = 0x59,
        /// $FeatureRights; Column for user's overall access rights as a bit mask.
        FeatureRights = 0x5A,
        /// $TotalDocSize; Column for combined file size of entry, its pages, and its locations.
        TotalDocSize = 0x5C,
        /// $RelevanceRanking; Column for a relevance measure from doing ranked searches.
        RelevanceRanking = 0x5D,
        /// $IsVersioned; Column for whether this (historical) entry version is a versioned document.
        IsVersioned = 0x5E,
        /// $IsCheckedOut; Column for whether this (historical) entry version is checked out.
        IsCheckedOut = 0x5F,
        /// $CheckedOutByName; Column for user who has (historical) entry version checked out.
        CheckedOutByName = 0x60,
        /// $CheckedOutBySID; Column for user SID of who has version checked out.
        CheckedOutBySid = 0x61,
        /// $LatestRevision; Column for the ID of the latest historical version of the entry.
        LatestRevision = 0x62,
        /// $ClassificationLevel; Column for the security classification level number of the entry.
        ClassificationLevel = 0x63,
        /// $ClassificationName; Column for the security classification level name of the entry.
        ClassificationLevelName = 0x64,
        /// $IsAutoVersionChildren; Column for whether the version control of this entry's children is an AutoVersionChildren setting of Yes or Inherit.
        IsAutoversionChildren = 0x65,
        /// $DocModified; Column for last modification time of elec. document.
        EdocLastModified = 0x66,
        /// $SignatureCount; Column for number of signatures on elec. document.
        DocSignatureCount = 0x67,
        /// $IsDispositioned; Column for whether record is dispositioned.
        IsDispositioned = 0x68,
        /// $HasEDoc; Column for whether entry has document attached.
        HasEdoc = 0x69,
        /// $HasText; Column for whether entry has pages with text.
        HasText = 0x6A,
        /// $HasImage; Column for whether entry has pages with image.
        HasImage = 0x6B,
        /// $HasThumbnail; Column for whether entry has pages with thumbnail.
        HasThumbnail = 0x6C,
        /// $HasLocation; Column for whether entry has pages with image.
        HasLocation = 0x6D,
        /// $HasSignature; Column for whether entry has document with signature.
        HasSignature = 0x6E,
        /// $TemplateColor; Column for shared color definition ID of metadata definition of entry.
        TemplateColor = 0x6F,
        /// $CheckedOutByName2; Column for alternate user id for $CheckedOutByName.
        CheckedOutByName2 = 0x70,
        /// $CheckedOutBySID2; Column for alternate user id for $CheckedOutBySID.
        CheckedOutBySid2 = 0x71,
        /// $LastModified; Column for the last time the entry's metadata or pages were modified. Unlike LastModified, this column always returns the last modified time from the unlocked version.
        UAreaEntryModified = 0x72,
        /// $UAreaEntryComment; Column for the Comment column from the unlocked version for this history version/copy entry, or LockComment for non-version copy entries.
        UAreaEntryComment = 0x73,
        /// $UAreaEntryPos; Column for the POS column from the unlocked version for this history version/copy entry, or version POS.
        UAreaEntryPos = 0x74,
        /// $UAreaEntryData; Column for the extData column from the $UAreaEntryPos and $UAreaVersionData column for non-version copy and version history versions, respectively.
        UAreaEntryData = 0x75,
        /// $ReviewInterval; Column for the review interval of the entry.
        ReviewInterval = 0x76,
        /// $ReviewIntervalUnit; Column for the unit of the review interval of the entry.
        ReviewIntervalUnit = 0x77,
        /// $RecycledBy; Column for the user name of the user who recycled this entry.
        RecycledBy = 0x78,
        /// $RecycleDate; Column for the date that this entry was recycled.
        RecycleDate = 0x79,
        /// $Geography; Column for the shared location list ID of the entry. Use this column to query for the ID of the latitude and longitude information for the entry.
        Geography = 0x7A,
        /// $GeographyText; Column for the textual representation of the latitude and longitude of the entry.
        GeographyText = 0x7B,
        /// $PLockDate; Column for the utc time that this entry was persistently locked.
        PLockDate = 0x7C,
        /// $InRecordSeries; Deprecated - not available since Repositories5.
        InRecordSeries = 0x7D,
        /// $InClosedFolder; Deprecated - not available since Repositories5.
        InClosedFolder = 0x7E,
        /// $IsMigrating; Deprecated - not available since Repositories5.
        IsMigrating = 0x7F,
        /// $HasAltEdoc; column for whether the entry has an alternate electronic file attached.
        HasAltEdoc = 0x80,
        // Other names: a template field's column (a field's ColumnSpecifier keeps the type None,
        // as the server's Property column maps to None), and no valid column.
        FieldColumn = None,
        Invalid = -1,
        // Names the Office connector reads the same columns under.
        EntryId = Id,
        Type = EntryType,
        Template = TemplateName,
        ParentPath = Path,
        ParentVolume = VolumeName,
        ReferencedEntryType = LinkType,
        LinkTargetType = LinkType,
        Date = LastModified,
        Checkout = CheckedOutBySid,
        CheckoutUser = CheckedOutBySid,
        Creator = CreatorSid,
        Locker = LockOwnerSid,
        DocLockingUser = PLockOwnerSid,
        IsUnderVersionControl = IsVersioned,
        /// $FlagsEx; Column for the entry's extended flags.
        FlagsEx = 0x81,
        /// $IsPersistentLocked; Column for whether the entry holds a persistent lock.
        IsPersistentLocked = 0x82,
        /// $IsDocMarkup; Column for whether the document is a markup document.
        IsDocMarkup = 0x83,
        /// $IsRedactLog; Column for whether the document is a redaction log.
        IsRedactLog = 0x84,
    }
    ///  Indicates particular kinds of data accessible from the server.

    public enum SystemProperty
    {
        /// The current date (for example - 2/1/2016)
        Date = 0x0,
        /// The current time (for example - 1:40 PM)
        Time = 0x1,
        /// Synonymous with Date and Time (2/1/2016 1:40 PM)
        DateTime = 0x2,
        /// The user's GCount
        GCount = 0x3,
        /// The entry ID of the entry for the task that is being evaluated
        EntryId = 0x4,
        /// The name of the entry for the task that is being evaluated
        EntryName = 0x5,
        /// The UUID of the entry for the task that is being evaluated
        EntryUuid = 0x6,
        /// The entry ID of the folder containing the entry for the task that is being evaluated
        ParentId = 0x7,
        /// The name of the folder containing the entry for the task that is being evaluated
        ParentName = 0x8,
        /// The UUID of the folder containing the entry for the task that is being evaluated
        ParentUuid = 0x9,
        /// The user's username
        UserName = 0xA,
        /// The user's SID
        UserSid = 0xB,
    }
    /// <para>Represents (system) rights that can be assigned individually to users or groups, applicable to templates.</para>
    ///               <para>Note that individual rights are fundamentally different than <span class="selflink">template rights</span>.</para>

    [Flags]
    public enum TemplateRights
    {
        /// Right to read the definition of the template instance. Allows user to view (and change) the configuration of the metadata definition instance in templates administration. It does not include the right to see which entries are using it.
        ReadDefinition = 0x1,
        /// Right to modify the definition of the template instance; template definition means the template name, display name, comment, and its fields.
        Modify = 0x2,
        /// Right to delete the template instance.
        Delete = 0x10000,
        /// Read permissions of the template instance.
        ReadPermissions = 0x20000,
        /// Modify permissions of the template instance.
        ChangePermissions = 0x40000,
        /// Change owner permission of the template instance.
        TakeOwnership = 0x80000,
        /// TemplateRights.ReadDefintion + TemplateRights.ReadPermissions
        Read = 0x20001,
        /// TemplateRights.Modify (supersets TemplateRights.ReadDefintion)
        Write = 0x2,
        /// A combination of all TemplateRights.
        FullControl = 0xF0003,
    }
    /// Specifies the reading direction of text to apply to a text stamp.

    [Serializable]
    public enum TextDirection
    {
        /// Reading direction is from left to right.
        LeftToRight = 0x0,
        /// Reading direction is from top to bottom.
        TopToBottom = 0x1,
        /// Reading direction is from right to left.
        RightToLeft = 0x2,
        /// Reading direction is from down to up.
        BottomToTop = 0x3,
    }
    /// Specifies the token format of the annotation and field tokens.

    public enum TokenFormat
    {
        /// The annotation or field token begins with the $ sign, e.g., $Date for the date field.
        DollarSign = 0x0,
        /// The annotation or field token begins with the % sign, e.g., %Date for the date field.
        PercentSign = 0x1,
    }
    /// Denotes the source of the token replacement value

    public enum TokenSource
    {
        /// Must be a value previously specified via SetSubstitutionTokenValue.
        FixedString = 0x0,
        /// A system property, like user name or the date.
        SystemProperty = 0x1,
        /// A field defined by a template, resolved to value at initialization time
        FixedTemplateField = 0x2,
        /// A field defined by a specific template, resolved at run time when the replacement occurs
        VariableTemplateField = 0x3,
        /// A function in the client application
        Delegate = 0x4,
    }
    /// <para>Represents the LFRepositoryAccess type of an account for which to add a trustee.</para>
    ///               <para>Using the correct type is important because it determines how the system interprets the account ID.</para>

    [Serializable]
    public enum TrusteeType
    {
        /// <para>Specifies a LFRepositoryAccess META "ObnevioUser" account.</para>
        ObnevioUser = 0x1,
        /// <para>Specifies a LFRepositoryAccess META "ObnevioGroup" account.</para>
        ObnevioGroup = 0x2,
        /// <para>Specifies a LFRepositoryAccess META "WindowsAccount" account.</para>
        WindowsAccount = 0x3,
        /// <para>Specifies an account from the default LDAP server.</para>
        LdapAccount = 0x4,
        /// <para>Specifies a LFDS account.</para>
        LfdsAccount = 0x5,
        // Any kind of trustee.
        Any = 0x0,
    }
    /// Verification Status of a Digitally Signed Document

    public enum VerificationStatus
    {
        /// Status of Verificaiton could not be determined.
        Unknown = -0x1,
        /// Signature is Valid.
        Success = 0x0,
        /// Signature is Invalid.
        Invalid = 0x1,
        /// Signature Certificate is Untrusted.
        Untrusted = 0x2,
        /// Signature is formatted invalidly.
        Malformed = 0x3,
    }
    /// Flags that denote data that should be populated for html version statistics.

    [Flags]
    public enum VersionStatisticsFlag
    {
        /// Nothing should be included in VersionStatistics.
        None = 0x0,
        /// The number of image pages should be included in LayoutData.
        ImagePages = 0x1,
        /// The number of text pages should be included in LayoutData.
        TextPages = 0x2,
        /// The number of location pages should be included in LayoutData.
        LocationPages = 0x4,
        /// The number of thumbnail pages should be included in LayoutData.
        ThumbnailPages = 0x8,
    }
    /// Various options governing deletion of volumes.

    [Serializable]
    [Flags]
    public enum VolumeDeleteOptions
    {
        /// Default - delete only volume record, keep physical files.
        None = 0x0,
        /// Delete volume files.
        DeleteFiles = 0x1,
        /// Use a background task to complete deletion of files (i.e. Delete method returns immediately after initial deletion of volume record). Valid only when combined with DeleteFiles.
        BackgroundDelete = 0x2,
    }
    /// <para>Represents options to use for file encryption.</para>
    ///               <para>Only the options listed here can be specified for randomly-chosen encryption key method and any side-loading key method using KeyWrapping for ECC key exchange.</para>
    ///               <para>The other options can only be specified for the legacy side-loading key method.</para>
    ///               <para>All options are carefully reviewed periodically to ensure they provide the expected security.</para>
    ///               <para>We recommend using a strong encryption scheme for clients most vulnerable to potential attacks.</para>
    ///               <para>Methods of evaluating an encryption scheme include an assessment of its potential for a side-channel attack and generally whether the scheme is considered cryptographically robust.</para>
    ///               <para>See the file encryption documentation for other technical considerations.</para>

    [Serializable]
    public enum VolumeEncryptionAlgorithm
    {
        /// No file encryption is desired.
        [Description("None")]
        None = 0x0,
        /// <summary>
        /// The Description text is a separate string from the member name. Code that reads
        /// DescriptionAttribute gets "AES128-CTR", and renaming the member leaves that text
        /// unchanged.
        /// </summary>
        [Description("AES128-CTR")]
        Aes128Ctr = 0x1,
        /// Preferred scheme using AES128 bit in Galois/Counter mode.
        [Description("AES128-GCM")]
        Aes128Gcm = 0x2,
        /// The 192 bit-length version of AES in Galois/Counter mode.
        [Description("AES192-GCM")]
        Aes192Gcm = 0x3,
        /// The 256 bit-length version of AES in Galois/Counter mode.
        [Description("AES256-GCM")]
        Aes256Gcm = 0x4,
    }
    /// Various flags governing the volume files' handling behavior.

    [Serializable]
    [Flags]
    internal enum VolumeFlags
    {
        /// <summary>
        /// Zero. HasFlag(VolumeFlags.None) is true for any value, so test for no flags with ==
        /// None.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Bit 0. The flags are single bits and combine with bitwise OR.
        /// </summary>
        ReadOnly = 0x1,
        /// Currently not used.
        ImageFixed = 0x2,
        /// Currently not used.
        TextFixed = 0x4,
        /// <summary>
        /// The values jump from 0x4 to 0x20, leaving 0x8 and 0x10 without a member; Mask excludes
        /// those two bits.
        /// </summary>
        EDocFixed = 0x20,
        WriteOnce = 0x40,
        Logical = 0x80,
        Checksums = 0x100,
        Offline = 0x200,
        Encrypt = 0x400,
        Compress = 0x800,
        /// <summary>
        /// Mask = 0xFE7 is the OR of every flag above: 0x1|0x2|0x4 = 0x7, 0x20|0x40|0x80 = 0xE0,
        /// and 0x100|0x200|0x400|0x800 = 0xF00. ANDing a value with Mask clears 0x8, 0x10 and every
        /// bit above 0x800. A new flag is dropped by that AND unless Mask is extended to include
        /// it.
        /// </summary>
        Mask = 0xFE7,
    }
    /// Specifies the volume format version of the volume. Version is not used for pre-V6 format.

    [Serializable]
    public enum VolumeFormatVersion
    {
        /// <summary>
        /// No member has the value 0, so default(VolumeFormatVersion) is not a named version. Each
        /// value equals its format number, 6 to 8.
        /// </summary>
        Version6 = 0x6,
        Version7 = 0x7,
        Version8 = 0x8,
    }
    /// Options for volume reader initialization.

    public enum VolumeReaderOptions
    {
        /// No initialization options.
        None = 0x0,
        /// Rolled over, read-only volumes only.
        ReadOnly = 0x1,
        /// Writable volumes only.
        WritableOnly = 0x2,
        /// Fixed volumes only.
        FixedOnly = 0x3,
        /// Removable volumes only.
        RemovableOnly = 0x4,
        /// Logical volumes only.
        LogicalOnly = 0x5,
        /// Physical volumes only.
        PhysicalOnly = 0x6,
        /// Source volumes only.
        SourceOnly = 0x7,
        /// Volumes with free space only.
        AppendableOnly = 0x8,
        /// Volumes that can accept new data.
        CreatableOnly = 0x9,
    }
    /// Specifies required and optional volume properties.

    [Flags]
    public enum VolumeReaderProperties
    {
        /// <summary>
        /// Zero. HasFlag(None) is true for every value, so test for no properties with == None.
        /// </summary>
        None = 0x0,
        /// Required volume property.
        Id = 0x1,
        /// Optional volume property.
        Name = 0x2,
        /// Optional volume property (requires ID).
        FixedPath = 0x4,
        /// Optional volume property (requires ID).
        RemovablePath = 0x8,
        /// Optional volume property (requires ID).
        MaximumSize = 0x10,
        /// Optional volume property (requires ID).
        SourceVolumeId = 0x20,
        /// Optional volume property (requires ID).
        Flags = 0x40,
        /// Optional volume property (requires ID).
        IsMounted = 0x80,
        /// Optional volume property (requires ID).
        IsLocked = 0x100,
        /// Optional volume property (only used if ID is 0).
        LocalId = 0x200,
        /// Optional read-only volume property (requires ID).
        RolloverPeriod = 0x400,
        /// Optional read-only volume property (requires ID).
        RolloverUnit = 0x800,
        /// Optional read-only volume property (requires ID).
        RolloverBaseDate = 0x1000,
        /// Optional read-only volume property (requires ID).
        RolloverDate = 0x2000,
        /// <summary>
        /// The next single bit after RolloverDate (0x2000), bit 14. There is no combined member, so
        /// asking for every property means ORing the members together.
        /// </summary>
        EncryptionAlgorithm = 0x4000,
    }
    /// <para>Represents (volume) rights that can be assigned individually to users or groups.</para>
    ///               <para>Note that individual rights are fundamentally different than <span class="selflink">volume rights</span>.</para>

    [Flags]
    public enum VolumeRights
    {
        /// Right to read pages.
        ReadData = 0x1,
        /// Right to write pages.
        WriteData = 0x2,
        /// Right to add pages.
        AppendData = 0x4,
        /// <summary>
        /// Bit 3, the top of the four data bits 0x1 to 0x8. Write = 0xE = 0x2|0x4|0x8 and does not
        /// include ReadData. Read = 0x20001 = ReadData|ReadPermissions. FullControl = 0xF000F
        /// combines these four bits with Delete through TakeOwnership (0x10000 to 0x80000).
        /// </summary>
        CreateDocument = 0x8,
        /// Right to delete volume entry.
        Delete = 0x10000,
        /// Read permissions of the volume.
        ReadPermissions = 0x20000,
        /// Modify permissions of the volume.
        ChangePermissions = 0x40000,
        /// Change owner permission of the volume.
        TakeOwnership = 0x80000,
        /// VolumeRights.ReadData + VolumeRights.ReadPermissions
        Read = 0x20001,
        /// VolumeRights.WriteData + VolumeRights.AppendData + VolumeRights.CreateDocument (supersets VolumeRights.AppendData)
        Write = 0xE,
        /// A combination of all VolumeRights.
        FullControl = 0xF000F,
    }
    /// Specifies the frequency or cycle by which to rollover a logical volume.

    [Serializable]
    public enum VolumeRolloverUnit
    {
        /// Do not rollover daily, weekly, or cyclically based on the specified period.
        None = 0x0,
        /// <summary>
        /// Daily, Weekly and Monthly are sequential values, not flags, so they cannot be combined.
        /// None, at 0, is the default.
        /// </summary>
        Daily = 0x1,
        Weekly = 0x2,
        Monthly = 0x3,
    }
    /// Used only by operations dealing with accessing or modifying an existing volume (creation is possible through binary reader).

    [Serializable]
    public enum VolumeType
    {
        /// <summary>
        /// Zero, so an unset VolumeType reads as Physical.
        /// </summary>
        Physical = 0x0,
        /// Currently only physical volumes are supported.
        Logical = 0x1,
    }
    /// Specifies from which part of the pages to position a watermark.

    public enum WatermarkPosition
    {
        /// <summary>
        /// The nine positions form a 3 by 3 grid in row order, where value = row * 3 + column,
        /// counting from 0 at the top left. For example, BottomCenter = 2 * 3 + 1 = 7 and
        /// DeadCenter = 1 * 3 + 1 = 4. Reordering the members breaks this mapping.
        /// </summary>
        TopLeft = 0x0,
        TopCenter = 0x1,
        TopRight = 0x2,
        MiddleLeft = 0x3,
        DeadCenter = 0x4,
        MiddleRight = 0x5,
        BottomLeft = 0x6,
        BottomCenter = 0x7,
        BottomRight = 0x8,
    }
    /// Represents the X509RevocationCheckMode that should be assigned to an X509Chain when certifcates are evaluated.

    public enum X509RevocationCheckMode
    {
        /// The system does not try to use the revocation list to verify the status of a certificate.
        None = 0x0,
        /// The revocation flag is ignored when the chain is built. This is the default for an X509Chain instance.
        EndCertificateOnly = 0x1,
        /// The entire chain is included in the revocation check.
        EntireChain = 0x2,
        /// Exclude root certificate from revocation check.
        ExcludeRoot = 0x3,
    }
}
namespace Obnevio.RepositoryAccess.Activity {
    /// Provides information about the source of the activity record, the Obnevio repository activity log or Obnevio repository notifications.

    public enum ActivityRecordSource
    {
        /// The source of the activity record is unknown.
        Unknown = 0x0,
        /// The source of the activity record is the Obnevio repository activity log.
        ActivityLog = 0x1,
        /// The source of the activity record is the Obnevio repository notifications.
        Notification = 0x2,
    }
    /// <para>Describes the types of activity logged while connected to a repository,</para>
    ///               <para>which may be used for engagement metrics or for security.</para>

    [Serializable]
    public enum ActivityType
    {
        /// No value specified.
        Unknown = 0x0,
        /// Log entry created when a user creates an entry.
        CreateEntry = 0x1,
        /// Log entry created when a user deletes an entry.
        DeleteEntry = 0x2,
        /// Log entry created when a user copies an entry.
        CopyEntry = 0x3,
        /// Log entry created when a user moves an entry.
        MoveEntry = 0x4,
        /// Log entry created when a user moves an entry from one volume to another.
        MigrateDocument = 0x5,
        /// Log entry created when a user sets a field value.
        SetFieldValue = 0x6,
        /// Log entry created when a user unsets a field value.
        UnsetFieldValue = 0x7,
        /// Log entry created when a user assigns a template (metadata definition) to an entry.
        AssignTemplate = 0x8,
        /// Log entry created when a user saves a new version of the document.
        WriteEDoc = 0x9,
        /// Log entry created when a user creates a page.
        CreatePage = 0xA,
        /// Log entry created when a user removes a page.
        DeletePage = 0xB,
        /// Log entry created when a user copies a page.
        CopyPage = 0xC,
        /// Log entry created when a user moves a page.
        MovePage = 0xD,
        /// Log entry created when a user adds or updates a page.
        WritePage = 0xE,
        /// Log entry created when a user creates an annotation.
        CreateAnnotation = 0xF,
        /// Log entry created when a user deleted an annotation.
        DeleteAnnotation = 0x10,
        /// Log entry created when a user modifies an annotation.
        ModifyAnnotation = 0x11,
        /// Log entry created when a user assigns a tag.
        AssignTag = 0x12,
        /// Log entry created when a user unassigns a tag.
        UnassignTag = 0x13,
        /// Log entry created when a field is deleted.
        DeleteField = 0x14,
        /// Log entry created when a field is modified. The field can be one of the user-defined metadata fields or any of the system-generated metadata fields (such as Creation Date, Last Modified Date, Name etc).
        ModifyField = 0x15,
        /// Log entry created when a repository option is set.
        SetRepositoryOption = 0x16,
        /// Log entry created when an entry is released.
        ReleaseEntry = 0x17,
        /// Log entry created when an entry is restored.
        RestoreEntry = 0x18,
        /// Log entry created when an annotation is moved.
        MoveAnnotation = 0x19,
        /// Log entry created when a document is signed, and the signature is added to the audit trail of the document.
        CreateDocumentSignature = 0x1A,
        /// Log entry created when a signature is deleted from the audit trail of a document.
        DeleteDocumentSignature = 0x1B,
        /// Log entry created when an alternate EDoc for a document is added or modified.
        WriteAlternateEdoc = 0x1C,
        /// Log entry created when a user controls version permissions (versioning an unversioned document, checking out/in a versioned document) or initiates reversioning of a versioned document.
        Versioning = 0x1D,
        /// Log entry created when an entry link is created.
        CreateEntryLink = 0x1E,
        /// Log entry created when an entry link is deleted.
        DeleteEntryLink = 0x1F,
        /// Log entry created when an entry is locked.
        LockEntry = 0x20,
        // Other name of Unknown, as older code names it.
        None = Unknown,
    }
    /// Represents an activity log reader which allows you to read activity records from the repository's acitvity log.

    public interface IActivityLogReader
    {
        /// <summary>
        /// Gets the current activity record in the activity log.
        /// </summary>
        ActivityRecord Item { get; }
        /// <summary>
        /// Gets the session of this activity log reader.
        /// </summary>
        ISession Session { get; }
        /// <summary>
        /// Closes the activity log reader and releases any resources associated with it.
        /// </summary>
        void Close();
        /// <summary>
        /// Returns an enumerator that iterates through this activity log reader.
        /// </summary>
        /// <returns>
        /// An enumerator for this activity log reader.
        /// </returns>        
        System.Collections.Generic.IEnumerator<ActivityRecord> GetEnumerator();
        /// <summary>
        /// Reads an ActivityRecord from the activity log. This method should be called before accessing the activity record's data.
        /// </summary>
        /// <returns>
        /// Returns true if an activity record was successfully read and false otherwise.
        /// </returns>
        bool Read();
        /// <summary>
        /// Resets or rewinds the reader to its initial position.
        /// </summary>        
        void Reset();
    }
    /// Represents a notification manager that's used to manage the queuing system and subscriptions used for receiving notifications of activity in a repository

    public interface INotificationManager : IDisposable
    {
        /// <summary>
        /// Gets an integer representing the last error that occured with this notification manager.
        /// </summary>
        int ErrorCode { get; }
        /// <summary>
        /// Gets a string representing the last error message that has occured with this notification manager.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// Gets or sets an operation identifier for this notification manager.
        /// </summary>
        string InternalCode { get; set; }
        /// <summary>
        /// Gets a boolean indicating whether this notification manager is successfully connected to the endpoint.
        /// </summary>
        bool IsConnected { get; }
        /// <summary>
        /// Gets the number of notifications currently waiting in the queue.
        /// </summary>
        int QueuedNotificationsCount { get; }
        /// <summary>
        /// Gets the session for this notification manager.
        /// </summary>
        ISession Session { get; }
        /// <summary>
        /// Gets the number of active subscriptions.
        /// </summary>
        int SubscriptionCount { get; }
        /// <summary>
        /// Gets an IEnumerable of the current subscriptions.
        /// </summary>
        System.Collections.Generic.IEnumerable<NotificationSubscription> Subscriptions { get; }
        /// <summary>
        /// Stops execution of any currently blocked calls waiting for next notification.
        /// </summary>        
        void CancelWait();
        /// <summary>
        /// Changes one of the subscriptions being watched by this notification manager. This can be used to add or remove activities to or from the subscription.
        /// </summary>
        /// <param name="subscriptionId">
        /// The ID of the subscription to change.
        /// </param>
        /// <param name="newActivities"> 
        /// The new collection of <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationActivities"/> to watch for this subscription. Setting this to NotificationActivities.None will effectively disable notification messages for this subscription without disabling the subscription itself.
        /// </param>
        /// <param name="newActivityVector"> An optional field to be used with the Bit Vector expression option.</param>
        void ChangeSubscription(int subscriptionId, NotificationActivities newActivities, System.Collections.BitArray newActivityVector = null);
        /// <summary>
        /// Changes one of the subscriptions being watched by this notification manager. This can be used to add or remove activities to or from the subscription.
        /// </summary>
        /// <param name="subscription">
        /// The <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationSubscription"/> to change.
        /// </param>
        /// <param name="newActivities">
        /// The new collection of <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationActivities"/> to watch for this subscription. Setting this to NotificationActivities.None will effectively disable notification messages for this subscription without disabling the subscription itself.
        /// </param>
        /// <param name="newActivityVector"> An optional field to be used with the Bit Vector expression option.</param>
        void ChangeSubscription(NotificationSubscription subscription, NotificationActivities newActivities, System.Collections.BitArray newActivityVector = null);
        /// <summary>
        /// Connects to the notification message queue server in preparation for receiving notifications. If this notification manager does not have a connection active, one will be created.
        /// </summary>
        void Connect();
        /// <summary>
        /// Disconnects this notification manager from the queue server. Does not shut down the external processor or delete any subscriptions registered with the queue server.
        /// </summary>
        void Disconnect();
        /// <summary>
        /// Dequeues any notifications that arrived on the queue and setup <see cref="T:Obnevio.RepositoryAccess.Activity.Notification"/> objects for them.
        /// </summary>        
        void EnqueueNotifications();
        /// <summary>
        /// Stops execution of any currently blocked calls waiting for next notification and disconnects from the queue server.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This function is designed to be used when your calling thread needs to be able to call WaitForNotification simultaneously from multple threads while shutting down the application.This is a special case usage scenario -normallyDisconnect or Dispose will be all that's required.
        /// </para>
        /// <para>
        /// This function calls CancelWait and then calls Disconnect.
        /// </para>
        /// </remarks>
        void Shutdown();
        /// <summary>
        /// Registers an external queue subscription.
        /// </summary>
        /// <param name="subSettings"> The subscription settings.</param>
        /// <param name="queueSettings">The external queue settings.</param>
        /// <returns>Returns the subscription result.</returns>
        NotificationSubscription StartExternalQueue(NotificationSubscriptionSettings subSettings, ExternalQueueSettings queueSettings);
        /// <summary>
        /// Subscribes to activity occuring in this repository, limited to the given folder or document and the given activities.
        /// </summary>
        /// <param name="entry">
        /// An <see cref="T:Obnevio.RepositoryAccess.EntryInfo"/> object specifying the folder or document to be monitored.
        /// </param>
        /// <param name="scope">  
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationSubscriptionScope"/> specifying whether to include the specified folder or document, or all folders and documents beneath it, or all folders and documents in the entire repository.
        /// </param>
        /// <param name="activities">
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationActivities"/> object specifying which activity to be notified about.
        /// </param>
        /// <param name="options">
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationSubscriptionOptions"/> object specifying other additional options for registering the notification subscription.
        /// </param>
        /// <returns>
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationSubscription"/> with details about the registered notification subscription.
        /// </returns>
        NotificationSubscription Subscribe(EntryInfo entry, NotificationSubscriptionScope scope, NotificationActivities activities, NotificationSubscriptionOptions options);
        /// <summary>
        /// Subscribes to activity occuring in this repository in all folders and documents in the entire respoitory.
        /// </summary>
        /// <param name="activities">
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationActivities"/> object specifying which activity to be notified about.
        /// </param>
        /// <param name="options">
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationSubscriptionOptions"/> object specifying other additional options for registering the notification subscription.
        /// </param>
        /// <returns>
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationSubscription"/> with details about the registered notification subscription.
        /// </returns>
        NotificationSubscription Subscribe(NotificationActivities activities, NotificationSubscriptionOptions options);
        /// <summary>
        /// Subscribes to activity occuring in this repository in all folders and documents in the entire respoitory.
        /// </summary>
        /// <param name="settings">
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationSubscriptionSettings"/> object specifying the settings for subscribing to notifications, including which activities to subscribe to, options, and scopes.
        /// </param>
        /// <returns>
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationSubscription"/> with details about the registered notification subscription.
        /// </returns>
        NotificationSubscription Subscribe(NotificationSubscriptionSettings settings);
        /// <summary>
        /// Retreives the next queued notification.
        /// </summary>
        /// <returns>
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.Notification"/> object containing information about the next queued notification, if any. This function will block until a notification is available the queue.To unblock a thread waiting on a notification to arrive, call the CancelWait method.
        /// </returns>
        /// <remarks>
        /// Shutting down the message queuing server, disconnecting from a Obnevio Server repository, or an error will cause this function to no longer block while waiting for notifications.
        /// </remarks>
        Notification TryGetNotification();
        /// <summary>
        /// Returns the subscription with given ID, or null if such a subscription does not exist.
        /// </summary>
        /// <param name="subscriptionId">
        /// The subscription ID of the subscription you want.
        /// </param>
        /// <returns>
        /// Null if a subscription with that ID does not exist, otherwise the subscription the given ID is an identifier of.
        /// </returns>
        NotificationSubscription TryGetSubscription(int subscriptionId);
        /// <summary>
        /// Unsubscribes from the given notification ID. No additional notifications will be sent for the subscription.
        /// </summary>
        /// <param name="subscriptionId">
        /// Subscription ID to be unsubscribed.
        /// </param>
        void Unsubscribe(int subscriptionId);
        /// <summary>
        /// Unsubscribes from the given notification subscription. No additional notifications will be sent for the subscription.
        /// </summary>
        /// <param name="subscription">
        ///  <see cref="T:Obnevio.RepositoryAccess.Activity.NotificationSubscription"/> that is being canceled.
        /// </param>
        void Unsubscribe(NotificationSubscription subscription);
        /// <summary>
        /// Waits until the next notification is available in the queue.
        /// </summary>
        /// <returns>
        /// The notification object containing information regarding the activity which occured.
        /// </returns>
        /// <remarks>
        /// WaitForNotification will block the current thread until a notification is available the queue. To unblock a thread waiting on a notification to arrive, call the CancelWait method.
        /// Shutting down the message queuing server, disconnecting from a Obnevio Server repository, or an error will cause this function to no longer block while waiting for notifications.
        /// </remarks>
        Notification WaitForNotification();
        /// <summary>
        /// Waits for the specified duration until the next notification is available in the queue.
        /// </summary>
        /// <param name="milliseconds">
        /// The maximum number of milliseconds to wait.
        /// </param>
        /// <returns>
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.Notification"/> object containing information about the notification, if the notification was found, otherwise null if the duration expired.
        /// </returns>
        /// <remarks>
        /// <para>
        /// WaitForNotification will block the current thread until a notification is found on the queue.To unblock a thread waiting on a notification to arrive, call the CancelWait method.
        /// </para>
        /// <para>
        /// Shutting down the message queuing server, disconnecting from a Obnevio Server repository, or an error will cause this function to no longer block while waiting for notifications.
        /// </para>
        /// </remarks>
        Notification WaitForNotification(int milliseconds);
        /// <summary>
        /// Waits for the specified duration until the next notification is available on the queue.
        /// </summary>
        /// <param name="timeout">
        /// A TimeSpan indicating the length of time to wait.
        /// </param>
        /// <returns>
        /// A <see cref="T:Obnevio.RepositoryAccess.Activity.Notification"/> object containing information about the notification, if the notification was found, otherwise null if the duration expired.
        /// </returns>
        /// <remarks>
        /// <para>
        /// WaitForNotification will block the current thread until a notification is found on the queue.To unblock a thread waiting on a notification to arrive, call the CancelWait method.
        /// </para>
        /// <para>
        /// Shutting down the message queuing server, disconnecting from a Obnevio Server repository, or an error will cause this function to no longer block while waiting for notifications.
        /// </para>
        /// </remarks>
        Notification WaitForNotification(TimeSpan timeout);
    }
    /// Describes the kind of message

    internal enum MessageType
    {
        /// <summary>
        /// Zero, so an unset MessageType reads as UNKNOWN. The values are sequential and are not
        /// meant to be combined.
        /// </summary>
        UNKNOWN = 0x0,
        MSG = 0x1,
        RPY = 0x2,
        ERR = 0x3,
        HLO = 0x4,
    }
    /// Represents activities that cause a notification message to be sent.

    [Flags]
    public enum NotificationActivities
    {
        /// No activity.
        None = 0x0,
        /// <summary>
        /// All = AllEntry | AllNonEntry, that is, 0x36C0000F | 0x380000 = 0x36F8000F. The two
        /// groups share no bits, and every single-activity member below falls in exactly one of
        /// them.
        /// </summary>
        All = 0x36F8000F,
        /// <summary>
        /// 0x36C0000F is made up of CreateEntry, DeleteEntry, CopyEntry and MoveEntry (0xF),
        /// ReleaseEntry and RestoreEntry (0xC00000), the two signature bits (0x6000000), and
        /// Versioning with OtherEntryMetadata (0x30000000).
        /// </summary>
        AllEntry = 0x36C0000F,
        /// Any activity that changes an entry's path in the repository.
        AllPathChange = 0x80000F,
        /// <summary>
        /// 0x380000 = DeleteField | ModifyField | ModifyOption, that is, 0x80000 + 0x100000 +
        /// 0x200000.
        /// </summary>
        AllNonEntry = 0x380000,
        /// An entry has been created and resides within the subscription's scope.
        CreateEntry = 0x1,
        /// An entry has been deleted.
        DeleteEntry = 0x2,
        /// An entry has been copied to a destination inside the subscription's scope.
        CopyEntry = 0x4,
        /// An entry has been moved to a destination inside the subscription's scope, or moved out of the subscription's scope.
        MoveEntry = 0x8,
        /// A metadata field has been deleted.
        DeleteField = 0x80000,
        /// A metadata field has been changed.
        ModifyField = 0x100000,
        /// A repository's option (property) has been changed.
        ModifyOption = 0x200000,
        /// <summary>
        /// Included in AllEntry but not in AllPathChange. AllPathChange is 0x80000F, which is
        /// RestoreEntry plus the four entry bits.
        /// </summary>
        ReleaseEntry = 0x400000,
        /// A deleted entry has been restored.
        RestoreEntry = 0x800000,
        /// A digital signature has been added to a document.
        CreateDocumentSignature = 0x2000000,
        /// A digital signature has been removed from a document.
        DeleteDocumentSignature = 0x4000000,
        /// Some change to versioning has occured, such as assigning a new fixed/labeled version, checking in or out, or putting a document under version control.
        Versioning = 0x10000000,
        /// <summary>
        /// Bit 29, the highest bit in use. Bits 0x10 to 0x40000, 0x1000000 and 0x8000000 have no
        /// member. A new activity placed on one of those bits is left out of All, AllEntry and
        /// AllNonEntry until the matching composite values are widened.
        /// </summary>
        OtherEntryMetadata = 0x20000000,
    }
    /// Options that can be applied when creating a notification subscription.

    [Flags]
    public enum NotificationSubscriptionOptions
    {
        /// <summary>
        /// Zero. HasFlag(None) is always true, so check for no options with == None.
        /// </summary>
        None = 0x0,
        /// Only add notifications for activity not occuring in the same User session.
        OtherSessionsOnly = 0x1,
        /// Only add notifications for activity on non-zero-page indexed entries.
        IndexedEntriesOnly = 0x2,
    }
    /// The scope describes how widely to look for events that match a subscription rule.

    public enum NotificationSubscriptionScope
    {
        /// All folders and documents in the entire repository.
        All = 0x0,
        /// The folder and all descendant folders/items.
        FolderTree = 0x1,
        /// Only the folder or document itself.
        SingleEntry = 0x2,
    }
    /// Describes options for which message queuing system to use

    public enum QueuingSystem
    {
        /// Microsoft Message Queuing (MSMQ)
        Msmq = 0x0,
        /// Amazon Simple Queue Service (SQS)
        AwsSqs = 0x1,
        /// RabbitMQ
        RabbitMQ = 0x2,
    }
    /// Type of versioning activity being performed.

    public enum VersioningActivityType
    {
        /// Entry has been put under version control.
        PutUnderVersionControl = 0x0,
        /// Entry has been checked-in.
        CheckIn = 0x1,
        /// The document has been checked-out.
        CheckOut = 0x2,
    }
}
namespace Obnevio.RepositoryAccess.Admin {
    /// Indicates how this operation should be performed.

    [Flags]
    public enum DeleteRepositoryOptions
    {
        /// Perform a standard best-effort deletion, without unmounting all active volumes first
        None = 0x0,
        /// Force the unmounting (disconnecting) of any active or idle connections before deleting the repository
        ForceUnmount = 0x1,
    }
    /// Indicates how this operation should be performed.

    [Flags]
    public enum DetachRepositoryOptions
    {
        /// Perform a standard best-effort detachment, without unmounting all active volumes first
        None = 0x0,
        /// Force the unmounting (disconnecting) of any active or idle connections before deleting the repository
        ForceUnmount = 0x1,
    }
    /// Describes options for how to perform the unmount operation.

    [Flags]
    public enum UnmountRepositoryOptions
    {
        /// Perform a standard best-effort unmount, without unmounting all active volumes first
        None = 0x0,
        /// Force the unmounting (disconnecting) of any active or idle connections before unmounting the repository
        ForceUnmount = 0x1,
    }
}
