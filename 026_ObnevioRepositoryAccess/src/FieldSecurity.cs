using System;
using System.Text;
using System.Security;
using System.ServiceModel;
using System.Security.AccessControl;
using System.Runtime.Serialization;
using Obnevio.RepositoryAccess.Properties;
using MileVia.Security.AccessControl;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents the security descriptor for a Obnevio Repository. Specifies the
    /// access control and audit rules for the object.
    /// </summary>
    /// <seealso cref="FieldRights"/>
    [Serializable]
    public class FieldSecurity : ObnevioObjectSecurity
    {
        /// <inheritdoc />
        public FieldSecurity() { }

        /// <inheritdoc />
        /// <param name="info"><inheritdoc/></param>
        /// <param name="context"><inheritdoc/></param>
        protected FieldSecurity(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <inheritdoc />
        /// <param name="info"><inheritdoc/></param>
        /// <param name="context"><inheritdoc/></param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Gets the effective rights of the connected user.
        /// </summary>
        /// <value>
        /// The effective rights.
        /// </value>
        public FieldRights EffectiveRights
        {
            get { return (FieldRights)this.EffectiveRightsMask; }
        }

        /// <summary>
        /// Gets type that represents the bit flag rights of the security descriptor.
        /// </summary>
        /// <value><inheritdoc/></value>
        /// <permission cref="SecurityPermission">Associated <c>Infrastructure</c> flag</permission>
        /// <seealso cref="FieldRights"/>
        public override Type AccessRightType { get { return typeof(FieldRights); } }

        /// <summary>
        /// Maps each right to its descriptor name. The boolean differs from entry to entry; what it
        /// means depends on RightNameEntry.
        /// </summary>
        private static readonly RightNameEntry[] FieldRightNames = new RightNameEntry[]
        {
            new RightNameEntry((int) FieldRights.ReadValue, AccessDescriptorConstants.FieldRightRead, false),

            new RightNameEntry((int) FieldRights.SetValue, AccessDescriptorConstants.FieldRightWriteContent, false),
            new RightNameEntry((int) FieldRights.SetValueOnce, AccessDescriptorConstants.FieldRightWriteOnce, true),
            new RightNameEntry((int) FieldRights.ModifyDefinition, AccessDescriptorConstants.FieldRightModify, true),

            new RightNameEntry((int) FieldRights.Delete, AccessDescriptorConstants.FieldRightDelete, true),
            new RightNameEntry((int) FieldRights.ReadPermissions, AccessDescriptorConstants.FieldRightReadAcl, false),
            new RightNameEntry((int) FieldRights.ChangePermissions, AccessDescriptorConstants.FieldRightWriteAcl, false),
            new RightNameEntry((int) FieldRights.TakeOwnership, AccessDescriptorConstants.FieldRightWriteOwner, true),
        };

        internal override RightNameEntry[] RightNameEntries { get { return FieldRightNames; } }

        /// <summary>
        /// Parses the builder's rights text into a mask and builds a FieldAccessRule from the
        /// account, that mask and the access type.
        /// </summary>
        internal override CommonAccessRule AccessRuleFactory(CommonAccessRuleBuilder builder)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return new FieldAccessRule(builder.Account, (FieldRights)ParseMask(builder.Rights), builder.AccessType);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldAccessRule"/> class using
        /// the specified values.
        /// </summary>
        /// <param name="identityReference">The principal that is the subject of this access rule.</param>
        /// <param name="accessMask">The access mask of this rule.</param>
        /// <param name="isInherited">This parameter is ignored.</param>
        /// <param name="inheritanceFlags">This parameter is ignored.</param>
        /// <param name="propagationFlags">This parameter is ignored.</param>
        /// <param name="type">The valid values are <see cref="AccessControlType.Allow"/> or <see cref="AccessControlType.Deny"/>.</param>
        /// <returns>A new <see cref="FieldAccessRule"/> instance using the specified values.</returns>
        public override MileVia.Security.AccessControl.AccessRule AccessRuleFactory(
            MileVia.Security.Principal.LFIdentityReference identityReference,
            int accessMask,
            bool isInherited,
            InheritanceFlags inheritanceFlags,
            PropagationFlags propagationFlags,
            AccessControlType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (identityReference == null)
            {
                throw new ArgumentNullException("identityReference");
            }
            // The inheritance and propagation arguments are dropped, since a field rule holds only
            // an identity, a mask and Allow or Deny.
            return new FieldAccessRule(identityReference, (FieldRights)accessMask, type);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldAccessRule"/> class using
        /// the specified values.
        /// </summary>
        /// <param name="identityReference">The principal that is the subject of this access rule.</param>
        /// <param name="accessMask">The access mask of this rule.</param>
        /// <param name="isInherited">This parameter is ignored.</param>
        /// <param name="inheritanceFlags">This parameter is ignored.</param>
        /// <param name="propagationFlags">This parameter is ignored.</param>
        /// <param name="type">The valid values are <see cref="AccessControlType.Allow"/> or <see cref="AccessControlType.Deny"/>.</param>
        /// <returns>A new <see cref="FieldAccessRule"/> instance using the specified values.</returns>
        public override MileVia.Security.AccessControl.AccessRule AccessRuleFactory(
            AccountReference identityReference,
            int accessMask,
            bool isInherited,
            InheritanceFlags inheritanceFlags,
            PropagationFlags propagationFlags,
            AccessControlType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (identityReference == null)
            {
                throw new ArgumentNullException("identityReference");
            }
            return new FieldAccessRule(identityReference, (FieldRights)accessMask, type);
        }

        /// <summary>
        /// Gets the type of FieldAccessRule
        /// </summary>
        /// <value><inheritdoc/></value>
        public override Type AccessRuleType { get { return typeof(FieldAccessRule); } }

        /// <summary>
        /// Common audit rule factory for all classes defined in this assembly
        /// </summary>
        /// <param name="identityReference">N/A.</param>
        /// <param name="accessMask">N/A.</param>
        /// <param name="isInherited">N/A.</param>
        /// <param name="inheritanceFlags">N/A.</param>
        /// <param name="propagationFlags">N/A.</param>
        /// <param name="flags">N/A.</param>
        /// <exception cref="NotSupportedException">Always</exception>
        /// <returns>N/A.</returns>
        public override MileVia.Security.AccessControl.AuditRule AuditRuleFactory(
            LFIdentityReference identityReference,
            int accessMask,
            bool isInherited,
            InheritanceFlags inheritanceFlags,
            PropagationFlags propagationFlags,
            AuditFlags flags)
        {
            // Audit rules cannot be created for fields. This method and AuditRuleType both throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the type of the associated audit rule.
        /// </summary>
        /// <value>N/A.</value>
        /// <exception cref="NotSupportedException">Always</exception>
        public override Type AuditRuleType { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Adds the specified access rule.
        /// </summary>
        /// <param name="rule">The <see cref="FieldAccessRule"/> representing the access rule to add.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="rule"/> is <see langword="null" />.
        /// </exception>
        /// <remarks>
        /// The added access rule does NOT take effect until you call
        /// <see cref="IFieldInfo.SaveAllPropertiesAsync"/> or
        /// <see cref="Session.PartialSaveSecurityAsync(Obnevio.RepositoryAccess.ObnevioObject,MileVia.Security.AccessControl.AccessControlSections,IEnumerable{MileVia.Security.AccessControl.AccessRule},IEnumerable{MileVia.Security.AccessControl.AccessRule},MileVia.Security.Principal.LFIdentityReference)"/>.
        /// </remarks>
        public void AddAccessRule(FieldAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            // The null check runs first, so the caller gets an ArgumentNullException named rule
            // before the base class sees the value.
            base.AddAccessRule(rule);
        }

        /// <summary>
        /// This method is not supported.
        /// </summary>
        /// <param name="targetType">This parameter is ignored.</param>
        /// <exception cref="NotSupportedException">Always</exception>
        public LFIdentityReference GetOwner(Type targetType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes access rules that contain the same security identifier and access mask
        /// as the specified access rule from the System.Security.AccessControl.
        /// </summary>
        /// <param name="rule">The <see cref="FieldAccessRule"/> representing the access rule to remove.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="rule"/> is <see langword="null" />.
        /// </exception>
        /// <returns>
        /// <see langword="true"/> if the access rule was successfully removed.
        /// <see langword="false"/> if the access rule was not removed.
        /// </returns>
        public bool RemoveAccessRule(FieldAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            return base.RemoveAccessRule(rule);
        }

        /// <summary>
        /// Removes all access rules that exactly match the specified access rule.
        /// </summary>
        /// <param name="rule">The <see cref="FieldAccessRule"/> representing the access rule to remove.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="rule"/> is <see langword="null" />.
        /// </exception>
        public void RemoveAccessRuleAll(FieldAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            base.RemoveAccessRuleAll(rule);
        }

        /// <summary>
        /// Removes the first access rule that exactly matches the specified access rule.
        /// </summary>
        /// <param name="rule">The <see cref="FieldAccessRule"/> representing the access rule to remove.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="rule"/> is <see langword="null" />.
        /// </exception>
        public void RemoveAccessRuleSpecific(FieldAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            base.RemoveAccessRuleSpecific(rule);
        }

        /// <summary>
        /// Removes all access rules and adds the specified access rule.
        /// </summary>
        /// <param name="rule">The <see cref="FieldAccessRule"/> representing the access rule to reset.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="rule"/> is <see langword="null" />.
        /// </exception>
        public void ResetAccessRule(FieldAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            base.ResetAccessRule(rule);
        }

        /// <summary>
        /// Removes all access rules that exactly match the specified access rule, and
        /// then adds the specified access rule.
        /// </summary>
        /// <param name="rule">The <see cref="FieldAccessRule"/> representing the access rule to modify.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="rule"/> is <see langword="null" />.
        /// </exception>
        public void SetAccessRule(FieldAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            base.SetAccessRule(rule);
        }

        /// <summary>
        /// This method is not supported.
        /// </summary>
        /// <param name="identity">This parameter is ignored.</param>
        /// <exception cref="NotSupportedException">Always</exception>
        public void SetOwner(AccountReference identity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a string representation of the specified right.
        /// </summary>
        /// <param name="rights">The access right.</param>
        /// <returns>The string representation of the specified right.</returns>
        public static string FieldRightsToString(FieldRights rights)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The template holds eight 3-letter codes, each followed by '|', which gives 32
            // characters. Code i therefore starts at 4*i, and FieldRightsOrder must keep the same
            // order as the template.
            StringBuilder result = new StringBuilder("Del|RAc|WAc|COw|FRd|FWr|FWO|FMd|".Length);
            for (int i = 0; i < FieldRightsOrder.Length; ++i)
            {
                // A right counts as present only when all of its bits are set. The output never
                // contains '|' and is always 24 characters long. Example: Delete plus ReadValue
                // gives "Del---------FRd---------".
                if ((rights & FieldRightsOrder[i]) == FieldRightsOrder[i])
                {
                    result.Append("Del|RAc|WAc|COw|FRd|FWr|FWO|FMd|".Substring(4 * i, 3));
                }
                else
                {
                    result.Append("---");
                }
            }
            return result.ToString();
        }

        private static readonly FieldRights[] FieldRightsOrder = new FieldRights[] {
            FieldRights.Delete, FieldRights.ReadPermissions, FieldRights.ChangePermissions,
            FieldRights.TakeOwnership, FieldRights.ReadValue, FieldRights.SetValue,
            FieldRights.SetValueOnce, FieldRights.ModifyDefinition
        };
    }
}
