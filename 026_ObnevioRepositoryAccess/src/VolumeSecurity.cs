using System;

using System.Xml;
using System.Security;
using MileVia.Security.Principal;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Specifies the access control and audit security for a 
    /// <see cref="Volume"/>.
    /// </summary>
    /// <seealso cref="Volume.GetSecurity(VolumeRights)" />
    /// <seealso cref="Volume.SetSecurity(VolumeSecurity)" />
    [Serializable]
    public class VolumeSecurity : ObnevioObjectSecurity
    {
        #region Constructors (2)

        /// <summary>
        /// Constructs an empty <see cref="VolumeSecurity"/> instance.
        /// </summary>
        public VolumeSecurity() { }

        /// <exclude />
        protected VolumeSecurity(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        #endregion Constructors

        #region Public Methods (11)

        /// <inheritdoc/>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        #endregion Public Methods

        #region Internal Protected Methods (4)

        internal override RightNameEntry[] RightNameEntries
        {
            get
            {
                // Binds the shared security base class to the volume table, so XML privilege names
                // and right bits are mapped with the volume-specific entries.
                return VolumeRightNames;
            }
        }

        internal override CommonAccessRule AccessRuleFactory(CommonAccessRuleBuilder builder)
        {
            // The textual rights from the builder are turned into a mask by the base class and
            // then cast to VolumeRights; bits with no VolumeRights name still pass through
            // unchanged.
            return new VolumeAccessRule(builder.Account,
                (VolumeRights)ParseMask(builder.Rights), builder.AccessType);
        }

        #endregion Protected Methods

        #region Public Properties (7)

        /// <summary>
        /// Gets the effective volume rights in this
        /// <see cref="VolumeSecurity"/> object after applying any
        /// contained denies
        /// </summary>
        public VolumeRights EffectiveRights
        {
            get
            {
                // The mask comes from the base class after denies are subtracted, so a right that
                // is both granted and denied does not appear here.
                return (VolumeRights)EffectiveRightsMask;
            }
        }
        /// <inheritdoc/>
        public override Type AccessRightType
        {
            get
            {
                return typeof(VolumeRights);
            }
        }

        /// <inheritdoc/>
        public override MileVia.Security.AccessControl.AccessRule AccessRuleFactory(LFIdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (identityReference == null)
            {
                throw new ArgumentNullException("identityReference");
            }
            return new VolumeAccessRule(identityReference, (VolumeRights)accessMask, type);
        }

        /// <inheritdoc/>
        public override MileVia.Security.AccessControl.AccessRule AccessRuleFactory(AccountReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (identityReference == null)
            {
                throw new ArgumentNullException("identityReference");
            }
            return new VolumeAccessRule(identityReference, (VolumeRights)accessMask, type);
        }

        /// <inheritdoc/>
        public override Type AccessRuleType
        {
            get
            {
                return typeof(VolumeAccessRule);
            }
        }

        /// <inheritdoc/>
        public override MileVia.Security.AccessControl.AuditRule AuditRuleFactory(LFIdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags)
        {
            // Audit rules are not supported for volumes; both the audit factory and the audit rule
            // type throw rather than return a default.
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public override Type AuditRuleType
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        #endregion Properties

        #region Volume Simple Shadows (7)

        /// <summary>
        /// Adds the specified access rule to the Discretionary Access Control List
        /// (DACL).
        /// </summary>
        /// <param name="rule">The access rule to be added.</param>
        public void AddAccessRule(VolumeAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            // Each typed wrapper only narrows the parameter to VolumeAccessRule and checks for
            // null; matching and merging of rules is left to the base class.
            base.AddAccessRule(rule);
        }

        /// <inheritdoc/>
        public LFIdentityReference GetOwner(Type targetType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the acess rules from this security object that matche the
        /// specified account and have the same access mask that
        /// you specify or any combination of these.
        /// </summary>
        /// <param name="rule">The rule to be managed.</param>
        /// <returns>
        /// <b>true</b> if the specified access rule was successfully removed.
        /// </returns>
        public bool RemoveAccessRule(VolumeAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            return base.RemoveAccessRule(rule);
        }

        /// <summary>
        /// Removes all access rules that have the same account as the access
        /// rule that you specify.
        /// </summary>
        /// <param name="rule">The rule to be managed.</param>
        public void RemoveAccessRuleAll(VolumeAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            base.RemoveAccessRuleAll(rule);
        }

        /// <summary>
        /// Removes the access rules from this security object that match the
        /// specified account and have exactly the same access mask that
        /// you specify.
        /// </summary>
        /// <param name="rule">The rule to be managed.</param>
        public void RemoveAccessRuleSpecific(VolumeAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            base.RemoveAccessRuleSpecific(rule);
        }

        /// <summary>
        /// Removes all access rules from this security object that have the
        /// same account.For example, if a
        /// 'ObnevioIdentity' is specified as the account,
        /// this method removes all access rules containing the 'ObnevioIdentity'
        /// account from this security object.
        /// Subsequently, if two access rules exist (one containing
        /// the 'ObnevioIdentity' account and another containing a second
        /// account) and you use this method to remove all access
        /// rules containing the 'ObnevioIdentity' account, only the access rule
        /// containing the second account is left in this security
        /// object. Finally, the remaining access rule is then inserted.
        /// </summary>
        /// <param name="rule">The rule to be managed.</param>
        public void ResetAccessRule(VolumeAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            base.ResetAccessRule(rule);
        }

        /// <summary>
        /// Updates and/or adds an access rule.
        /// </summary>
        /// <param name="rule">The rule to be managed.</param>
        public void SetAccessRule(VolumeAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            base.SetAccessRule(rule);
        }

        /// <inheritdoc/>
        public void SetOwner(AccountReference identity)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            throw new NotSupportedException();
        }

        #endregion

        #region Internal Static Methods (2)

        /// <summary>
        /// Obtains a short string representation of the given
        /// <see cref="VolumeRights"/>.
        /// </summary>
        /// <param name="rights">
        /// The rights you wish to know the string representation of.
        /// </param>
        /// <returns>
        /// A string representation of <paramref name="rights"/> consisting of
        /// one three-character token for each right in a fixed order, with
        /// "---" in place of each right that is not set; for example
        /// "---RAc------VRd---------", indicating the read permissions and
        /// read data volume rights.
        /// </returns>
        public static string VolumeRightsToString(VolumeRights rights)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Each token occupies TOKEN_SIZE characters plus a one-character separator, so token i
            // starts at offset 4*i; for example i = 4 gives offset 16, "VRd".
            const int TOKEN_SIZE = 3;
            const string TOKENS = "Del|RAc|WAc|COw|VRd|VWr|VAp|VCD|";

            System.Text.StringBuilder builder =
                new System.Text.StringBuilder(TOKENS.Length);
            // The order of VolumeRightsOrder must match the order of TOKENS; adding a right needs
            // a new token in the same position in both.
            for (int i = 0; i < VolumeRightsOrder.Length; i++)
            {
                // A right counts only when every bit of its value is set, so a composite value
                // with only some of its bits set prints as "---".
                if ((rights & VolumeRightsOrder[i]) == VolumeRightsOrder[i])
                {
                    builder.Append(TOKENS.Substring((TOKEN_SIZE + 1) * i, TOKEN_SIZE));
                }
                else
                {
                    // for readability
                    builder.Append("---");
                }
            }

            return builder.ToString();
        }

        internal static VolumeRights RightsFromXml(XmlReader reader,
            ref AccessControlType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int value = 0;

            // skip any white-space or comments
            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();

                if (reader.NamespaceURI == "DAV:" &&
                    reader.LocalName == "deny")
                {
                    type = AccessControlType.Deny;
                }
                else if (reader.NamespaceURI == "DAV:" &&
                    reader.LocalName == "grant")
                {
                    type = AccessControlType.Allow;
                }
            }

            // go to the first <privilege>
            if (
                (reader.NamespaceURI == "DAV:" &&
                reader.LocalName == "privilege")
                ||
                reader.ReadToDescendant("privilege", "DAV:")
                )
            {
                do
                {
                    // advance to the child of privilege
                    reader.Read();

                    // check if it represents a right
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // quick switch
                        for (int i = 0; i < VolumeRightNames.Length; i++)
                        {
                            if (reader.LocalName == VolumeRightNames[i].LocalName)
                            {
                                value |= VolumeRightNames[i].Rights;
                                break;
                            }
                        }

                        // skip any contents (i.e. "<foo>something</foo>")
                        reader.Skip();
                    }
                } while (reader.ReadToNextSibling("privilege", "DAV:"));
            }
            return (VolumeRights)value;
        }

        #endregion Internal Static Methods

        #region Private Fields (2)

        /// <summary>
        /// The boolean on each entry is passed to RightNameEntry, which is not shown; only the bits
        /// and the local names are used in this file.
        /// </summary>
        private static readonly RightNameEntry[] VolumeRightNames = new RightNameEntry[]
        {
            new RightNameEntry((int)VolumeRights.ReadData,
                "read", false),
            new RightNameEntry((int)VolumeRights.WriteData,
                "write-content", false),
            new RightNameEntry((int)VolumeRights.AppendData,
                "append", true),
            new RightNameEntry((int)VolumeRights.CreateDocument,
                "create-document", true),
            new RightNameEntry((int)VolumeRights.Delete,
                "delete", true),
            new RightNameEntry((int)VolumeRights.ReadPermissions,
                "read-acl", false),
            new RightNameEntry((int)VolumeRights.ChangePermissions,
                "write-acl", false),
            new RightNameEntry((int)VolumeRights.TakeOwnership,
                "write-owner", true)
        };

        /// <summary>
        /// The display order for VolumeRightsToString, which differs from the order of the XML name
        /// table.
        /// </summary>
        private static readonly VolumeRights[] VolumeRightsOrder = new VolumeRights[] 
        {
            VolumeRights.Delete,
            VolumeRights.ReadPermissions,
            VolumeRights.ChangePermissions,
            VolumeRights.TakeOwnership,
            VolumeRights.ReadData,
            VolumeRights.WriteData,
            VolumeRights.AppendData,
            VolumeRights.CreateDocument
        };

        #endregion Private Fields
    }
}
