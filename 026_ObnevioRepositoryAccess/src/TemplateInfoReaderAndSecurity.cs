namespace Obnevio.RepositoryAccess {

    using System;
    using System.Text;
    using System.Net;
    using System.Security.AccessControl;
    using Obnevio.HttpClient;
    using Obnevio.RepositoryAccess.Common;
    using MileVia.Security.Principal;
    using LfAccessRule = MileVia.Security.AccessControl.AccessRule;
    using LfAuditRule = MileVia.Security.AccessControl.AuditRule;

    /// <summary>
    /// Streams the server's template collection one entry at a time. The reader counts as open
    /// while it holds a session, and Close releases the reader, response and request in that order.
    /// </summary>
    public sealed class TemplateInfoReader : ObnevioObjectReader<ITemplateInfo>, ITemplateInfoReader {

        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private System.Xml.XmlReader reader;

        public override bool IsClosed {
            get {
                return this.session == null;
            }
        }

        /// <summary>
        /// If CreateRequest or the first Reset throws, the finally block closes whatever was
        /// already opened, because Close would do nothing on a half-built object whose session is
        /// set.
        /// </summary>
        internal TemplateInfoReader(HttpUrl uri, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;
            bool disposeOnError = true;
            try {
                this.request = SessionHelper.CreateRequest(session, uri);
                this.Reset();
                // This runs only after Reset succeeded, so from here on the resources belong to
                // the reader and are released by Close.
                disposeOnError = false;
            }
            finally {
                if (disposeOnError) {
                    if (this.reader != null) {
                        this.reader.Close();
                    }
                    if (this.response != null) {
                        this.response.Close();
                    }
                    if (this.request != null) {
                        this.request.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Calling Close a second time does nothing, because the session is cleared last and
        /// IsClosed checks only that field.
        /// </summary>
        public override void Close() {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsClosed) {
                this.current = null;
                if (this.reader != null)
                    this.reader.Close();
                this.reader = null;
                if (this.response != null)
                    this.response.Close();
                this.response = null;
                this.request.Close();
                this.request = null;
                this.session = null;
            }
        }
        
        public override bool Read() {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsClosed) {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // Whitespace nodes between entries are skipped so the end and element checks below
            // look at a real node.
            while (!this.reader.EOF && this.reader.NodeType == System.Xml.XmlNodeType.Whitespace) {
                this.reader.Read();
            }
            // the end of the collection
            if (this.reader.EOF || (this.reader.NodeType == System.Xml.XmlNodeType.EndElement && this.reader.LocalName == "col")) {
                return false;
            }
            // the next of the collection
            if (!(this.reader.NodeType == System.Xml.XmlNodeType.Element && this.reader.NamespaceURI == LfNamespaces.CrNamespace && this.reader.LocalName == "pset")) {
                if (!this.reader.ReadToFollowing("pset", LfNamespaces.CrNamespace)) {
                    return false;
                }
            }
            // FromXml moves the reader past the entry it parses, so the next Read starts after
            // that entry.
            TemplateInfo templateInfo = new TemplateInfo(session);
            templateInfo.FromXml(this.reader);
            this.current = templateInfo;
            return true;
        }

        /// <summary>
        /// Reset sends the same request again and reads from the start of a fresh response. The old
        /// XML reader and response are closed first so each call holds only one response.
        /// </summary>
        public override void Reset() {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsClosed) {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            if (this.reader != null) {
                this.reader.Close();
                this.reader = null;
            }
            if (this.response != null) {
                this.response.Close();
                this.response = null;
            }
            this.response = SessionHelper.SendRequest(
                this.session, 
                this.request
            );
            // A response other than OK is closed before the error is decoded from it, and the
            // reader stays open with no response.
            if (this.response.StatusCode != HttpStatusCode.OK) {
                this.response.Close();
                throw ProtocolUtil.DecodeError(this.response);
            }
            this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());
            // A body with no col element in the repository namespace is treated as malformed.
            // Without this check, Read would search the whole stream for entries.
            if (!this.reader.ReadToFollowing("col", LfNamespaces.CrNamespace)) {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            // This steps inside col so the first Read begins at its children and does not see col
            // itself.
            this.reader.Read(); 
            this.current = null;
        }
    }

    /// <summary>
    /// Access control list for a Template object in Obnevio Repository.
    /// </summary>
    [Serializable]
    public class TemplateSecurity : ObnevioObjectSecurity {

        /// <summary>
        /// The base flag is read under the read lock so it is not read while another thread changes
        /// the rules.
        /// </summary>
        internal bool AccessRulesModified {
            get {
                this.ReadLock();
                try {
                    return base.AccessRulesModified;
                }
                finally {
                    this.ReadUnlock();
                }
            }
        }

        /// <summary>
        /// Constructs an empty security ACL suited for Template.
        /// </summary>
        public TemplateSecurity() : base() { }
        #pragma warning disable 1591    // Missing XML comment for publicly visible type or member
        protected TemplateSecurity(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            base.GetObjectData(info, context);
        }
        #pragma warning restore 1591    // Missing XML comment for publicly visible type or member

        /// <summary>
        /// Gets the combined permission granted by all the ACEs in this ACL.  The rights 
        /// granted by deny ACEs will not be reflected in the return value.
        /// </summary>
        public TemplateRights EffectiveRights {
            get {
                return (TemplateRights)this.EffectiveRightsMask;
            }
        }

        /// <summary>
        /// Returns the type of the Template rights contained in this ACL.  This
        /// property is used by generic routines to determine whether the rights
        /// in this ACL are part of a range.  For example, the PermissionsDialog
        /// does not know about Template, but it does know about classes that
        /// implement IEnumerable.  It contains logic to determine which bit-fields
        /// are valid - this logic uses the value of this property.
        /// </summary>
        public override System.Type AccessRightType {
            get {
                return typeof(TemplateRights);
            }
        }

        /// <summary>
        /// The rights text from the builder goes through ParseMask before the cast, so mask bits
        /// are never taken from the builder unparsed.
        /// </summary>
        internal override CommonAccessRule AccessRuleFactory(CommonAccessRuleBuilder builder) {        // keep in synch with PolicySecurity.AceRuleFactory
            return new TemplateAccessRule(builder.Account, (TemplateRights)this.ParseMask(builder.Rights), builder.AccessType);
        }
        
        internal override RightNameEntry[] RightNameEntries {
            get {
                return TemplateRightNames;
            }
        }

        /// <summary>
        /// Gets a WindowsAccessRule instance representing a reference identity.
        /// </summary>
        /// <param name="identityReference">the reference identity.</param>
        /// <param name="accessMask">the access allowed or denied by this ACE.</param>
        /// <param name="isInherited">indicates that this ACE was inherited from a parent ACL.</param>
        /// <param name="inheritanceFlags">specifies the inheritance behavior of the ACE.</param>
        /// <param name="propagationFlags">specifies whether inherit flags will propagate to newly created child objects.</param>
        /// <param name="type">specifies whether this ACE allows or denies access.</param>
        /// <returns>the newly created access rule instance.</returns>
        public override LfAccessRule AccessRuleFactory(LFIdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (identityReference == null) {
                throw new ArgumentNullException("identityReference");
            }
            return new TemplateAccessRule(identityReference, (TemplateRights)accessMask, type);
        }
    
        /// <summary>
        /// Gets a WindowsAccessRule instance representing a reference identity.
        /// </summary>
        /// <param name="identityReference">the reference identity.</param>
        /// <param name="accessMask">the access allowed or denied by this ACE.</param>
        /// <param name="isInherited">indicates that this ACE was inherited from a parent ACL.</param>
        /// <param name="inheritanceFlags">specifies the inheritance behavior of the ACE.</param>
        /// <param name="propagationFlags">specifies whether inherit flags will propagate to newly created child objects.</param>
        /// <param name="type">specifies whether this ACE allows or denies access.</param>
        /// <returns>the newly created access rule instance.</returns>
        public override LfAccessRule AccessRuleFactory(AccountReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (identityReference == null) {
                throw new ArgumentNullException("identityReference");
            }
            return new TemplateAccessRule(identityReference, (TemplateRights)accessMask, type);
        }

        /// <summary>
        /// Returns the type of WindowsAccessRule.
        /// </summary>
        public override System.Type AccessRuleType {
            get {
                return typeof(TemplateAccessRule);
            }
        }

        /// <summary>
        /// No implemented for this security object, do not use.
        /// </summary>
        /// <param name="identityReference">not used.</param>
        /// <param name="accessMask">not used.</param>
        /// <param name="isInherited">not used.</param>
        /// <param name="inheritanceFlags">not used.</param>
        /// <param name="propagationFlags">not used.</param>
        /// <param name="flags">not used.</param>
        /// <returns>does not return.</returns>
        public override LfAuditRule AuditRuleFactory(LFIdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags) {
          // Audit rules are not supported on templates, so every audit factory and type member
          // throws.
          throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the type of WindowsAuditRule - not used.
        /// </summary>
        public override System.Type AuditRuleType {
            get { 
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Adds an ACE to this ACL having the specified rights, type, and inheritance behavior.  
        /// If an applicable ACE already exists, that ACE will be modified to include the specified 
        /// rights and type, otherwise a new ACE will be created and added to this ACL.
        /// </summary>
        /// <param name="rule">Specifies an ACE.</param>
        public void AddAccessRule(TemplateAccessRule rule) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null) {
                throw new ArgumentNullException("rule");
            }
            base.AddAccessRule(rule);
        }

        /// <summary>
        /// Returns the resolved owner for the given type of target.
        /// </summary>
        /// <param name="targetType">The Type that represents either a 
        /// NTAccountReference or SecurityIdentifier</param>
        /// <returns>The LFIdentityReference for the owner</returns>
        public LFIdentityReference GetOwner(System.Type targetType) {
            MethodTracer.GetMethodTracer().TraceMethod();
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes all ACEs in this ACL which exactly match the specified rights, type.
        /// </summary>
        /// <param name="rule">Specifies an ACE.</param>
        public bool RemoveAccessRule(TemplateAccessRule rule) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null) {
                throw new ArgumentNullException("rule");
            }
            return base.RemoveAccessRule(rule);
        }

        /// <summary>
        /// Removes all ACEs in this ACL with the same SID as the specified ACE.  If the specified 
        /// ACE is not already present in this ACL, no change is made.
        /// </summary>
        /// <param name="rule">Specifies an ACE.</param>
        public void RemoveAccessRuleAll(TemplateAccessRule rule) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null) {
                throw new ArgumentNullException("rule");
            }
            base.RemoveAccessRuleAll(rule);
        }

        /// <summary>
        /// Removes all ACEs in this ACL that exactly match the type, flags, and rights specified by
        /// the provided ACE and have a SID that matches the provided ACE.
        /// </summary>
        /// <param name="rule">Specifies an ACE.</param>
        public void RemoveAccessRuleSpecific(TemplateAccessRule rule) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null) {
                throw new ArgumentNullException("rule");
            }
            base.RemoveAccessRuleSpecific(rule);
        }

        /// <summary>
        /// Removes all ACEs in this ACL that have the same SID as the provided ACE, then adds the 
        /// provided ACE to the end of this ACL.
        /// </summary>
        /// <param name="rule">Specifies an ACE.</param>
        public void ResetAccessRule(TemplateAccessRule rule) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null) {
                throw new ArgumentNullException("rule");
            }
            base.ResetAccessRule(rule);
        }

        /// <summary>
        /// Removes all ACEs with the same SID and type as the provided ACE, then adds the provided ACE. 
        /// </summary>
        /// <param name="rule">Specifies an ACE.</param>
        public void SetAccessRule(TemplateAccessRule rule) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rule == null) {
                throw new ArgumentNullException("rule");
            }
            base.SetAccessRule(rule);
        }

        /// <summary>
        /// Creates or replaces the owner of this object with the provided identity.
        /// </summary>
        public void SetOwner(AccountReference identity) {
            MethodTracer.GetMethodTracer().TraceMethod();
            throw new NotSupportedException();
        }

        /// <summary>
        /// The order here sets the order of the three-letter codes in TemplateRightsToString. Each
        /// index i must match slot i of the code string there.
        /// </summary>
        private static TemplateRights[] TemplateRightsOrder = {
            TemplateRights.Delete, 
            TemplateRights.ReadPermissions, 
            TemplateRights.ChangePermissions, 
            TemplateRights.TakeOwnership, 
            TemplateRights.ReadDefinition,
            TemplateRights.Modify
        };

        /// <summary>
        /// Produces a string showing all the members of the given ACL rights flag.  Includes 0 bits
        /// and includes the type as well.
        /// </summary>
        /// <param name="rights">A bit vector of Template rights.</param>
        /// <returns>A dump string for the bit vector</returns>
        public static string TemplateRightsToString(TemplateRights rights) {
            // Each code takes four characters including the separator, so i*4 is where code i
            // starts. For example, i = 4 gives Substring(16, 3), which is "TRd". The code string
            // has no separators, so a result with all rights set is "DelRAcWAcCOwTRdTMd".
            StringBuilder sb = new StringBuilder("Del|RAc|WAc|COw|TRd|TMd|".Length);
            for (int i = 0; i < TemplateRightsOrder.Length; i++) {
                // A right is shown only if all of its bits are set, which matters if one enum
                // value spans several bits.
                if ((rights & TemplateRightsOrder[i]) == TemplateRightsOrder[i]) {
                    sb.Append("Del|RAc|WAc|COw|TRd|TMd|".Substring(i*4, 3));
                } else {
                    sb.Append("---");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// These local names are matched against privilege children in RightsFromXml. A privilege
        /// whose name is not in this list adds no bits.
        /// </summary>
        private static readonly RightNameEntry[] TemplateRightNames = {
            new RightNameEntry((int)TemplateRights.ReadDefinition, "read", false),
            new RightNameEntry((int)TemplateRights.Modify, "modify", true),
            new RightNameEntry((int)TemplateRights.Delete, "delete", true),
            new RightNameEntry((int)TemplateRights.ReadPermissions, "read-acl", false),
            new RightNameEntry((int)TemplateRights.ChangePermissions, "write-acl", false),
            new RightNameEntry((int)TemplateRights.TakeOwnership, "write-owner", true)
        };

        // Logic copied from PolicySecurity except uses different rights bits.
        internal static TemplateRights RightsFromXml(System.Xml.XmlReader reader, ref System.Security.AccessControl.AccessControlType type) {
            MethodTracer.GetMethodTracer().TraceMethod();
            int mask = 0;
            // search down for the privileges, in case an enclosing element exists
            // but look out for acl premissions
            while (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
                if (reader.NamespaceURI == "DAV:" && reader.LocalName == "deny") {
                    type = System.Security.AccessControl.AccessControlType.Deny;
                }
                else if (reader.NamespaceURI == "DAV:" && reader.LocalName == "grant") {
                    type = System.Security.AccessControl.AccessControlType.Allow;
                }
            }
            // If the reader already sits on a privilege, the search is skipped, because
            // ReadToDescendant would look only inside it and miss it.
            if ((reader.LocalName == "privilege" && reader.NamespaceURI == "DAV:") ||
                reader.ReadToDescendant("privilege", "DAV:")) {
                do {
                    // This moves from the privilege element to its first child, which names the
                    // right.
                    reader.Read();
                    if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                        for (int i = 0; i < TemplateRightNames.Length; i++) {
                            if (reader.LocalName == TemplateRightNames[i].LocalName) {
                                mask |= (int)TemplateRightNames[i].Rights;
                                break;
                            }
                        }
                    }
                    // Skip leaves the named child so that ReadToNextSibling continues at the
                    // privilege level. Names that are repeated or unknown change nothing because
                    // the bits are ORed.
                    reader.Skip();
                } while (reader.ReadToNextSibling("privilege", "DAV:"));
            }

            // With no privilege elements the mask is empty, which gives no rights.
            return (TemplateRights)mask;
        }
    }
}
