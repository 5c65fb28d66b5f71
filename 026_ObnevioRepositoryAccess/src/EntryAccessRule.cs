using System;
using System.Linq;
using System.Security.AccessControl;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Access rule that applies to an entry.</summary>
    [Serializable]
    public sealed class EntryAccessRule : CommonAccessRule, System.Runtime.Serialization.ISerializable
    {
        /// <summary>The object that this <see cref="EntryAccessRule" /> is inherited from.</summary>
        public string InheritedFrom => Inherited;

        /// <summary>The representation of permissions that are allowed or denied by this access rule.</summary>
        public EntryRights EntryRights => (EntryRights)AccessMask;

        /// <summary>Gets the Obnevio entry access scope for this access rule.</summary>
        /// <remarks>
        /// Derived from <see cref="GetEntryAccessScope(InheritanceFlags, PropagationFlags)"/>.
        /// </remarks>
        public EntryAccessScope EntryAccessScope => GetEntryAccessScope(InheritanceFlags, PropagationFlags);

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryAccessRule" /> class by using the specified values.
        /// </summary>
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="entryRights">The permissions to add to this access rule.</param>
        /// <param name="type">AccessControlType.Allow or AccessControlType.Deny</param>
        /// <remarks>
        /// Inheritance flags will be <see cref="InheritanceFlags.ContainerInherit"/> and <see cref="InheritanceFlags.ObjectInherit"/>, which  is equivalent to 
        /// <see cref="EntryAccessScope.All"/> and is the most common inheritance type.
        /// </remarks>
        public EntryAccessRule(LFIdentityReference identity, EntryRights entryRights, AccessControlType type)
            : base(identity, (int)entryRights, isInherited: false, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryAccessRule" /> class by using the specified values.
        /// </summary>
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="entryRights">The permissions to add to this access rule.</param>
        /// <param name="type">AccessControlType.Allow or AccessControlType.Deny</param>
        /// <remarks>
        /// Inheritance flags will be <see cref="InheritanceFlags.ContainerInherit"/> and <see cref="InheritanceFlags.ObjectInherit"/>, which  is equivalent to 
        /// <see cref="EntryAccessScope.All"/> and is the most common inheritance type.
        /// </remarks>
        public EntryAccessRule(System.Security.Principal.IdentityReference identity, EntryRights entryRights, AccessControlType type)
            : base(identity, (int)entryRights, isInherited: false, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryAccessRule" /> class by using the specified values.
        /// </summary>
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="entryRights">The permissions to add to this access rule.</param>
        /// <param name="type">AccessControlType.Allow or AccessControlType.Deny</param>
        /// <remarks>
        /// Inheritance flags will be <see cref="InheritanceFlags.ContainerInherit"/> and <see cref="InheritanceFlags.ObjectInherit"/>, which is equivalent to 
        /// <see cref="EntryAccessScope.All"/> and is the most common inheritance type.
        /// </remarks>
        public EntryAccessRule(AccountReference identity, EntryRights entryRights, AccessControlType type)
            : base(identity, (int)entryRights, isInherited: false, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryAccessRule" /> class by using the specified values.
        /// </summary>
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="entryRights">The permissions to add to this access rule.</param>
        /// <param name="inheritanceFlags">The inheritance flags for this access rule.</param>
        /// <param name="propagationFlags">The propagation flags for this access rule.</param>
        /// <param name="type">AccessControlType.Allow or AccessControlType.Deny</param>
        public EntryAccessRule(LFIdentityReference identity, EntryRights entryRights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
            : base(identity, (int)entryRights, isInherited: false, inheritanceFlags, propagationFlags, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryAccessRule" /> class by using the specified values.
        /// </summary>
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="entryRights">The permissions to add to this access rule.</param>
        /// <param name="inheritanceFlags">The inheritance flags for this access rule.</param>
        /// <param name="propagationFlags">The propagation flags for this access rule.</param>
        /// <param name="type">AccessControlType.Allow or AccessControlType.Deny</param>
        public EntryAccessRule(AccountReference identity, EntryRights entryRights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
            : base(identity, (int)entryRights, isInherited: false, inheritanceFlags, propagationFlags, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryAccessRule" /> class by using the specified values.
        /// </summary>
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="entryRights">The permissions to add to this access rule.</param>
        /// <param name="scope">The Obnevio entry scope for this access rule.</param>
        /// <param name="type">AccessControlType.Allow or AccessControlType.Deny</param>
        public EntryAccessRule(LFIdentityReference identity, EntryRights entryRights, EntryAccessScope scope, AccessControlType type) :
            base(identity, (int)entryRights, isInherited: false, GetInheritanceFlags(scope), GetPropagationFlags(scope), type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryAccessRule" /> class by using the specified values.
        /// </summary>
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="entryRights">The permissions to add to this access rule.</param>
        /// <param name="scope">The Obnevio entry scope for this access rule.</param>
        /// <param name="type">AccessControlType.Allow or AccessControlType.Deny</param>
        public EntryAccessRule(System.Security.Principal.IdentityReference identity, EntryRights entryRights, EntryAccessScope scope, AccessControlType type) :
            base(identity, (int)entryRights, isInherited: false, GetInheritanceFlags(scope), GetPropagationFlags(scope), type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryAccessRule" /> class by using the specified values.
        /// </summary>
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="entryRights">The permissions to add to this access rule.</param>
        /// <param name="scope">The Obnevio entry scope for this access rule.</param>
        /// <param name="type">AccessControlType.Allow or AccessControlType.Deny</param>
        public EntryAccessRule(AccountReference identity, EntryRights entryRights, EntryAccessScope scope, AccessControlType type) :
            base(identity, (int)entryRights, isInherited: false, GetInheritanceFlags(scope), GetPropagationFlags(scope), type)
        {
        }

        /// <summary>
        /// Only this internal constructor, and the one after it, can set isInherited. Every public
        /// constructor fixes it to false, so callers outside the assembly cannot mark a rule as
        /// inherited.
        /// </summary>
        internal EntryAccessRule(LFIdentityReference identity, EntryRights entryRights, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type) :
            base(identity, (int)entryRights, isInherited, inheritanceFlags, propagationFlags, type)
        {
        }

        /// <summary>
        /// Same as the constructor above, but for an AccountReference identity. Both pass the
        /// rights to the base as an int, and EntryRights casts the AccessMask back the same way.
        /// </summary>
        internal EntryAccessRule(AccountReference identity, EntryRights entryRights, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type) :
            base(identity, (int)entryRights, isInherited, inheritanceFlags, propagationFlags, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryAccessRule" /> class using serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected EntryAccessRule(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with the data needed to serialize the target object.</summary>
        /// <param name="info">The object to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// <paramref name="info" /> is <see langword="null" />.</exception>
        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // No fields are added beyond the base rule, so the base data is all that is
            // serialized. The serialization constructor likewise passes straight to the base.
            base.GetObjectData(info, context);
        }

        /// <summary>Gets the Inheritance flags for the given Obnevio entry access scope.</summary>
        /// <param name="scope">The <see cref="EntryAccessScope" />.</param>
        /// <returns>The corresponding <see cref="InheritanceFlags" />.</returns>
        public static InheritanceFlags GetInheritanceFlags(EntryAccessScope scope)
        {
            // Every named scope here maps to a flag pair that GetEntryAccessScope turns back into
            // the same scope, so the two methods must be changed together. For example,
            // FoldersOnly gives ContainerInherit with InheritOnly, and that pair reads back as
            // FoldersOnly.
            switch (scope)
            {
                // InheritOnly in the matching propagation flags means the rule skips this entry
                // and reaches only the documents below it.
                case EntryAccessScope.DocumentsOnly:
                    return InheritanceFlags.ObjectInherit;
                // NoPropagateInherit has no effect without inheritance flags. The reverse mapping
                // ignores propagation whenever inheritance is None, so this pair still reads back
                // as ThisEntry.
                case EntryAccessScope.ThisEntry:
                    return InheritanceFlags.None;
                // Folders and FoldersOnly share these inheritance flags. Only the propagation
                // flags tell them apart: None for Folders, InheritOnly for FoldersOnly.
                case EntryAccessScope.Folders:
                    return InheritanceFlags.ContainerInherit;
                case EntryAccessScope.FoldersOnly:
                    return InheritanceFlags.ContainerInherit;
                // Immediate, ImmediateChildren, NotThisEntry and All all share ContainerInherit
                // with ObjectInherit. GetPropagationFlags alone separates them.
                case EntryAccessScope.Immediate:
                    return InheritanceFlags.ContainerInherit|InheritanceFlags.ObjectInherit;
                case EntryAccessScope.ImmediateChildren:
                    return InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                case EntryAccessScope.ImmediateDocuments:
                    return InheritanceFlags.ObjectInherit;
                case EntryAccessScope.NotThisEntry:
                    return InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                case EntryAccessScope.All:
                    return InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                // An unlisted value, including Invalid, gets no inheritance. With the default
                // propagation of None, it reads back as ThisEntry, not as the value passed in.
                default:
                    return InheritanceFlags.None;
            }
        }

        /// <summary>Gets the Propagation flags for the given Obnevio entry access scope.</summary>
        /// <param name="scope">The <see cref="EntryAccessScope" />.</param>
        /// <returns>The corresponding <see cref="PropagationFlags" />.</returns>
        public static PropagationFlags GetPropagationFlags(EntryAccessScope scope)
        {
            // Under the standard flag meanings, InheritOnly keeps the rule off this entry, and
            // NoPropagateInherit stops inheritance after the first level below it.
            switch (scope)
            {
                case EntryAccessScope.DocumentsOnly:
                    return PropagationFlags.InheritOnly;
                case EntryAccessScope.ThisEntry:
                    return PropagationFlags.NoPropagateInherit;
                case EntryAccessScope.Folders:
                    return PropagationFlags.None;
                case EntryAccessScope.FoldersOnly:
                    return PropagationFlags.InheritOnly;
                // Immediate applies to this entry and to its direct child folders and documents,
                // but not further down.
                case EntryAccessScope.Immediate:
                    return PropagationFlags.NoPropagateInherit;
                // ImmediateChildren combines both flags: direct children only, not this entry and
                // not deeper levels.
                case EntryAccessScope.ImmediateChildren:
                    return PropagationFlags.NoPropagateInherit | PropagationFlags.InheritOnly;
                case EntryAccessScope.ImmediateDocuments:
                    return PropagationFlags.NoPropagateInherit | PropagationFlags.InheritOnly;
                case EntryAccessScope.NotThisEntry:
                    return PropagationFlags.InheritOnly;
                case EntryAccessScope.All:
                    return PropagationFlags.None;
                // Pairs with the None inheritance returned for an unlisted scope. Together they
                // read back as ThisEntry.
                default:
                    return PropagationFlags.None;
            }
        }

        /// <summary>Gets the Obnevio entry access scope for the specified inheritance and propagation flags.</summary>
        /// <param name="inheritanceFlags">The <see cref="InheritanceFlags" />.</param>
        /// <param name="propagationFlags">The <see cref="PropagationFlags" />.</param>
        /// <returns>The corresponding <see cref="EntryAccessScope" />.</returns>
        public static EntryAccessScope GetEntryAccessScope(InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags)
        {
            // This check comes first and ignores propagation, so any propagation flags read as
            // ThisEntry when inheritance is None. Moving it below the other checks would change
            // that: pairs such as None with InheritOnly would then fall through to Invalid.
            if(inheritanceFlags == InheritanceFlags.None)
            {
                return EntryAccessScope.ThisEntry;
            }
            // All the checks below compare with ==, so a flag pair carrying any bit beyond those
            // named matches nothing and falls through to Invalid.
            if(inheritanceFlags == InheritanceFlags.ContainerInherit && propagationFlags == PropagationFlags.None)
            {
                return EntryAccessScope.Folders;
            }
            if (inheritanceFlags == (InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit) && propagationFlags == PropagationFlags.None)
            {
                return EntryAccessScope.All;
            }
            // Same inheritance as All but with InheritOnly: the rule reaches everything below this
            // entry and not the entry itself.
            if (inheritanceFlags == (InheritanceFlags.ContainerInherit|InheritanceFlags.ObjectInherit) && propagationFlags == PropagationFlags.InheritOnly)
            {
                return EntryAccessScope.NotThisEntry;
            }
            if (inheritanceFlags == InheritanceFlags.ContainerInherit && propagationFlags == PropagationFlags.InheritOnly)
            {
                return EntryAccessScope.FoldersOnly;
            }
            if (inheritanceFlags == InheritanceFlags.ObjectInherit && propagationFlags == PropagationFlags.InheritOnly)
            {
                return EntryAccessScope.DocumentsOnly;
            }
            // NoPropagateInherit alone with both inheritance flags means this entry plus its
            // direct children, which is Immediate.
            if (inheritanceFlags == (InheritanceFlags.ContainerInherit|InheritanceFlags.ObjectInherit) && propagationFlags == PropagationFlags.NoPropagateInherit)
            {
                return EntryAccessScope.Immediate;
            }
            // Both propagation flags must be set together. NoPropagateInherit alone was already
            // matched as Immediate above.
            if (inheritanceFlags == (InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit) && propagationFlags == (PropagationFlags.NoPropagateInherit | PropagationFlags.InheritOnly))
            {
                return EntryAccessScope.ImmediateChildren;
            }
            // ObjectInherit with both propagation flags means only the documents directly inside
            // this entry.
            if (inheritanceFlags == InheritanceFlags.ObjectInherit && propagationFlags == (PropagationFlags.NoPropagateInherit | PropagationFlags.InheritOnly))
            {
                return EntryAccessScope.ImmediateDocuments;
            }
            // Pairs that no scope produces end here. Examples are ObjectInherit with None,
            // ContainerInherit with NoPropagateInherit, and ObjectInherit with NoPropagateInherit
            // alone. EntryAccessScope can therefore return Invalid for rules that were built from
            // raw flags.
            return EntryAccessScope.Invalid;
        }
    }
}
