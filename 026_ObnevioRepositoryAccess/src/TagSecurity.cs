using Obnevio.Share.Security;
using MileVia.Security.AccessControl;
using MileVia.Security.Principal;
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;



namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents an access rule for a tag.
    /// </summary>
    public sealed class TagEntryAccessRule : CommonAccessRule
    {
        /// <summary>
        /// Gets the feature rights for this rule.
        /// </summary>
        ///
        /// <value>The feature rights for this rule.</value>
        public FeatureRights FeatureRights { get { return (FeatureRights)AccessMask; } }

        /// <summary>
        /// Initializes an instance of the <see cref="TagEntryAccessRule"/>
        /// class with the specified values.
        /// </summary>
        /// 
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="tagFRs">The feature rights to allow or deny.</param>
        /// <param name="type">An access control type.</param>
        public TagEntryAccessRule(LFIdentityReference identity, FeatureRights tagFRs, AccessControlType type)
            : base(
                identity, (int)tagFRs & 6,
                false, InheritanceFlags.None, PropagationFlags.None, type)
        { }

        /// <summary>
        /// Initializes an instance of the <see cref="TagEntryAccessRule"/>
        /// class with the specified values.
        /// </summary>
        /// 
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="tagFRs">The feature rights to allow or deny.</param>
        /// <param name="type">An access control type.</param>
        public TagEntryAccessRule(System.Security.Principal.IdentityReference identity, FeatureRights tagFRs, AccessControlType type)
            : base(
                identity, (int)tagFRs & 6,
                false, InheritanceFlags.None, PropagationFlags.None, type)
        { }

        /// <summary>
        /// Initializes an instance of the <see cref="TagEntryAccessRule"/>
        /// class with the specified values.
        /// </summary>
        /// 
        /// <param name="identity">The identity to which the access rule applies.</param>
        /// <param name="tagFRs">The feature rights to allow or deny.</param>
        /// <param name="type">An access control type.</param>
        public TagEntryAccessRule(AccountReference identity, FeatureRights tagFRs, AccessControlType type)
            : base(
                identity, (int)tagFRs & 6,
                false, InheritanceFlags.None, PropagationFlags.None, type)
        { }
    }

    /// <summary>
    /// Represents the access control and audit security for a Obnevio tag.
    /// </summary>
    [Serializable]
    public sealed class TagEntrySecurity : ObnevioObjectSecurity
    {
        /// <summary>
        /// Only masks 2 and 4 have names here, the same bits the &amp; 6 mask in TagEntryAccessRule
        /// keeps.
        /// </summary>
        private static readonly RightNameEntry[] FeatureRightsName =
            new RightNameEntry[]
            {
                new RightNameEntry(2, "export", true),
                new RightNameEntry(4, "print", true)
            };

        /// <summary>
        /// Gets the type of access right.
        /// </summary>
        ///
        /// <value>The type of access right.</value>
        ///
        /// <returns>The type of access right.</returns>
        public override Type AccessRightType { get { return typeof(FeatureRights); } }

        /// <summary>
        /// Gets the type of access rule for this object.
        /// </summary>
        ///
        /// <value>The type of access rule for this object.</value>
        ///
        /// <returns>The type of access rule for this object.</returns>
        public override Type AccessRuleType { get { return typeof(TagEntryAccessRule); } }

        /// <summary>
        /// Initializes a new instance of the <see cref="TagEntrySecurity"/> class.
        /// </summary>
        public TagEntrySecurity()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TagEntrySecurity"/> class from serialized data.
        /// </summary>
        /// <param name="info">The serialization data.</param>
        /// <param name="context">The serialization context.</param>
        [SecurityCritical]
        private TagEntrySecurity(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// Populates the serialization data for this object.
        /// </summary>
        /// <param name="info">The serialization data.</param>
        /// <param name="context">The serialization context.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Nothing is added beyond the base data; the override exists so the SecurityCritical
            // attribute applies to this type.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Gets the names of the rights.
        /// </summary>
        /// <returns>An array of names that correlates with the right ids.</returns>
        internal override RightNameEntry[] RightNameEntries
        {
            // The same static array is returned each time, so callers must not change it.
            get { return FeatureRightsName; }
        }

        internal override CommonAccessRule AccessRuleFactory(CommonAccessRuleBuilder builder)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Rights text from the builder goes through ParseMask, which uses RightNameEntries to
            // turn names into bits.
            return new TagEntryAccessRule(
                builder.Account,
                (FeatureRights)ParseMask(builder.Rights),
                builder.AccessType);
        }

        /// <summary>
        /// Creates a new access rule object with the specified values.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException"><c>identityReference</c> is null.</exception>
        /// <exception cref="ArgumentException"><c>accessMask</c> is not part of the enumeration of permission rights.</exception>
        /// <exception cref="ArgumentException"><c>inheritanceFlags</c> is not part of the enumeration.</exception>
        /// <exception cref="NotSupportedException">This method is not supported.</exception>
        /// <exception cref="ArgumentException"><c>propagationFlags</c> is not a valid Propogation Flag.</exception>
        ///
        /// <param name="identityReference">The identity to which the access rule applies. It must be an object that can be cast as a <see cref="LFAccountReference"/>.</param>
        /// <param name="accessMask">The access mask defining rights for this rule.</param>
        /// <param name="isInherited"><c>true</c> if this rule is inherited from a parent container; otherwise, <c>false</c>.</param>
        /// <param name="inheritanceFlags">The inheritance properties of the new rule.</param>
        /// <param name="propagationFlags">The propagation properties.</param>
        /// <param name="type">An access control type.</param>
        public override MileVia.Security.AccessControl.AccessRule AccessRuleFactory(
            LFIdentityReference identityReference, int accessMask, bool isInherited,
            InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The inheritance and propagation arguments are ignored; tag rules are always built
            // with no inheritance and no propagation.
            return new TagEntryAccessRule(identityReference, (FeatureRights)accessMask, type);
        }

        /// <summary>
        /// Creates a new access rule object with the specified values.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException"><c>identityReference</c> is null.</exception>
        /// <exception cref="ArgumentException"><c>accessMask</c> is not part of the enumeration of permission rights.</exception>
        /// <exception cref="ArgumentException"><c>inheritanceFlags</c> is not part of the enumeration.</exception>
        /// <exception cref="NotSupportedException">This method is not supported.</exception>
        /// <exception cref="ArgumentException"><c>propagationFlags</c> is not a valid Propogation Flag.</exception>
        ///
        /// <param name="identityReference">The identity to which the access rule applies. It must be an object that can be cast as a <see cref="LFAccountReference"/>.</param>
        /// <param name="accessMask">The access mask defining rights for this rule.</param>
        /// <param name="isInherited"><c>true</c> if this rule is inherited from a parent container; otherwise, <c>false</c>.</param>
        /// <param name="inheritanceFlags">The inheritance properties of the new rule.</param>
        /// <param name="propagationFlags">The propagation properties.</param>
        /// <param name="type">An access control type.</param>
        public override MileVia.Security.AccessControl.AccessRule AccessRuleFactory(
            AccountReference identityReference, int accessMask, bool isInherited,
            InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // This overload checks for null itself, while the LFIdentityReference overload above
            // passes null straight to the rule constructor.
            if (identityReference == null)
                throw new ArgumentNullException("identityReference");

            // Bits outside 2 and 4 in accessMask are dropped by the rule constructor, so the
            // stored mask can differ from the one passed in.
            return new TagEntryAccessRule(identityReference, (FeatureRights)accessMask, type);
        }

        /// <summary>
        /// Creates a new <see cref="TagEntryAccessRule"/> with the specified values.
        /// </summary>
        ///
        /// <param name="acctReference">The identity to which the access rule applies.</param>
        /// <param name="featureRights">The feature rights to allow or deny.</param>
        /// <param name="type">An access control type.</param>
        public MileVia.Security.AccessControl.AccessRule AccessRuleFactory(AccountReference acctReference, FeatureRights featureRights, AccessControlType type)
        {
            return new TagEntryAccessRule(acctReference, featureRights, type);
        }

        /// <summary>
        /// Creates a new <see cref="TagEntryAccessRule"/> with the specified values.
        /// </summary>
        ///
        /// <param name="identityReference">The identity to which the access rule applies.</param>
        /// <param name="featureRights">The feature rights to allow or deny.</param>
        /// <param name="type">An access control type.</param>
        public MileVia.Security.AccessControl.AccessRule AccessRuleFactory(LFIdentityReference identityReference, FeatureRights featureRights, AccessControlType type)
        {
            return new TagEntryAccessRule(identityReference, featureRights, type);
        }

        /// <summary>
        /// This method is not supported.
        /// </summary>
        public override MileVia.Security.AccessControl.AuditRule AuditRuleFactory(
            LFIdentityReference identityReference, int accessMask, bool isInherited,
            InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags)
        {
            // Tag security has no audit rules, so building one is refused.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the type of audit rule for this object.
        /// </summary>
        ///
        /// <value>
        /// Always throws <see cref="NotSupportedException"/>.
        /// </value>
        public override Type AuditRuleType
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Inserts an access rule into the DACL associated with the current ObjectSecurity object.
        /// </summary>
        ///
        /// <param name="rule">The <see cref="TagEntryAccessRule"/> to insert.</param>
        ///
        /// <exception cref="ArgumentNullException"><paramref name="rule"/> is null.</exception>
        public void AddAccessRule(TagEntryAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // These typed wrappers check for null before calling base and only accept
            // TagEntryAccessRule, so other rule types cannot be added this way.
            if (rule == null)
                throw new ArgumentNullException("rule");

            base.AddAccessRule(rule);
        }

        /// <summary>
        /// Removes an access rule from the DACL associated with the
        /// current <see cref="TagEntrySecurity"/>.
        /// </summary>
        ///
        /// <param name="rule">The <see cref="TagEntryAccessRule"/> to remove.</param>
        /// <returns><c>true</c> if the access rule is successfully removed; otherwise, <c>false</c>.</returns>
        ///
        /// <exception cref="ArgumentNullException"><paramref name="rule"/> is null.</exception>
        public bool RemoveAccessRule(TagEntryAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
                throw new ArgumentNullException("rule");

            return base.RemoveAccessRule(rule);
        }

        /// <summary>
        /// Removes all access rules with identity and type that match the specified type.
        /// </summary>
        ///
        /// <param name="rule">The <see cref="TagEntryAccessRule"/> to remove.</param>
        /// <exception cref="ArgumentNullException"><paramref name="rule"/> is null.</exception>
        public void RemoveAccessRuleAll(TagEntryAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
                throw new ArgumentNullException("rule");

            base.RemoveAccessRuleAll(rule);
        }

        /// <summary>
        /// Removes the first access rule that matches the identity, access type, inheritance flags,
        /// propagation flags, and access mask of the specified access rule.
        /// </summary>
        ///
        /// <param name="rule">The <see cref="TagEntryAccessRule"/> to remove.</param>
        ///
        /// <exception cref="ArgumentNullException"><paramref name="rule"/> is null.</exception>
        public void RemoveAccessRuleSpecific(TagEntryAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
                throw new ArgumentNullException("rule");

            base.RemoveAccessRuleSpecific(rule);
        }

        /// <summary>
        /// Removes all rights associated with the user and all access rules of
        /// the same <see cref="AccessControlType"/> as the specified
        /// <see cref="TagEntryAccessRule"/>.
        /// </summary>
        ///
        /// <param name="rule">The <see cref="TagEntryAccessRule"/> to remove.</param>
        ///
        /// <exception cref="ArgumentNullException"><paramref name="rule"/> is null.</exception>
        public void ResetAccessRule(TagEntryAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
                throw new ArgumentNullException("rule");

            base.ResetAccessRule(rule);
        }

        /// <summary>
        /// Removes all rights associated with the user, removes all access rules of
        /// the same <see cref="AccessControlType"/> as the specified
        /// <see cref="TagEntryAccessRule"/>, and then inserts the specified rule.
        /// </summary>
        ///
        /// <param name="rule">The <see cref="TagEntryAccessRule"/> to set.</param>
        ///
        /// <exception cref="ArgumentNullException"><paramref name="rule"/> is null.</exception>
        public void SetAccessRule(TagEntryAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null)
                throw new ArgumentNullException("rule");

            // Existing rules for the same identity and type are replaced by this one, unlike
            // AddAccessRule, which adds to them.
            base.SetAccessRule(rule);
        }
    }
}
