/*
 * Stores a field-rights value as an access rule for three identity types, casting it into the base
 * class's integer access mask and reading it back as FieldRights.
 */
using System.Security.AccessControl;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    public sealed class FieldAccessRule : CommonAccessRule
    {
        /// <summary>
        /// The cast reverses each constructor's int cast, returning the same flags.
        /// </summary>
        public FieldRights FieldRights => (FieldRights)AccessMask;

        /// <summary>
        /// Each constructor passes InheritanceFlags.None and PropagationFlags.None.
        /// </summary>
        public FieldAccessRule(MileVia.Security.Principal.LFIdentityReference identity, FieldRights fieldRights, AccessControlType type)
            : base(identity, (int)fieldRights, false, InheritanceFlags.None, PropagationFlags.None, type)
        {
        }

        public FieldAccessRule(IdentityReference identity, FieldRights fieldRights, AccessControlType type)
            : base(identity, (int)fieldRights, false, InheritanceFlags.None, PropagationFlags.None, type)
        {
        }

        public FieldAccessRule(AccountReference identity, FieldRights fieldRights, AccessControlType type)
            : base(identity, (int)fieldRights, false, InheritanceFlags.None, PropagationFlags.None, type)
        {
        }
    }
}
