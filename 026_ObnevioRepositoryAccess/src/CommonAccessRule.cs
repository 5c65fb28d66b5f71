/*
 * Defines an abstract access rule that stores every identity in security-identifier form and can
 * be serialized through ISerializable. Each public-identity constructor converts its identity
 * before handing it to the base AccessRule. Only the AccountReference constructor, and
 * deserialization, keep the original account object. GetObjectData writes the base rule's values
 * and this class's two extra fields under Constants keys. The deserialization constructor reads
 * the same keys back, so both must use matching names and types.
 */
using MileVia.Security.AccessControl;
using MileVia.Security.Principal;
using System.Runtime.Serialization;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;

using AccessRule = MileVia.Security.AccessControl.AccessRule;
using InheritanceFlags = System.Security.AccessControl.InheritanceFlags;
using PropagationFlags = System.Security.AccessControl.PropagationFlags;
using AccessControlType = System.Security.AccessControl.AccessControlType;
using IdentityReference = System.Security.Principal.IdentityReference;
using SecurityIdentifier = System.Security.Principal.SecurityIdentifier;
using Constants = Obnevio.RepositoryAccess.LegacyConstants;

namespace Obnevio.RepositoryAccess
{
    public abstract class CommonAccessRule : AccessRule, ISerializable
    {
        /// <summary>
        /// May stay null; the Inherited property turns null into an empty string for readers.
        /// </summary>
        private string inheritedFrom;

        /// <summary>
        /// Translates the identity to LFSecurityIdentifier before the base constructor sees it, and
        /// leaves AccountReference null.
        /// </summary>
        protected CommonAccessRule(LFIdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type) :
            base(identity.Translate(typeof(LFSecurityIdentifier)), accessMask, isInherited, inheritanceFlags, propagationFlags, type)
        {
        }

        /// <summary>
        /// Same as the LF variant, but translates through the System.Security.Principal
        /// SecurityIdentifier type, and also leaves AccountReference null.
        /// </summary>
        protected CommonAccessRule(IdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type) :
            base(identity.Translate(typeof(SecurityIdentifier)), accessMask, isInherited, inheritanceFlags, propagationFlags, type)
        {
        }

        protected CommonAccessRule(AccountReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
            : base(identity.LFToSecurityIdentifier(), accessMask, isInherited, inheritanceFlags, propagationFlags, type)
        {
            // This is the only constructor that records the account, so rules built from identity
            // references report a null AccountReference.
            this.AccountReference = identity;
        }

        /// <summary>
        /// Deserializes and initializes a new instance of a <c>CommonAccessRule</c>.
        /// </summary>
        /// <param name="info">The <c>SerializationInfo</c>.</param>
        /// <param name="context">The <c>StreamingContext</c>.</param>
        protected CommonAccessRule(SerializationInfo info, StreamingContext context)
            : base(SerializationUtil.LFDeserializeSecurityIdentifier((byte[])info.GetValue(Constants.INFO_IDENTITY_REFERENCE, typeof(byte[]))),
                (int)info.GetValue(Constants.INFO_ACCESS_MASK, typeof(int)),
                (bool)info.GetValue(Constants.INFO_IS_INHERITED, typeof(bool)),
                (InheritanceFlags)info.GetValue(Constants.INFO_INHERITANCE_FLAGS, typeof(InheritanceFlags)),
                (PropagationFlags)info.GetValue(Constants.INFO_PROPAGATION_FLAGS, typeof(PropagationFlags)),
                (AccessControlType)info.GetValue(Constants.INFO_ACCESS_CONTROL_TYPE, typeof(AccessControlType)))
        {
            //the parent class doesn't have a default constructor, so there
            //is no point in using it.
            this.inheritedFrom = (string)info.GetValue(Constants.INFO_INHERITED_FROM, typeof(string));
            // Each key read here must be written by GetObjectData with the same type, or GetValue
            // throws during deserialization.
            this.AccountReference = (AccountReference)info.GetValue(Constants.INFO_ACCOUNT_REFERENCE, typeof(AccountReference));
        }

        /// <summary>
        /// Serializes this <c>CommonAccessRule</c>.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityCritical]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // SerializationInfo looks values up by key, so the order of these AddValue calls does
            // not matter to the deserialization constructor.
            info.AddValue(Constants.INFO_INHERITED_FROM, this.inheritedFrom);
            info.AddValue(Constants.INFO_ACCOUNT_REFERENCE, this.AccountReference);

            //these from the base class
            info.AddValue(Constants.INFO_ACCESS_MASK, AccessMask);
            // The identity is stored as the byte array SerializationUtil produces from the rule's
            // identity cast to LFSecurityIdentifier. The deserialization constructor turns those
            // bytes back into an identifier.
            info.AddValue(Constants.INFO_IDENTITY_REFERENCE, SerializationUtil.LFSerializeSecurityIdentifier(
                (LFSecurityIdentifier)this.LFIdentityReference));
            info.AddValue(Constants.INFO_INHERITANCE_FLAGS, this.InheritanceFlags);
            info.AddValue(Constants.INFO_IS_INHERITED, this.IsInherited);
            info.AddValue(Constants.INFO_PROPAGATION_FLAGS, this.PropagationFlags);
            info.AddValue(Constants.INFO_ACCESS_CONTROL_TYPE, this.AccessControlType);
        }

        internal string Inherited
        {
            get
            {
                // Never returns null: an unset value reads as an empty string.
                return this.inheritedFrom == null ? "" : this.inheritedFrom;
            }
            set
            {
                this.inheritedFrom = value;
            }
        }

        internal int RightsMask
        {
            get
            {
                // Exposes the base AccessMask unchanged under an internal name.
                return this.AccessMask;
            }
        }

        public AccountReference AccountReference
        {
            get;
            // Only this assembly can replace the account after construction.
            internal set;
        }

    }
}
